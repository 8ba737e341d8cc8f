using UnityEngine;

public class GameOverScript : MonoBehaviour {
	void OnGUI(){
		// Fixed 360x180 pixel buttons, centred at one and two thirds of screen height.
		if (GUI.Button(new Rect(Screen.width/2-180,1*Screen.height/3-90, 360, 180),"Retry!")){
			Application.LoadLevel(Application.loadedLevel);
		}
		if(GUI.Button(new Rect(Screen.width/2-180,2*Screen.height/3-90, 360, 180),"Beck to menu")){
			Application.LoadLevel("WorldMap");
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
