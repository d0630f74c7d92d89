/*
 * Analytic event carrying only the page source string given at construction.
 */
using Norbevex.Foundation.Base;

public class ShopMoreEvent : AnalyticEvents
{
    public string pageSource;

    public ShopMoreEvent(string pageSource)
    {
        this.pageSource = pageSource;
    }
}
