/*
 * Shows a countdown to the end of the live-ops period on an icon and opens the special offer popup
 * when tapped. Start reads the end date once from LiveOpsManager, and a coroutine then counts a
 * local copy of the remaining time down and renders it as hours:minutes:seconds. Tapping hands
 * LiveOpsSpecialOfferManager's current config to Popup_SpecialOfferLiveOps and reports a completed
 * purchase back to that manager.
 */
using Norbevex.Foundation.Base;
using System;
using System.Collections;
using UnityEngine;

public class LiveOpsSpecialOfferIcon : MonoBehaviour
{
    public RTLTMPro.RTLTextMeshPro timer;
    TimeSpan remainedTime;
    TimeSpan OneSecond;

    private void Start()
    {
        OneSecond = TimeSpan.FromSeconds(1);
        DateTime endOfLiveOpsDate = ServiceLocator.Find<LiveOpsManager>().EndOfLiveOpsDate();
        remainedTime = endOfLiveOpsDate - TimeConvertor.CurrentTime;
        // The countdown's parent object hides when the period is over or is 21 days or more away,
        // and no coroutine starts in either case.
        if (remainedTime <= TimeSpan.Zero || remainedTime >= TimeSpan.FromDays(21))
        {
            timer.transform.parent.gameObject.SetActive(false);
            return;
        }

        StartCoroutine(Timer());
    }

    public void OnClick()
    {
        LiveOpsSpecialOfferManager manager = ServiceLocator.Find<LiveOpsSpecialOfferManager>();
        // A purchase applies one unit of the item with the same page tags, then tells the manager;
        // cancelling does nothing.
        ServiceLocator.Find<SeganX.UIManager>().OpenPopup<Popup_SpecialOfferLiveOps>().Setup(manager.CurrentConfig(), (item, purchaseToken) =>
        {
            item.Apply(1, "map_campaign", "button", purchaseToken);
            manager.AnOfferPurchasedSuccessfully();
        }, () => { }, "map_campaign", "button");
    }

    IEnumerator Timer()
    {
        // The remaining time drops one second per real second; it ignores pauses and clock drift.
        // At zero the countdown hides, as it does at Start for an ended offer.
        while (remainedTime > TimeSpan.Zero)
        {
            timer.text = GetTimeInStringFormat(remainedTime);
            yield return new WaitForSeconds(1f);
            remainedTime -= OneSecond;
        }

        timer.transform.parent.gameObject.SetActive(false);
    }

    string GetTimeInStringFormat(TimeSpan time)
    {
        // Hours come from TotalHours, so days fold into them: 1 day 2 h 3 m 4 s gives 26, 3 and 4,
        // shown as "26:03:04".
        int hours = (int)time.TotalHours;
        int minutes = time.Minutes;
        int seconds = time.Seconds;

        return GetDoubleDigitTime(hours) + ":" + GetDoubleDigitTime(minutes) + ":" + GetDoubleDigitTime(seconds);
    }

    string GetDoubleDigitTime(int time)
    {
        string result = "";
        if (time == 0)
        {
            result += "00";
        }
        else if (time < 10)
        {
            result = result + "0" + time.ToString();
        }
        else
        {
            result += time.ToString();
        }

        return result;
    }

    public static string GetTimeInStringFormat(double remainedTime)
    {
        // Works from a raw second count and pads only minutes and seconds: 3725 gives "1:02:05".
        int hour = (Int32)remainedTime / 3600;
        int min = ((Int32)remainedTime % 3600) / 60;
        int sec = ((Int32)remainedTime % 60);

        return hour + ":" + (min > 9 ? "" : "0") + min + ":" + (sec > 9 ? "" : "0") + sec;
    }
}
