using UnityEngine;

namespace Match3.Development.Base
{
    /// <summary>
    /// The developer tool; it asks for the inputs of a command that takes parameters.
    /// </summary>
    public abstract class DevelopmentToolManager : MonoBehaviour
    {
        public abstract void OpenCommandInputPromtFor(CommandInfo commandInfo);
    }
}
