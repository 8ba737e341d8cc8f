/*
 * Draws four immediate-mode buttons in a row across the top of the screen; clicking one loads the
 * scene named in its LoadLevel call.
 */
using UnityEngine;

public class TitleMenuScript : MonoBehaviour {
	void OnGUI()
	{
		int width = 200;
		int height = 100;
		// Centres sit at 1/6 to 4/6 of screen width and 1/6 of height, using integer division; on
		// 1200x600 the first rect starts at (100, 50).
		if (GUI.Button(new Rect(Screen.width/6 - width/2, Screen.height/6 - height/2, width, height), "test"))
		{
			Application.LoadLevel(@"test2");
		}
		if (GUI.Button(new Rect((Screen.width/6)*2 - width/2, Screen.height/6 - height/2, width, height), "test2"))
		{
			Application.LoadLevel(@"test");
		}
		if (GUI.Button(new Rect((Screen.width/6)*3 - width/2, Screen.height/6 - height/2, width, height), "light test1"))
		{
			Application.LoadLevel(@"test3");
		}
		if (GUI.Button(new Rect((Screen.width/6)*4 - width/2, Screen.height/6 - height/2, width, height), "light test2"))
		{
			Application.LoadLevel(@"test4");
		}
	}

	void Start () {
	
	}
	
	void Update () {
	
	}
}
