/*
 * Measures elapsed frame time: StartWatch resets and runs it, StopWatch pauses it, ResumeWatch
 * continues without resetting, and Duration returns the seconds summed from Time.deltaTime.
 */
using UnityEngine;

namespace Norbevex.Foundation.Unity {
	public class UnityWatch : MonoBehaviour {
		private float duration;
		private bool isActive = false;

		public void StartWatch() {
			isActive = true;
			duration = 0;
		}

		public void ResumeWatch() {
			isActive = true;
		}

		public void StopWatch() {
			isActive = false;
		}

		public float Duration() {
			return duration;
		}

		void Update () {
			if (isActive) duration += Time.deltaTime;
		}
	}
}
