using UnityEngine;
using UnityEngine.UI;
using FiveRocksUnity;

public class UIGameScript : MonoBehaviour {
	[HideInInspector]
	public static UIGameScript instance;
	
	public Transform objPause;
	public Transform objPopup;

	public GameObject titlePause;
	public GameObject titleDead;
	public GameObject titleClear;
	public GameObject btnNext;
	public GameObject btnRetry;
	public GameObject btnClose;
	public Text stageNumber;

	private bool introVisible;
	private Animator animator;

	private GoogleMobileAdBanner bannerAd;

	private readonly int INTERSTITIAL_COUNT = 3;

	// Use this for initialization
	void Start () {
#if UNITY_WEBPLAYER
#else
		GoogleAnalytics.StartTracking();
#endif
		animator = GetComponent<Animator>();
		instance = this;

		introVisible = true;
		stageNumber.text = Application.loadedLevelName;

		var rTransform = GetComponent<RectTransform>();
		rTransform.sizeDelta = new Vector2(SecurePrefs.ratio, SecurePrefs.ratio / Camera.main.aspect);
		rTransform.localScale = new Vector3((10 * Camera.main.aspect) / rTransform.sizeDelta.x, 10 / rTransform.sizeDelta.y, 1);

		SA_Singleton<UM_AdManager>.instance.Init();

		if(GoogleMobileAd.IsInited) {
			GoogleMobileAd.SetBannersUnitID("ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX", "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY", "ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ");

			bannerAd = GoogleMobileAd.CreateAdBanner(TextAnchor.LowerCenter, GADBannerSize.BANNER);
			bannerAd.ShowOnLoad = false;

			GoogleMobileAd.LoadInterstitialAd();
		}
	}

	void OnDestroy () {
		if(GoogleMobileAd.IsInited && bannerAd != null) {
			GoogleMobileAd.DestroyBanner(bannerAd.id);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape) && objPause.gameObject.activeSelf) {
			Pause();
		}
	}

	// In Game
	public void Resume() {
		objPopup.gameObject.SetActive(false);
		objPause.gameObject.SetActive(true);

		animator.updateMode = AnimatorUpdateMode.Normal;
		Time.timeScale = 1;

		// show number
		if(introVisible) {
			stageNumber.transform.parent.gameObject.SetActive(true);
		}
		if(bannerAd != null) {
			bannerAd.Hide();
		}
	}

	// In Game
	public void Pause() {
		objPopup.gameObject.SetActive(true);
		objPause.gameObject.SetActive(false);

		animator.updateMode = AnimatorUpdateMode.UnscaledTime;

		titlePause.SetActive(true);
		titleDead.SetActive(false);
		titleClear.SetActive(false);
		btnNext.SetActive(false);
		btnRetry.SetActive(true);
		btnClose.SetActive(true);

		Time.timeScale = 0;

		// hide number
		stageNumber.transform.parent.gameObject.SetActive (false);
		animator.SetBool ("isPause", true);
		if(bannerAd != null) {
			bannerAd.Show();
		}
	}

	// In Game
	public void Die() {
		Pause();
		titlePause.SetActive(false);
		titleDead.SetActive(true);
		titleClear.SetActive(false);
		btnNext.SetActive(false);
		btnRetry.SetActive(true);
		btnClose.SetActive(false);

		ShowInterstitial();
	}

	// In Game
	public void Clear() {
#if UNITY_WEBPLAYER
#else
		FiveRocks.TrackEvent("Game_Clear", "ClearStageInfo", Application.loadedLevelName, string.Empty + (int)Time.timeSinceLevelLoad);
#endif
		SecurePrefs.GetInstance().data.level++;
		SecurePrefs.GetInstance().Save();
		if(SecurePrefs.GetInstance().data.level >= 15) {
			Application.LoadLevel("loading");
		}
		else {
			Pause();
			titlePause.SetActive(false);
			titleDead.SetActive(false);
			titleClear.SetActive(true);
			btnNext.SetActive(true);
			btnRetry.SetActive(false);
			btnClose.SetActive(false);

			GoogleMobileAd.ShowInterstitialAd ();
		}
	}

	// In Game
	public void MenuCall(int index) {
		if(audio) {
			audio.Play();
		}
		Resume();
		switch(index) {
		case 1: // Next
			Application.LoadLevel("loading");
			break;
		case 2: // Retry
#if UNITY_WEBPLAYER
#else
			FiveRocks.TrackEvent("Game_UI", "RetryCount", Application.loadedLevelName);
#endif
			Application.LoadLevel("loading");
			break;
		case 3: // Menu
			Application.LoadLevel("title");
			break;
		}
	}

	// In Game
	public void SetIntro(int isVisible) {
		introVisible = isVisible == 1;
		stageNumber.transform.parent.gameObject.SetActive(false);
	}

	public void ClosePopup() {
		animator.SetBool("isPause", false);
	}

	private void ShowInterstitial() {
		var count = PlayerPrefs.GetInt("ShowInterstitial", 0);

		if(count % INTERSTITIAL_COUNT == INTERSTITIAL_COUNT-1) {
			GoogleMobileAd.ShowInterstitialAd ();
		}

		PlayerPrefs.SetInt("ShowInterstitial", ++count);
		PlayerPrefs.Save();
	}
}
