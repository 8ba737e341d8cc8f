/*
 * Makes a ghost jump between rally points while it is alive, unlit and not chasing, starting after
 * startDelay. Every teleportDelay seconds it jumps to the next rally point, or to a random one. On
 * each frame it also turns its facing by rotate degrees.
 */
using UnityEngine;

[RequireComponent(typeof(GhostControllerScript))]
public class GhostPatternTeleportScript : MonoBehaviour {
	
	GhostControllerScript controller;
	
	public float startDelay;
	public float teleportDelay = 1f;
	public float rotate;
	
	public bool isRandom;
	
	
	public Transform[] rallyPoint;
	int rallyIndex;
	Vector3 direction;
	float startTimer;
	float teleportTimer;
	
	// Use this for initialization
	void Start () {
		controller = GetComponent<GhostControllerScript>();
		startTimer = 0f;
		rallyIndex = 0;
	}
	
	void LateUpdate () {
		
		if(!controller.onLight() && controller.isLive())
		{
			if( !controller.getDestination() )
			{
				startTimer += Time.deltaTime;
				if( startTimer > startDelay ){
					
					if(rotate != 0f)
					{
						// The turn is applied per frame, so the turning rate follows the frame
						// rate.
						direction = Quaternion.AngleAxis(rotate,Vector3.forward) * controller.getDirection();
						controller.setDirection(direction);
					}
					
					teleportTimer += Time.deltaTime;
					if( teleportTimer > teleportDelay )
					{
						teleportTimer = 0f;
						
						if(isRandom)
						{
							transform.position = rallyPoint[Random.Range(0,rallyPoint.Length)].position;
							
						}else
						{
							transform.position = rallyPoint[rallyIndex].position;
							rallyIndex ++;
						}
						// The index wraps to 0 after the last rally point.
						if(rallyIndex >= rallyPoint.Length)
							rallyIndex = 0;
						
						
					}
				}
			}else
			{
				startTimer = 0f;
			}
		}
	}

}
