/*
 * Sends HTTP requests through a timeout-aware WWW wrapper and reports the outcome to one of two
 * string callbacks. Request builds the wrapper from an HTTPRequest and applies the time-out stored
 * by SetTimeOut. It then hands a coroutine to the UnityClock service, which waits for the wrapper
 * and picks the callback.
 */
using UnityEngine;
using System.Collections;
using Norbevex.Foundation.Base.Server;
using System.Text;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Configuration;
using System;

namespace Norbevex.Foundation.Unity.Server {
	public class UnityServerConnection : ServerConnection, Service {
		private float timeOut;

		public UnityServerConnection(){
			ServiceLocator.Find<ConfigurationManager> ().Configure (this);
		}

		public void SetTimeOut(float timeOut) {
			this.timeOut = timeOut;
		}

		public void Request (HTTPRequest request, Action<string> onSuccess, Action<string> onFailure) {
			Debug.Log ("requesting " + request.url);

			TimeoutableWWW www = CreateWWWFrom (request);
			www.SetTimeOut (timeOut);

			ServiceLocator.Find<UnityClock> ().StartCoroutine (Connecting (www, onSuccess, onFailure));			
		}

		/// <summary>
		/// GET appends the query parameters to the URL and sends no body; POST sends the body as
		/// UTF-8 bytes and ignores the parameters; any other type returns null.
		/// </summary>
		private TimeoutableWWW CreateWWWFrom(HTTPRequest request) {
			switch (request.requestType) {
			case HTTPRequestType.GET:
				string parameters = FormatedParameters (request.parameters);
				return new TimeoutableWWW (request.url + parameters, null, request.headers);
			case HTTPRequestType.POST:
				byte[] data	= System.Text.Encoding.UTF8.GetBytes(request.body);
				return new TimeoutableWWW (request.url, data, request.headers);
			}
			return null;
		}

		/// <summary>
		/// Each pair is appended with a trailing '&amp;', then the length is cut by one, e.g. {a:1,
		/// b:2} gives "?a=1&amp;b=2&amp;" and then "?a=1&amp;b=2"; an empty map gives "".
		/// </summary>
		private string FormatedParameters(System.Collections.Generic.Dictionary<string, string> parameters) {
			if (parameters.Count == 0) return "";

			var stringBuilder = new StringBuilder ("?");
			foreach (var parameter in parameters) {
				stringBuilder.Append (parameter.Key);
				stringBuilder.Append ("=");
				stringBuilder.Append (parameter.Value);
				stringBuilder.Append ("&");
			}
			stringBuilder.Length--;
			return stringBuilder.ToString ();
		}

		private IEnumerator Connecting (TimeoutableWWW request, Action<string> successCallback, Action<string> failCallback) {
			// Yielding the request lets the coroutine resume only once the wrapper reports it is
			// finished.
			yield return request;

			if (request.isDone) {
				Debug.LogFormat ("Response url: {0} | Message {1} ", request.url, request.text);
			}

			// Time-out is checked before the error text, so a timed-out request reports "time_out"
			// even if an error is also set; on an ordinary error the failure callback gets the
			// response text, not the error message.
			if (request.IsTimeOuted) {
				Debug.LogErrorFormat ("Error: {0}", "Time Out");
				failCallback ("time_out");
			}
			else if (!string.IsNullOrEmpty (request.error)) {
				Debug.LogErrorFormat ("Error: {0}", request.error);
				failCallback (request.text);
			}
			else {
				successCallback (request.text);
			}			
		}
	}
}
