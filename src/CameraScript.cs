/*
 * Shakes the camera around its parent's position for about half a second after Shaking, keeping
 * its own z; Start publishes the instance in current so other scripts can call it.
 */
using UnityEngine;

public class CameraScript : MonoBehaviour {

	Vector3 moveVec;

	public static CameraScript current;
	private float shakeAmount;

	// Use this for initialization
	void Start () {
		current = this;
	}
	
	// Update is called once per frame
	void Update () {
		if (shakeAmount > 0)
		{
			Vector2 shakePos = transform.parent.position + Random.insideUnitSphere * shakeAmount;
			transform.position = new Vector3(shakePos.x, shakePos.y, transform.position.z);

			shakeAmount -= Time.deltaTime;
		}
		else
		{
			shakeAmount = 0f;
		}
	}

	public void Shaking()
	{
		shakeAmount = 0.5f;
	}
}
