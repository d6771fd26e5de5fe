/*
 * Initializes Unity Ads, then shows an ad at startup when more than INTERVAL_MINUTE minutes have
 * passed since the Unix-seconds timestamp stored in PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;

public class MyAd : MonoBehaviour 
{
	private const int INTERVAL_MINUTE = 5;
	// Use this for initialization
	void Start ()
	{
		if (Advertisement.isSupported)
		{
			Advertisement.Initialize ("YOUR_GAME_ID");
		}
		int lastTimeAds = PlayerPrefs.GetInt ("lastTimeAds", -1);
		// A missing key (-1) or the 0 written by Quit only records the current time; no ad is
		// shown.
		if (lastTimeAds <= 0)
		{
			TimeSpan unixTimestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1));
			PlayerPrefs.SetInt ("lastTimeAds", (int)unixTimestamp.TotalSeconds);
		} 
		else 
		{
			TimeSpan unixTimestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1));
			int now = (int)unixTimestamp.TotalSeconds;
			int interval = 60*INTERVAL_MINUTE;
			// Example: 301 seconds since the stored time exceeds 300 and shows an ad.
			if(now - lastTimeAds > interval)
			{
				ShowAd ();
			}
		}
	}

	/// <summary>
	/// показать рекламу.
	/// </summary>
	void ShowAd ()
	{
		if (Advertisement.IsReady ())
		{
			Advertisement.Show();
			// The timestamp moves forward only when an ad was actually ready and shown.
			TimeSpan unixTimestamp = (DateTime.UtcNow - new DateTime(1970, 1, 1));
			PlayerPrefs.SetInt ("lastTimeAds", (int)unixTimestamp.TotalSeconds);
		}
	}
	/// <summary>
	/// выход из игры.
	/// </summary>
	public static void Quit()
	{
		PlayerPrefs.SetInt ("lastTimeAds", 0);
	}

}
