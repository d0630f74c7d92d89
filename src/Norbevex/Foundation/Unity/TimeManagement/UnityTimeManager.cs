/*
 * Adapts a BasicTimeManager to Unity by advancing it by Time.deltaTime in every Update, so
 * registered channels and updatables tick with the frame loop. All other members pass straight
 * through to that inner manager, so pausing, time scales and registration rules are its own.
 */
using UnityEngine;
using Norbevex.Foundation.Base.TimeManagement;
using Norbevex.Foundation.Base;

namespace Norbevex.Foundation.Unity.TimeManagement {
	public class UnityTimeManager : MonoBehaviour, TimeManager, Service {
		/// <summary>
		/// Owned by this component alone; its time only moves while this MonoBehaviour is enabled
		/// and Unity calls its Update.
		/// </summary>
		private BasicTimeManager internalTimeManager = new BasicTimeManager ();

		private void Update() {
			internalTimeManager.AdvanceTime (Time.deltaTime);
		}

		public void RegisterChannel(Channel channel) {
			internalTimeManager.RegisterChannel (channel);
		}

		public void RegisterChannelToParent(Channel child, Channel parent) {
			internalTimeManager.RegisterChannelToParent (child, parent);
		}

		public bool Has(Updatable updatable) {
			return internalTimeManager.Has (updatable);
		}

		public void Pause(Channel channel) {
			internalTimeManager.Pause (channel);
		}

		public void RegisterUpdatable(Updatable updatable, Channel channel) {
			internalTimeManager.RegisterUpdatable (updatable, channel);
		}

		public void Resume(Channel channel) {
			internalTimeManager.Resume (channel);
		}

		public void SetChannelTimeScale(Channel channel, float scale) {
			internalTimeManager.SetChannelTimeScale (channel, scale);
		}

		public void UnRegisterUpdatable(Updatable updatable) {
			internalTimeManager.UnRegisterUpdatable (updatable);
		}

		public bool IsChannelGloballyPaused(Channel channel) {
			return internalTimeManager.IsChannelGloballyPaused (channel);
		}
	}
}
