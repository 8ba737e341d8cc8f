// Stand-in for the mobile ad plug-in (GoogleMobileAd, UM_AdManager, SA_Singleton): banner and
// interstitial requests are logged and kept in Requests; no ad is ever fetched or shown.
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> where T : class, new()
{
	static T made;
	public static T instance { get { return made ?? (made = new T()); } }
}

public class UM_AdManager
{
	public void Init()
	{
		GoogleMobileAd.IsInited = true;
		GoogleMobileAd.Request("Init");
	}
}

public enum GADBannerSize { BANNER }

public class GoogleMobileAdBanner
{
	public readonly int id;
	public bool ShowOnLoad = true;

	internal GoogleMobileAdBanner(int id) { this.id = id; }
	public void Show() { GoogleMobileAd.Request("Show " + id); }
	public void Hide() { GoogleMobileAd.Request("Hide " + id); }
}

public static class GoogleMobileAd
{
	public static readonly List<string> Requests = new List<string>();
	static int banners;

	public static bool IsInited { get; internal set; }

	public static void SetBannersUnitID(string small, string medium, string large) { Request("SetBannersUnitID"); }
	public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { Request("CreateAdBanner " + anchor); return new GoogleMobileAdBanner(++banners); }
	public static void DestroyBanner(int id) { Request("DestroyBanner " + id); }
	public static void LoadInterstitialAd() { Request("LoadInterstitialAd"); }
	public static void ShowInterstitialAd() { Request("ShowInterstitialAd"); }

	internal static void Request(string request)
	{
		Requests.Add(request);
		Debug.Log("GoogleMobileAd: " + request);
	}
}
