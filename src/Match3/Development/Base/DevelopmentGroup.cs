/*
 * A labeled UI group that creates one command prefab as its own child for each CommandInfo added
 * and initializes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3.Development.Base
{
    public class DevelopmentGroup : MonoBehaviour
    {
        public DevelopmentCommand commandPrefab;
        public Text gourpNameText;

        public void Init(string groupName)
        {
            gourpNameText.text = groupName;
        }

        public void AddCommand(CommandInfo commandInfo)
        {
            // Passing false places the copy relative to this parent.
            var command = GameObject.Instantiate(commandPrefab, transform, false);
            command.Init(commandInfo);
        }
    }
}
