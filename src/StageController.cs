/*
 * Pans this object by mouse drag with smoothed, steering-style motion, and treats a quick click on
 * a collider tagged StageNode as a request to load the scene named after that collider. Update
 * calls Move every frame, even after release, so leftover velocity keeps carrying and decaying.
 */
using UnityEngine;

public class StageController : MonoBehaviour
{
	public float speed = 50f;
	public float mass = 30f;

	bool touchDown;
	bool onStageNode;
	int millisecond;
	Vector3 lastPosition;
	Vector3 velocity;
	// Use this for initialization
	void Start ()
	{
		velocity = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown (0))
		{
			touchDown = true;
			Ray ray = camera.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
			if (hit.collider != null
			    && hit.collider.CompareTag ("StageNode"))
			{
				onStageNode = true;
			}
			else
			{
				onStageNode = false;
			}
			millisecond = (int)(Time.time * 1000);
			lastPosition = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		}
		if (Input.GetMouseButtonUp (0))
		{
			touchDown = false;
			// Press at Time.time 2.05 stores 2050; release at 2.2 gives 2200 - 2050 = 150 ms,
			// under 200, so it counts as a tap.
			millisecond = (int)(Time.time * 1000 - millisecond);
			Debug.Log ("ms : " + millisecond);
			if (onStageNode
			    && millisecond < 200)
			{
				// The ray is cast again, so a scene loads only if the release is also over a stage
				// node.
				Ray ray = camera.ScreenPointToRay (Input.mousePosition);
				RaycastHit2D hit = Physics2D.Raycast (ray.origin, ray.direction);
				if (hit.collider != null
				    && hit.collider.CompareTag ("StageNode"))
				{
					Debug.Log ("start Stage : " + hit.collider.name);
					Application.LoadLevel (hit.collider.name);
				}
			}
		}

		Vector2 moveVec = Vector2.zero;
		if (touchDown
		    && Input.GetMouseButton (0))
		{
			Vector3 target = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			moveVec = lastPosition - target;
			Move (moveVec);
			lastPosition = target + velocity * Time.deltaTime;
		}
		else
		{
			Move (moveVec);
		}


	}

	void Move (Vector3 vec)
	{
		Vector3 desiredVelocity = vec * speed;
		// With zero input the steering is -velocity, so each frame velocity shrinks by 1/mass, to
		// 29/30 of itself with mass 30.
		Vector3 steering = desiredVelocity - velocity;
		steering = Vector2.ClampMagnitude (steering, speed);
		velocity += (steering / mass);
		transform.position += velocity * Time.deltaTime;
	}
}
