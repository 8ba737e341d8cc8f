using UnityEngine;

public class PlayerMoveScript : MonoBehaviour {

	Vector2 velocity;

	// Update is called once per frame
	void Update () {
		// The velocity moves the player for one frame only; a pull sets it again every frame.
		transform.position += (Vector3)(velocity * Time.deltaTime);
		velocity = Vector2.zero;
	}

	public void setVelocity(Vector2 _vec)
	{
		velocity = _vec;
	}
}
