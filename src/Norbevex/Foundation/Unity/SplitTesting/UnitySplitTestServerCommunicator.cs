/*
 * Talks to a split-test server to get the user's cohort and that cohort's balance config.
 * RequestUserCohort posts the device identity to "register" and reads data.cohort from the reply.
 * RequestBalanceConfig fetches "data" for a cohort index and passes on data.config when msg is
 * "ok". SendUserCohort posts the identity plus a cohort to "register/offline" and ignores the
 * outcome. Every request gets the client-version and market headers and goes through the
 * ServerConnection service, so SetServerURL must be called first.
 */
using UnityEngine;
using Norbevex.Foundation.Base.Server;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.SplitTesting;
using System;
using Norbevex.Foundation.Base.PlatformFunctionality;
using Norbevex.Bazaar.NiceJson;

namespace Norbevex.Foundation.Unity.SplitTesting {
	public class UnitySplitTestServerCommunicator : SplitTestServerCommunicator, Service {
		/// <summary>
		/// Paths are concatenated onto this as is, so it must end with its separator, e.g.
		/// "host/api/" gives "host/api/register".
		/// </summary>
		private string serverURL;

		public void SetServerURL(string serverURL) {
			this.serverURL = serverURL;
		}

		public void RequestUserCohort(Action<int> onSuccess, Action onFailure) {
			var data = CreateDefaultData ();
			var requestBuilder = new HTTPRequestBuilder().AddHeader ("Content-Type", "application/json")
												.SetType(HTTPRequestType.POST)
												.SetBody(data.ToJsonString())
												.SetURL (serverURL + "register");
			var request = AddDefaultHeadersTo(requestBuilder).Build();
			ServiceLocator.Find<ServerConnection> ().Request (request,
				(response) => { TryExtractCohort(response, onSuccess, onFailure); },
				(err) => { onFailure.Invoke (); });
		}

		/// <summary>
		/// Any parse or lookup error or failed int cast ends in onFailure; onSuccess is called
		/// outside the try, so an exception thrown by it is not turned into a failure here.
		/// </summary>
		private void TryExtractCohort(string rawResponse, Action<int> onSuccess, Action onFailure) {
			var cohortIndex = -1;
			try {
				JsonNode result = JsonNode.ParseJsonString(rawResponse);
				cohortIndex = (int)result["data"]["cohort"];
			}
			catch(Exception e) {
				Debug.LogError (e);
				onFailure.Invoke ();
				return;
			}
			onSuccess.Invoke (cohortIndex);
		}

		public void RequestBalanceConfig(int cohortIndex, Action<JsonObject> onSuccess, Action onFailure) {
			HTTPRequestBuilder requestBuilder = new HTTPRequestBuilder().SetType(HTTPRequestType.GET)
														.SetURL(serverURL + "data")
														.AddParameters ("cohort", cohortIndex.ToString ());
			HTTPRequest request = AddDefaultHeadersTo(requestBuilder).Build();
			ServiceLocator.Find<ServerConnection> ().Request (request,
				(response) => { TryExtractConfig (response, onSuccess, onFailure); },
				(err) => { onFailure.Invoke (); });
		}

		public void SendUserCohort(int cohortVersion) {
			var data = CreateDefaultData ();
			data.Add ("cohort", cohortVersion.ToString ());

			var requestBuilder = new HTTPRequestBuilder ().SetType (HTTPRequestType.POST)
												  		  .SetURL (serverURL + "register/offline")
												  		  .SetBody (data.ToJsonString ())
												  		  .AddHeader ("Content-Type", "application/json");
			var request = AddDefaultHeadersTo(requestBuilder).Build();
			ServiceLocator.Find<ServerConnection> ().Request (request, (s) => { }, (err) => { });
		}

		private void TryExtractConfig(string rawResponse, Action<JsonObject> onSuccess, Action onFailure) {
			JsonObject configData = null;
			try {
				JsonNode result = JsonNode.ParseJsonString(rawResponse);
				// A reply whose msg is anything but "ok" fails before the config is read.
				if (!result ["msg"].ToString ().Equals ("ok")) {
					onFailure.Invoke ();
					return;
				}
				configData = result ["data"]["config"].As<JsonObject> ();
			}
			catch(Exception e) {
				Debug.LogError (e);
				onFailure.Invoke ();
				return;
			}
			onSuccess.Invoke (configData);
		}
			
		private HTTPRequestBuilder AddDefaultHeadersTo(HTTPRequestBuilder builder) {
            return builder.AddHeader ("client-version", ServiceLocator.Find<PlatformFunctionalityManager> ().VersionCode ().ToString ())
						  .AddHeader ("market", MarketCode ());
		}

		private string MarketCode() {
			return "1";
		}

		/// <summary>
		/// Builds a new JsonObject from three AndroidDeviceInformation identifiers on each call, so
		/// callers may add fields, as SendUserCohort does, without affecting other requests.
		/// </summary>
		public JsonObject CreateDefaultData() {
			AndroidDeviceInformation deviceInformation = ServiceLocator.Find<AndroidDeviceInformation> ();

			JsonObject data = new JsonObject () {
				{"androidId", deviceInformation.AndroidID()},
				{"googleAdId", deviceInformation.GoogleAdID()},
				{"identity", deviceInformation.DeviceID()}
			};

			return data;
		}
		
	}
}
