/*
 * Empty direct subclass of AnalyticEvents, declaring no fields or behaviour of its own.
 */
using Norbevex.Foundation.Base;

public class LoadLevelEvent : AnalyticEvents { }
