/*
 * Describes a split-test cohort by a public id, name and description, returns the id through ID,
 * and registers only itself when asked to register its configurations.
 */
using UnityEngine;
using Norbevex.Foundation.Base.Configuration;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity.Configuration;
using Norbevex.Foundation.Base.SplitTesting;

namespace Norbevex.Foundation.Unity.SplitTesting {
	public class CohortConfigurationMaster : UnityConfigurationMaster, CohortConfiguration {
		public int id;
		public string name;
		public string description;

		public int ID() {
			return id;
		}

		public void RegisterConfigurations(ConfigurationManager configurationManager) {
			RegisterSelf (configurationManager);
		}
	}
}
