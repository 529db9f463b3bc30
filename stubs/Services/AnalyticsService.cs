// Stand-in for the analytics service: events are written to the log.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AnalyticsService {
	public static void logEvent (string name, IDictionary<string, string> parameters = null) {
		string p = parameters == null ? "" : " " + string.Join(", ", parameters.Select(kv => kv.Key + "=" + kv.Value));
		Debug.Log("Analytics: " + name + p);
	}
}
