using UnityEngine;
using UnityEngine.UI;
using FiveRocksUnity;

public class UILoadingScript : MonoBehaviour {
	public Sprite spritePrev;
	public Sprite spriteNow;
	public Sprite spriteNext;
	public Slider levelSlider;
	public Image handler;

	private PlayerData data;
	private float delay;
	private bool isLoading;

	// Use this for initialization
	void Start () {
		SecurePrefs.GetInstance().Load();
		data = SecurePrefs.GetInstance().data;

		var rTransform = GetComponent<RectTransform>();
		rTransform.sizeDelta = new Vector2(SecurePrefs.ratio, SecurePrefs.ratio / Camera.main.aspect);
		rTransform.localScale = new Vector3((10 * Camera.main.aspect) / rTransform.sizeDelta.x, 10 / rTransform.sizeDelta.y, 1);
	}

	void Update() {
		if(!isLoading) {
			delay += Time.deltaTime;

			if(delay >= 1) {
				if(levelSlider.value < levelSlider.maxValue && levelSlider.value < data.level) {
					levelSlider.value += Time.deltaTime * 3;
				}
				else {
					levelSlider.value = data.level;

					if(handler.color.a < 1) {
						handler.color = new Color(1,1,1,handler.color.a + Time.deltaTime);
					}
					else {
						LoadStage();
					}
				}
			}
		}
	}

	// In Landing Page
	private void LoadStage() {
		isLoading = true;
		if(data.level <= 15) {
			Application.LoadLevel(string.Format("{0}",data.level));
		}
		else {
			var count = PlayerPrefs.GetInt("EndingCount", 0);
			count++;
			PlayerPrefs.SetInt("EndingCount", count);
			var deathCount = PlayerPrefs.GetInt ("DeathCount", 0);
#if UNITY_WEBPLAYER
#else
			FiveRocks.TrackEvent("Game_Ending", "EndingSceneInfo", string.Format("ending{0}", data.life));
			FiveRocks.SetUserCohortVariable(1, string.Empty + count);
			FiveRocks.SetUserCohortVariable(2, string.Empty + deathCount);
#endif
			var life = data.life;
			SecurePrefs.GetInstance().Reset();
			switch(life) {
			case 1:
				SecurePrefs.GetInstance().data.ending1 = true;
				break;
			case 2:
				SecurePrefs.GetInstance().data.ending2 = true;
				break;
			case 3:
				SecurePrefs.GetInstance().data.ending3 = true;
				break;
			case 4:
				SecurePrefs.GetInstance().data.ending4 = true;
				break;
			}
			SecurePrefs.GetInstance().Save();
			Application.LoadLevel(string.Format("ending{0}", life));
		}
	}
}
