using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Logging;
using RTLTMPro;
using UnityEngine;

namespace Norbevex.Foundation.Unity.Logging
{
    /// <summary>
    /// Shows each message in its label for displayDuration seconds of game time; a newer message
    /// replaces the one shown and starts the time again.
    /// </summary>
    public class UnityInGameMessageLogger : MonoBehaviour, InGameMessageLogger, Service
    {
        public RTLTextMeshPro messageLabel;
        public float displayDuration = 3f;

        private float hideTime;

        public void Log(string message)
        {
            Debug.Log("[message] " + message);
            messageLabel.text = message;
            messageLabel.gameObject.SetActive(true);
            hideTime = Time.time + displayDuration;
        }

        private void Update()
        {
            if (messageLabel.gameObject.activeSelf && Time.time >= hideTime)
            {
                messageLabel.gameObject.SetActive(false);
            }
        }
    }
}
