using System.Collections.Generic;

// The game's analytics events, handed to the analytics service.
public static class FlurryManagerMy
{
	public static void logEvent (string eventName)
	{
		AnalyticsService.logEvent (eventName);
	}

	/// <summary>
	/// Each event carries a single name/value parameter.
	/// </summary>
	public static void logEventWithParameter (string eventName, string paramName, string paramValue)
	{
		AnalyticsService.logEvent (eventName, new Dictionary<string, string> { { paramName, paramValue } });
	}
}
