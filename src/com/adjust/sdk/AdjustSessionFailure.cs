/*
 * Holds the data of a failed session report, including whether it will be retried. The JSON
 * response string is parsed into a dictionary through AdjustUtils, and GetJsonResponse turns that
 * dictionary back into a compact string.
 */
using System.Collections.Generic;

namespace com.adjust.sdk {
	public class AdjustSessionFailure {
        public string Adid { get; set; }
        public string Message { get; set; }
        public string Timestamp { get; set; }
        public bool WillRetry { get; set; }
        public Dictionary<string, object> JsonResponse { get; set; }
            
        public AdjustSessionFailure () {}

        public void BuildJsonResponseFromString(string jsonResponseString) {
            var parsedData = JSON.Parse(jsonResponseString);
            // On a null parse, JsonResponse keeps its earlier value, which is still null if it was
            // never built.
            if (parsedData == null) {
                return;
            }
            // A new dictionary replaces any earlier one, so repeated calls do not merge responses.
            this.JsonResponse = new Dictionary<string, object>();
            AdjustUtils.WriteJsonResponseDictionary(parsedData.AsObject,
                                                    this.JsonResponse);
		}

        public string GetJsonResponse() {
            return AdjustUtils.GetJsonResponseCompact(this.JsonResponse);
		}
	}
}
