/*
 * Clock service returning DateTime.Now, the device's local time rather than UTC.
 */
using Norbevex.Foundation.Base;
using System;

namespace Norbevex.Foundation.SystemUtilities
{
    public class DeviceClock : SystemClock, Service
    {
        public DateTime CurrentDate()
        {
            return DateTime.Now;
        }
    }
}
