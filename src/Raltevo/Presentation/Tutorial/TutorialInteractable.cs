/*
 * Abstract MonoBehaviour whose subclasses redirect a click to a tutorial callback through
 * OverwriteCallback.
 */
using System;
using UnityEngine;

namespace Raltevo.Presentation.Tutorial
{
    public abstract class TutorialInteractable : MonoBehaviour
    {
        public abstract void OverwriteCallback(Action callback);
    }
}
