/*
 * Moves a ghost back and forth along one axis after startDelay, and reverses away from whatever it
 * collides with. With both flags set, the vertical direction wins at start and again after each
 * collision, because its check runs last. With neither flag set the direction stays zero.
 */
using UnityEngine;

[RequireComponent(typeof(GhostControllerScript))]
public class GhostPatternSimpleScript : MonoBehaviour {
	
	GhostControllerScript controller;
	
	public float startDelay;
	public bool moveH;
	public bool moveV;
	Vector3 direction;
	float startTimer;
	
	// Use this for initialization
	void Start () {
		controller = GetComponent<GhostControllerScript>();
		
		if(moveH)
			direction = Vector3.right;
		if(moveV)
			direction = Vector3.up;
		
		startTimer = 0f;
	}
	public float speed = 5f;
	public float mass = 10f;
	
	void LateUpdate () {
		
		if(!controller.onLight() && controller.isLive())
		{
			if( !controller.getDestination() )
			{
				
				startTimer += Time.deltaTime;
				if( startTimer > startDelay ){
					controller.setDirection(direction);
					controller.speed = speed;
					controller.mass = mass;
					controller.Move(direction);
				}
			}else
			{
				// A chase resets the timer, so startDelay applies again once the chase ends.
				startTimer = 0f;
			}
			
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll) {
		if(moveH)
		{
			if( coll.transform.position.x > transform.position.x)
			{
				direction = Vector3.left;
			}else
			{
				direction = Vector3.right;
			}
		}
		
		if(moveV)
		{
			if( coll.transform.position.y > transform.position.y)
			{
				direction = Vector3.down;
			}else
			{
				direction = Vector3.up;
			}
		}
	}
}
