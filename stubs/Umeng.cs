// Stands in for the Umeng analytics SDK: a plain stand-in written for this project; every call is recorded in Analytics.Calls.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Umeng {
	public class Analytics {
		public static List<string> Calls = new List<string>();
		protected static void Record(params object[] args) { Calls.Add(string.Join(" ", Array.ConvertAll(args, a => Convert.ToString(a, CultureInfo.InvariantCulture)))); }
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId) { Record("Start", appKey, channelId); }
		public static void Event(string eventId) { Record("Event", eventId); }
	}

	public class GA : Analytics {
		public enum PaySource { AppStore = 1 }
		public static void Buy(string item, int amount, double price) { Record("Buy", item, amount, price); }
		public static void Pay(double cash, PaySource source, string item, int amount, double price) { Record("Pay", cash, source, item, amount, price); }
	}
}
