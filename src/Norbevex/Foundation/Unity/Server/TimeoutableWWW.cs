/*
 * WWW request whose wait ends once accumulated frame time passes a timeout; after yielding,
 * IsTimeOuted tells a timeout apart from completion.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Norbevex.Foundation.Unity.Server
{
    public class TimeoutableWWW : WWW
    {
        private float timeOut;
        private float elapsedTime;

        public TimeoutableWWW(string url, byte[] postData, Dictionary<string, string> headers) : base(url, postData, headers)
        {
            elapsedTime = 0;
            IsTimeOuted = false;
        }
        
        public void SetTimeOut(float timeOut)
        {
            this.timeOut = timeOut;
        }

        public override bool keepWaiting
        {
            get
            {
                // Checked before adding this frame's time: with timeOut 5 and 0.5-second frames,
                // elapsedTime reaches 5.5 after eleven polls and the twelfth poll times out; an
                // unset timeOut is 0, so the second poll times out.
                if (elapsedTime > timeOut)
                {
                    IsTimeOuted = true;
                    return false;
                }
                elapsedTime += Time.deltaTime;
                return base.keepWaiting;
            }
        }

        bool isTimeOuted;

        public bool IsTimeOuted
        {
            get
            {
                return isTimeOuted;
            }

            private set
            {
                isTimeOuted = value;
            }
        }
    }
}
