/*
 * Wraps a reflected method as a named development command with an optional key shortcut. Both
 * Invoke overloads pass a null target, so the wrapped method must be static. HasNoInput tells
 * callers whether arguments have to be gathered first.
 */
using System.Reflection;
using UnityEngine;

namespace Match3.Development.Base
{
    public class CommandInfo
    {
        public readonly string name;
        public MethodInfo methodInfo;
        /// <summary>
        /// Starts as an empty array, so callers that join the shortcut keys get no null before
        /// SetShortcut runs.
        /// </summary>
        public KeyCode[] keyCodes = new KeyCode[0];

        public CommandInfo(string name, MethodInfo methodInfo)
        {
            this.name = name;
            this.methodInfo = methodInfo;
        }

        public void Invoke()
        {
            methodInfo.Invoke(null, null);
        }

        public void Invoke(object[] inputs)
        {
            methodInfo.Invoke(null, inputs);
        }        

        public bool HasNoInput()
        {
            return methodInfo.GetParameters().Length == 0;
        }        

        public void SetShortcut(KeyCode[] keyCodes)
        {
            this.keyCodes = keyCodes;
        }
    }
}
