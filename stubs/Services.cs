// Stand-ins for the ad and analytics services: nothing is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stand-in for the analytics service: each call is written to the log and kept in Events.
/// </summary>
public static class Analytics {
	public static readonly List<string> Events = new List<string>();

	public static void LogEvent(string name, string parameterName, string parameterValue) {
		write("event " + name + (parameterName == null ? string.Empty : " " + parameterName + "=" + parameterValue));
	}

	public static void SetUserProperty(string name, string property) {
		write("user property " + name + "=" + property);
	}

	static void write(string line) {
		Events.Add(line);
		Debug.Log("[Analytics] " + line);
	}
}

/// <summary>
/// Stand-in for the ad service: the rectangle banner, shown from the start until destroyed.
/// </summary>
public static class Ads {
	public static bool IsRectangleBannerShown = true;

	public static void DestroyRectangleBanner() {
		IsRectangleBannerShown = false;
	}
}
