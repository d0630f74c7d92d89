/*
 * Passes each wheel item to the icon at the same position, so itemIcons must hold at least as many
 * icons as there are items.
 */
using System.Collections.Generic;
using UnityEngine;
using RTLTMPro;

public class LuckyWheelItemsIcon : MonoBehaviour {
    public LuckyWheelItemIcon[] itemIcons;
    
    public void Setup(List<LuckyWheelItem> items) {
        for (int i = 0, count = items.Count; i < count ; i++) {
            var item = items[i];
            var itemIcon = itemIcons[i];
            itemIcon.Setup(item);
        }
    }
}
