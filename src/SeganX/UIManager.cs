using System.Collections.Generic;
using System.Linq;
using Norbevex.Foundation.Base;
using UnityEngine;

namespace SeganX
{
    /// <summary>
    /// Opens popups over the current screen as children of its own Canvas, which outlives scene
    /// loads with Main, and gives the system back action (Escape) to the top one.
    /// </summary>
    public class UIManager : MonoBehaviour, Service
    {
        private readonly List<UIState> popups = new List<UIState>();

        /// <summary>
        /// The top open popup, or null.
        /// </summary>
        public UIState CurrentPopup
        {
            get { return OpenPopups().LastOrDefault(); }
        }

        /// <summary>
        /// The prefab is the Resources asset Popups/ named after the popup type.
        /// </summary>
        public T OpenPopup<T>() where T : UIState
        {
            return OpenPopup<T>(Resources.Load<GameObject>("Popups/" + typeof(T).Name));
        }

        public T OpenPopup<T>(GameObject prefab) where T : UIState
        {
            T popup = Instantiate(prefab, transform).GetComponent<T>();
            OpenPopups().Add(popup);
            return popup;
        }

        public T GetPopupInstance<T>() where T : UIState
        {
            return OpenPopups().Find(popup => popup is T) as T;
        }

        /// <summary>
        /// Popups are drawn by the camera of the scene that is showing.
        /// </summary>
        public void SetCamera(Camera camera)
        {
            GetComponent<Canvas>().worldCamera = camera;
        }

        /// <summary>
        /// Runs before the scenes' LateUpdate, which ignores Escape while a popup is open. A closed
        /// popup stays open until it is destroyed at the end of the frame, so a press that closes it
        /// is not handled again by the scene.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape) && CurrentPopup != null)
            {
                CurrentPopup.Back();
            }
        }

        private List<UIState> OpenPopups()
        {
            popups.RemoveAll(popup => popup == null);
            return popups;
        }
    }
}
