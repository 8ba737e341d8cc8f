/*
 * Options popup: Start copies saved volume, vibration and static-pad settings into the controls.
 * SaveSetting applies the volume slider to the global listener at once, but values reach saved
 * data only when InactiveCanvas writes all three back, saves and hides the panel; ClosePopup alone
 * stores nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIOptionScript : MonoBehaviour {
	public Slider fxSlider;
	public Slider bgSlider;
	public Toggle vibToggle;
	public Toggle padToggle;

	private Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		fxSlider.value = SecurePrefs.GetInstance().data.fxVolume;
		vibToggle.isOn = SecurePrefs.GetInstance().data.isVibrate;
		padToggle.isOn = SecurePrefs.GetInstance().data.isStaticPad;

		var rTransform = GetComponent<RectTransform>();
		rTransform.sizeDelta = new Vector2(SecurePrefs.ratio, SecurePrefs.ratio / Camera.main.aspect);
		rTransform.localScale = new Vector3((10 * Camera.main.aspect) / rTransform.sizeDelta.x, 10 / rTransform.sizeDelta.y, 1);
	}

	public void SaveSetting() {
		if(gameObject.activeSelf) {
			AudioListener.volume = fxSlider.value;
		}
		
	}

	public void ClosePopup() {
		animator.SetBool("isIntro", false);
		if(audio) {
			audio.Play();
		}
	}

	public void InactiveCanvas() {
		// Logs the static-pad choice as Y or N before the settings are saved.
		FiveRocksUnity.FiveRocks.TrackEvent("Game_UI", "ChangeOption", "StaticDpad", padToggle.isOn ? "Y" : "N");
		SecurePrefs.GetInstance().data.fxVolume = fxSlider.value;
		SecurePrefs.GetInstance().data.isVibrate = vibToggle.isOn;
		SecurePrefs.GetInstance().data.isStaticPad = padToggle.isOn;
		SecurePrefs.GetInstance().Save();
		this.gameObject.SetActive(false);
	}
}
