// Stand-in for the Google Analytics plug-in: each call is logged and kept in Calls; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class GoogleAnalytics
{
	public static readonly List<string> Calls = new List<string>();

	public static void StartTracking()
	{
		Calls.Add("StartTracking");
		Debug.Log("GoogleAnalytics: StartTracking");
	}
}
