/*
 * Draws a Resume button centred at nine tenths of screen width; each click adds another
 * GameOverScript component to this object.
 */
using UnityEngine;

public class UIScript : MonoBehaviour
{
    void OnGUI()
    {
        int width = Screen.width / 10;
        int height = Screen.height / 11;
        if (GUI.Button(new Rect(Screen.width / 10 * 9 - width / 2, Screen.height / 10 - height / 2, width, height), "Resume"))
        {
			gameObject.transform.gameObject.AddComponent<GameOverScript>();
        }
    }
    void Start()
    {

    }
   
    void Update()
    {

    }
}
