using UnityEngine;

namespace DalreTor.HexaWord.Presentation.UserIntruction
{
    /// <summary>
    /// Finds the scene object a tutorial step points at.
    /// </summary>
    public abstract class ElementFinder : MonoBehaviour
    {
        public abstract GameObject Find();
    }
}
