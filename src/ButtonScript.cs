using UnityEngine;

public class ButtonScript : MonoBehaviour {

	Animator animator;
	public bool isOn;

	// Use this for initialization
	void Start () {
		animator = GetComponent<Animator>();
		isOn = false;
	}
	
	// Update is called once per frame
	void Update () {
		animator.SetBool ("isOn", isOn);
	}
	
	/// <summary>
	/// Latches on; only doors and chains switch it back off.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		if (coll.transform.CompareTag("Player"))
		{
			isOn = true;
		}
	}
}
