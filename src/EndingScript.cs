using UnityEngine;

public class EndingScript : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stops this object's Animator before switching to the title scene.
	/// </summary>
	public void GoToTitle(){
		GetComponent<Animator> ().enabled = false;
		Application.LoadLevel ("title");
	}
}
