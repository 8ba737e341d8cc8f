/*
 * Makes a ghost patrol rally points while it is alive, unlit and not chasing, starting after
 * startDelay. Each leg asks PolyNav2D for a path to the next rally point, or to a random one, and
 * the path comes back through SetPath. The ghost follows it waypoint by waypoint and requests a
 * new one when it runs out. Starting a chase clears the path.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GhostControllerScript))]
public class GhostPatternMoveScript : MonoBehaviour {
	
	GhostControllerScript controller;
	
	public float startDelay;

	public bool isRandom;
	
	public Transform[] rallyPoint;
	
	int rallyIndex;
	Vector3 direction;
	float startTimer;
	List<Vector2> path;
	int requests;
	
	// Use this for initialization
	void Start ()
	{
		controller = GetComponent<GhostControllerScript>();
		startTimer = 0f;
		rallyIndex = 0;
		path = new List<Vector2>();
	}
	/// <summary>
	/// Speed and mass are copied into the controller each frame the ghost moves.
	/// </summary>
	public float speed = 5f;
	public float mass = 10f;
	
	void LateUpdate ()
	{
		if(!controller.onLight() && controller.isLive())
		{
			if( !controller.getDestination() )
			{
				startTimer += Time.deltaTime;
				if( startTimer > startDelay )
				{
					
					if(path.Count > 0)
					{
						direction = path[0] - controller.position;
						
						controller.setDirection(direction);
						controller.speed = speed;
						controller.mass = mass;
						
						controller.Move(direction);
						
						// A waypoint within about 0.45 units is dropped. Dropping the last one
						// advances rallyIndex, wrapping to 0; in random mode the index still
						// advances but is not used.
						if(direction.sqrMagnitude < 0.2f)
						{
							if(path.Count > 0)
								path.RemoveAt(0);
							if(path.Count == 0)
							{
								rallyIndex ++;
								if(rallyIndex >= rallyPoint.Length)
									rallyIndex = 0;
							}
						}
						
					}else
					{
						// Runs every frame while the path is empty; the requests guard keeps this
						// to one request at a time.
						if(isRandom)
						{
							FindPath(rallyPoint[Random.Range(0,rallyPoint.Length)].position);
						}else
						{
							FindPath(rallyPoint[rallyIndex].position);
						}
							
					}
				}
			}else
			{
				if(path.Count > 0)
					path.Clear();
			}
		}
	}
	
	//Path finding
	void FindPath(Vector2 destination) {
		if (requests > 0)
			return;
		requests++;
		
		PolyNav2D.current.FindPath(controller.position, destination, SetPath);
	}
	
	void SetPath(List<Vector2> _path) {
		if (requests == 0) {
			return;
		}
		requests--;
		
		// An empty result leaves the path empty, so a new path is requested on the next frame.
		if(_path.Count == 0)
		{
			path.Clear();
			return;
		}
		
		if (_path.Count > 1)
		{
			_path.RemoveAt(0);
		}
		
		path = _path;
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.blue;
		if(path!=null && path.Count > 0 && !controller.getDestination()) {
			Gizmos.DrawLine(controller.position, path[0]);
			for(int i = 1; i < path.Count; i++) {
				Gizmos.DrawLine(path[i-1], path[i]);
			}
		}
	}
}
