/*
 * Checks live-ops availability against a server. It asks for the advertising identifier, falling
 * back to a prefixed device identifier when that request cannot start. It then posts a JSON body
 * carrying the id. On an HTTP success it parses the response, updates the shared server time
 * offset and reports the active flag and date. The callbacks live in fields, so a second check
 * made before the first answers replaces them.
 */
using System;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Base.Server;
using Norbevex.Foundation.Unity.Server;
using Norbevex.Bazaar.NiceJson;
using UnityEngine;

public class UnityLiveOpsServerCommunicator : LiveOpsServerCommunicator
{
    Action<bool, DateTime> onSuccess;
    Action onFailure;

    public void CheckAvailability(Action<bool, DateTime> onSuccess, Action onFailure)
    {
        this.onSuccess = onSuccess;
        this.onFailure = onFailure;

        // RequestAdvertisingIdentifierAsync returns false when the platform cannot serve the
        // request; only then is the device-id fallback used, directly in this call.
        if (!Application.RequestAdvertisingIdentifierAsync(
            (string adId, bool trackingEnabled, string error) =>
            {
                CheckAvailabilityOfLiveOpsInServer(adId);
            }
        ))
        {
            CheckAvailabilityOfLiveOpsInServer("DEVICE_ID_" + SystemInfo.deviceUniqueIdentifier);
        }
    }

    void CheckAvailabilityOfLiveOpsInServer(string globalUniqueId)
    {
        JsonObject data = CreateDefaultData(globalUniqueId);

        HTTPRequestBuilder requestBuilder = new HTTPRequestBuilder()
            .AddHeader("Content-Type", "application/json")
            .SetType(HTTPRequestType.POST)
            .SetBody(data.ToJsonString())
            .SetURL("https://liveops.example/info");

        ServiceLocator.Find<UnityServerConnection>().Request(requestBuilder.Build(), 
            OnSuccessfulCallback, OnFailureCallback);
    }

    void OnSuccessfulCallback(string response)
    {
        var parsedJson = JsonNode.ParseJsonString(response);
        LiveOpsData liveOpsData = null;
        if (parsedJson.ContainsKey("msg") && parsedJson["msg"].ToString().ToLower() == "ok")
        {
            liveOpsData = JsonUtility.FromJson<LiveOpsData>(parsedJson["data"]["cohortConfig"].ToJsonString());

            // deltaTime is server time minus device UTC: a server reading of 10:00:05 against
            // 10:00:00 on the device gives +5 seconds.
            TimeConvertor.serverTime = TimeConvertor.UnixTimeToDateTime(parsedJson["data"]["serverTimeUtc"]);
            TimeConvertor.deltaTime = TimeConvertor.serverTime - DateTime.UtcNow;
        } 
        
        // A non-ok msg or a null parse result falls back to default data, so the caller still gets
        // onSuccess with an inactive flag instead of onFailure.
        if(liveOpsData == null)
        {
            liveOpsData = new LiveOpsData();
        }
        
        onSuccess(liveOpsData.isActive, liveOpsData.date);
    }

    void OnFailureCallback(string response)
    {
        onFailure();
    }

    JsonObject CreateDefaultData(string globalUniqueId)
    {
        JsonObject data = new JsonObject
        {
            { "packageName", Application.identifier },
            { "env", "prod" },
            { "deviceId", SystemInfo.deviceUniqueIdentifier },
            { "globalUniqueId", globalUniqueId }
        };
        
        return data;
    }

    [Serializable]
    public class LiveOpsData
    {
        public bool isActive;
        public UDateTime date;

        /// <summary>
        /// Defaults to inactive, with the current local time as the date.
        /// </summary>
        public LiveOpsData()
        {
            isActive = false;
            date = DateTime.Now;
        }
    }
}
