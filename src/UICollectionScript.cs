/*
 * Ending gallery: each ending button is clickable and fully opaque only if saved player data marks
 * that ending reached, otherwise dimmed to 40% alpha. ViewEnding records an analytics event and
 * loads the scene "ending" plus the number; ClosePopup clears the animator's isIntro flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICollectionScript : MonoBehaviour {
	public Button ending1;
	public Button ending2;
	public Button ending3;
	public Button ending4;

	private Animator animator;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		PlayerData data = SecurePrefs.GetInstance().data;

		ending1.interactable = data.ending1;
		ending2.interactable = data.ending2;
		ending3.interactable = data.ending3;
		ending4.interactable = data.ending4;

		ending1.transform.GetComponent<Image>().color = new Color(1,1,1,data.ending1 ? 1 : 0.4f);
		ending2.transform.GetComponent<Image>().color = new Color(1,1,1,data.ending2 ? 1 : 0.4f);
		ending3.transform.GetComponent<Image>().color = new Color(1,1,1,data.ending3 ? 1 : 0.4f);
		ending4.transform.GetComponent<Image>().color = new Color(1,1,1,data.ending4 ? 1 : 0.4f);

		var rTransform = GetComponent<RectTransform>();
		rTransform.sizeDelta = new Vector2(SecurePrefs.ratio, SecurePrefs.ratio / Camera.main.aspect);
		// Scales the canvas to 10*aspect by 10 world units; ratio 1000 at aspect 1.6 gives size
		// 1000x625 and scale 0.016 on both axes.
		rTransform.localScale = new Vector3((10 * Camera.main.aspect) / rTransform.sizeDelta.x, 10 / rTransform.sizeDelta.y, 1);
	}
	
	public void ViewEnding(int number) {
		FiveRocksUnity.FiveRocks.TrackEvent("Game_UI", "ViewEnding", string.Format("ending{0}", number));
		if(audio) {
			audio.Play();
		}
		Application.LoadLevel(string.Format("ending{0}", number));
	}

	public void ClosePopup() {
		animator.SetBool("isIntro", false);
		if(audio) {
			audio.Play();
		}
	}
	
	public void InactiveCanvas() {
		this.gameObject.SetActive(false);
	}
}
