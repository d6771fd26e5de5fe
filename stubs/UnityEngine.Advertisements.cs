// Stand-in for Unity Ads (UnityEngine.Advertisements), not Unity's code and with no network:
// supported, ready once initialised, and Show prints a line saying an ad is shown.
using System;

namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		static bool initialized;

		public static bool isSupported => true;

		public static void Initialize(string gameId)
		{
			initialized = true;
		}

		public static bool IsReady()
		{
			// Unity's IsReady also waits for a loaded ad.
			return initialized;
		}

		public static void Show()
		{
			Console.WriteLine("ad: an ad is shown");
		}
	}
}
