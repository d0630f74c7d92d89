/*
 * Shows a countdown to the end of the custom offer and hides itself once the offer is unavailable.
 * Setup chooses between starting the once-per-second UpdateTimer loop and deactivating the object.
 * When the countdown reaches zero, or when ShowCustomOffer calls back after OnClick, Setup runs
 * again to re-check. OnDestroy removes callbacks scheduled with this object as owner.
 */
using System;
using DG.Tweening;
using Norbevex.Foundation.Base;
using Norbevex.Foundation.Unity;
using RTLTMPro;
using UnityEngine;
using UnityEngine.UI;


    public class SpecialOfferIcon : MonoBehaviour
    {
        public RTLTextMeshPro timer;

        private CustomOfferManager customOfferManager;

        public void Setup()
        {
            customOfferManager = ServiceLocator.Find<CustomOfferManager>();
            if (customOfferManager.IsCustomOfferAvailable())
            {
                UpdateTimer();
            }
            else
            {
                DisableSpecialOfferIcon();
            }
        }

        private void UpdateTimer()
        {
            TimeSpan remainingTime = customOfferManager.RemainingActiveTime();
            // Hours come from TotalHours so days fold in: 1 day, 2 hours, 5 minutes and 7 seconds
            // show as 26:05:07.
            int hour = (int)remainingTime.TotalHours;
            int minute = remainingTime.Minutes;
            int second = remainingTime.Seconds;
            timer.text = GetDoubleDigitTime(hour) + ":" + GetDoubleDigitTime(minute) + ":" +
                         GetDoubleDigitTime(second);
            if (remainingTime.TotalSeconds <= 0)
            {
                Setup();
            }
            else
            {
                ServiceLocator.Find<UnityClock>().Schedule(1, UpdateTimer, this);
            }
        }

        /// <summary>
        /// Pads to two digits, so 0 gives 00, 7 gives 07 and 26 stays 26.
        /// </summary>
        private string GetDoubleDigitTime(int time)
        {
            string convertedTime = "";
            if (time == 0)
                convertedTime += "00";
            else if (time < 10)
                convertedTime += "0" + time;
            else
                convertedTime += time;

            return convertedTime;
        }

        public void OnClick()
        {
            customOfferManager.ShowCustomOffer("map_campaign", "button", Setup);
            ServiceLocator.Find<SoundManager>().PlayGeneralClick();
        }

        private void DisableSpecialOfferIcon()
        {
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            ServiceLocator.Find<UnityClock>().UnSchedule(this);
        }
    }
