/*
 * Click handler that logs one fixed in-game message through the message logger service.
 */
using Norbevex.Foundation.Base.Logging;
using Norbevex.Foundation.Base;

using UnityEngine;


public class AnqaribIcon : MonoBehaviour {
    public void OnClick() {
        ServiceLocator.Find<InGameMessageLogger>().Log("مراحل جدید به زودی اضافه می\u200Cشوند.");
    }
}
