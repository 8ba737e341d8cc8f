// Stand-in for the FiveRocks analytics service: every call is logged and kept in Events; nothing
// is sent anywhere.
using System.Collections.Generic;
using UnityEngine;

namespace FiveRocksUnity
{
	public static class FiveRocks
	{
		public static readonly List<string> Events = new List<string>();

		public static void TrackEvent(string category, string name, string parameter1) { Record(category, name, parameter1); }
		public static void TrackEvent(string category, string name, string parameter1, string parameter2) { Record(category, name, parameter1, parameter2); }
		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value) { Record(category, name, parameter1, parameter2, value.ToString()); }
		public static void SetUserCohortVariable(int index, string value) { Record("Cohort", index.ToString(), value); }

		static void Record(params string[] parts)
		{
			string line = string.Join(",", parts);
			Events.Add(line);
			Debug.Log("FiveRocks: " + line);
		}
	}
}
