/*
 * A single source of the current date and time.
 */
using System;

namespace Norbevex.Foundation.Base
{
    public interface SystemClock
    {
        DateTime CurrentDate();
    }
}
