/*
 * Builds a rectangular cage of muntin prefabs around this object and closes it when the linked
 * button is on. Start lays bars along the top and bottom edges, corners included, then the side
 * edges without corners. LateUpdate enables every bar's collider and animation and plays the first
 * AudioSource on a press, then after activeDelay seconds disables them, plays the second source
 * and clears the button's isOn so the cage can trigger again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrisonScript : MonoBehaviour {

	const float size = 0.25f;

	public float width = 3;
	public float height = 3;
	public float activeDelay = 1;

	public ButtonScript button;
	private float activeTimer;

	private List<GameObject> arrChild;

	private bool isActive;
	private EdgeCollider2D edge;

	private AudioSource audioOn,audioOff;

	// Use this for initialization
	void Start () {
		activeTimer = 0;
		isActive = false;
		arrChild = new List<GameObject>();
		if (width > 0 && height > 0) {
			// Bars are 0.25 apart: width 3 gives 12 gaps and 13 bars per horizontal edge, from
			// -1.5 to +1.5 around the centre.
			int sizeX = (int)(width / size);
			for(int i=0;i<=sizeX;i++)
			{
				GameObject bar3 = Instantiate(Resources.Load("muntin",typeof(GameObject)), new Vector3(transform.position.x - width / 2 + i * size, transform.position.y + height / 2), Quaternion.identity) as GameObject;
				bar3.transform.parent = transform;
				arrChild.Add(bar3);
			}
			for(int i=0;i<=sizeX;i++)
			{
				GameObject bar4 = Instantiate(Resources.Load("muntin",typeof(GameObject)), new Vector3(transform.position.x - width / 2 + i * size, transform.position.y - height / 2), Quaternion.identity) as GameObject;
				bar4.transform.parent = transform;								
				arrChild.Add(bar4);
			}
			int sizeY = (int)(height / size);
			// Starting at 1 and stopping before sizeY skips the corners already placed by the
			// horizontal rows; height 3 adds 11 bars per side.
			for(int i=1;i<sizeY;i++)
			{
				GameObject bar1 = Instantiate(Resources.Load("muntin",typeof(GameObject)), new Vector3(transform.position.x - width / 2 , transform.position.y - height / 2 + i * size), Quaternion.identity) as GameObject;
				bar1.transform.parent = transform;
				arrChild.Add(bar1);
			}
			for(int i=1;i<sizeY;i++)
			{
				GameObject bar2 = Instantiate(Resources.Load("muntin",typeof(GameObject)), new Vector3(transform.position.x + width / 2, transform.position.y - height / 2 + i * size), Quaternion.identity) as GameObject;
				bar2.transform.parent = transform;								
				arrChild.Add(bar2);
			}
		}
		// Needs at least two AudioSources on this object: index 0 for closing, index 1 for
		// opening.
		AudioSource[] audio = GetComponents<AudioSource>();
		audioOn = audio[0];
		audioOff = audio[1];
	}	
	void OnDestroy()
	{
	}
	// Update is called once per frame
	void LateUpdate () {
		bool isOn = button.isOn;
		// Once active, the cage stays closed for activeDelay seconds regardless of the button,
		// then reopens and resets it.
		if (isActive) {
			activeTimer+= Time.deltaTime;
			if(activeTimer>activeDelay)
			{
				if(audioOff && audioOff.isPlaying==false)
				{
					audioOff.Play();
				}
				activeTimer = 0;
				isActive = false;
				button.isOn = false;
				for (int i=0; i<arrChild.Count; i++) {
					arrChild[i].collider2D.enabled = false;
					Animator animator = arrChild[i].GetComponent<Animator>();
					animator.SetBool("isOn", false);
				}
			}
		} else if (isOn) {
			if(audioOn && audioOn.isPlaying==false)
			{
				audioOn.Play();
			}
				isActive = true;
				for (int i=0; i<arrChild.Count; i++) {
						arrChild [i].collider2D.enabled = true;
						Animator animator = arrChild [i].GetComponent<Animator> ();
						animator.SetBool ("isOn", true);
				}
		}
	}

	/// <summary>
	/// Shows the cage bounds in the editor so width and height can be set visually.
	/// </summary>
	void OnDrawGizmos () {
		Gizmos.color = Color.green;
		if (width > 0 && height > 0) {
			Gizmos.DrawWireCube (transform.position, new Vector3 (width, height));
		}
	}
}
