/*
 * A UI row that shows one command's name and shortcut and runs the command when executed. Commands
 * with parameters are not invoked here; they go to the DevelopmentToolManager found in the scene,
 * which opens an input prompt.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Match3.Development.Base
{
    public class DevelopmentCommand : MonoBehaviour
    {
        public Text commandNameText;
        public Text shortcutText;

        private CommandInfo commandInfo;

        internal void Init(CommandInfo commandInfo)
        {
            this.commandInfo = commandInfo;
            commandNameText.text = commandInfo.name;
            // The keys are joined with "+", so LeftControl and R are shown as "LeftControl+R".
            shortcutText.text = string.Join("+", commandInfo.keyCodes.Select(k => k.ToString()).ToArray());
        }

        public void Execute()
        {
            // Init must have run first, because it is the only place commandInfo is set.
            if (commandInfo.HasNoInput())
            {
                commandInfo.Invoke();
            }
            else
            {
                FindObjectOfType<DevelopmentToolManager>().OpenCommandInputPromtFor(commandInfo);
            }
        }
    }
}
