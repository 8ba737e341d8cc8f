using UnityEngine;

/// <summary>
/// Key or soul that flies to the altar it is parented to and hands itself in there.
/// </summary>
public class SoulScript : MonoBehaviour {

	public bool isKey;
	float speed = 3f;

	Vector3 destination;

	public void SetDestination(Vector3 _destination)
	{
		destination = _destination;
	}

	// Update is called once per frame
	void Update () {
		Vector3 vec = destination - transform.position;
		if (vec.magnitude > speed * Time.deltaTime)
		{
			transform.position += vec.normalized * speed * Time.deltaTime;
			return;
		}
		transform.position = destination;

		AltarScript altar = transform.parent.GetComponent<AltarScript>();
		if (isKey)
		{
			altar.KeyAction();
		}
		else
		{
			SecurePrefs.GetInstance().data.soul++;
			altar.GetSoul();
		}
		Destroy(gameObject);
	}
}
