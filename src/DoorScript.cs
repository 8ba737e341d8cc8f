/*
 * Opens a door when its button turns on, by swapping which of the HL and VU children is shown and
 * disabling their colliders, then closes it after activeDelay seconds and clears the button. Start
 * finds the children by name and sets the closed state; SetDoor needs both children and
 * CameraScript.current.
 */
using UnityEngine;

public class DoorScript : MonoBehaviour {

	private GameObject HL;
	private GameObject VU;

	public bool isTop = true;

	public ButtonScript button;
	public bool verticalDoor;

	public float activeDelay;
	private float activeTimer;
	private bool isActive;

	// Use this for initialization
	void Start () {

		activeTimer = 0;
		isActive = false;

		foreach (Transform child in transform)
		{
			if (child.name == "HL")
			{
				HL = child.gameObject;
			}
			else if (child.name == "VU")
			{
				VU = child.gameObject;
			}
		}

		SetDoor(isActive);
	}
	
	// Update is called once per frame
	void Update () {

		if (button == null)
		{
			Debug.LogError("Door : No Button");
			return;
		}

		bool bActive = button.isOn;

		if (isActive){
			activeTimer += Time.deltaTime;

			// With activeDelay 0 or less, an opened door stays open.
			if (activeDelay > 0 && activeTimer > activeDelay)
			{
				activeTimer = 0;
				isActive = false;
				button.isOn = false;

				SetDoor(isActive);
			}
		}
		else if (bActive)
		{	
			isActive = true;
			SetDoor(isActive);
		}

	}

	public void SetDoor(bool isOpen)
	{
		if (isOpen)
		{
			if (GetComponent<AudioSource>())
			{
				GetComponent<AudioSource>().Play();
			}

			CameraScript.current.Shaking();

			HL.collider2D.enabled = false;
			VU.collider2D.enabled = false;

			// The open and closed states show opposite children, chosen by verticalDoor.
			if (verticalDoor)
			{
				HL.SetActive(true);
				VU.SetActive(false);
			}
			else
			{
				HL.SetActive(false);
				VU.SetActive(true);
			}
		}
		else
		{
			HL.collider2D.enabled = true;
			VU.collider2D.enabled = true;

			if (verticalDoor)
			{
				HL.SetActive(false);
				VU.SetActive(true);
			}
			else
			{
				HL.SetActive(true);
				VU.SetActive(false);
			}
		}
	}
}
