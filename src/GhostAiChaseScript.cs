/*
 * Makes a ghost chase the player while it is alive and not lit by the torch. It sweeps a fan of 2D
 * raycasts along the controller's facing until one hits an object on the Player layer, and keeps
 * that object as its target. Path requests go to PolyNav2D at most every 0.3 seconds, and the
 * answer comes back through SetPath, with the requests counter allowing one request at a time.
 * Each frame the ghost steers toward the first waypoint and lays link objects along the path. It
 * drops the target if a path segment crosses an Enemy-layer collider, and pulls the player back
 * once the path is longer than maxDistance.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(GhostControllerScript))]
public class GhostAiChaseScript : MonoBehaviour
{
	
	GhostControllerScript controller;
	
	public LayerMask checkLayer;
	public float scanRange = 5f;
	[Range(1,360)]
	public int scanAngle = 60;
	public float speed = 3f;
	public float mass = 10f;
	public float maxDistance = 5f;
	
	Transform target;
	Vector2[] poly;
	List<Vector2> path;
	/// <summary>
	/// Outstanding PolyNav2D requests; FindPath sends nothing while this is above zero, and SetPath
	/// ignores answers when it is zero.
	/// </summary>
	int requests;
	
	/// <summary>
	/// Seconds since the last path request; it keeps growing without a target, so a path is
	/// requested on the first frame after the player is spotted if 0.3 seconds have already passed.
	/// </summary>
	float findDelay;
	GameObject[] arrChain;
	float chainSize = 0.2f;
	/// <summary>
	/// Last link count applied to the chain; -1 while there is no target, so the first frame with a
	/// target always refreshes which links are active.
	/// </summary>
	int chainIndex = 1;
	
	void Start()
	{
		controller = GetComponent<GhostControllerScript>();
		target = null;
		// One ray every 6 degrees from edge to edge, so a 60 degree cone gives 11 rays and a
		// scanAngle below 6 gives one.
		poly = new Vector2[scanAngle / 6 + 1];
		path = new List<Vector2>();
		
		// The chain is sized from maxDistance here only, so changing maxDistance later does not
		// resize it.
		CreateChain();
		findDelay = 0f;
	}
	
	void OnDestroy()
	{
		if(arrChain != null)
		{
			foreach(GameObject chain in arrChain)
				Destroy(chain);
		}
	}
	
	void LateUpdate()
	{
		if(!controller.onLight() && controller.isLive())
		{
			findDelay += Time.deltaTime;
			if(target == null && controller.isVisible())
			{
				for(int i = 0;i < poly.Length;i ++)
				{
					// Ray i points at -scanAngle/2 + 6i degrees from the facing; with scanAngle 60
					// the rays run -30, -24, ... +30.
					Vector3 rd = Quaternion.AngleAxis(scanAngle * -0.5f + i * 6, Vector3.forward) * controller.getDirection();
					RaycastHit2D hit = Physics2D.Raycast(transform.position,rd,scanRange,checkLayer);
					
					if(hit.collider != null)
					{
						// Stored points only feed the debug fan drawn below.
						poly[i] = hit.point;
						if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Player"))
						{
							target = hit.transform;
							for(int j = 0;j < arrChain.Length;j ++)
							{
								// Every link snaps to the ghost, so the chain grows out from the
								// ghost rather than from its old positions.
								arrChain[j].transform.position = transform.position;
							}
							break;
						}
						
					}else if(Debug.isDebugBuild)
					{
						poly[i] = transform.position + rd.normalized * scanRange;
					}
				}
				
				if(Debug.isDebugBuild && (poly.Length > 0))
				{
					// In a full circle the two edge rays overlap, so the fan is closed by joining
					// the first and last points instead.
					if(scanAngle < 360)
					{
						Debug.DrawLine(transform.position,poly[0],Color.red);
						Debug.DrawLine(transform.position,poly[poly.Length-1],Color.red);
					}else
					{
						Debug.DrawLine(poly[0],poly[poly.Length-1],Color.red);
					}
					
					for(int i = 1;i < poly.Length;i ++)
					{
						Debug.DrawLine(controller.position,poly[i],Color.red);
						Debug.DrawLine(poly[i-1],poly[i],Color.red);
					}
				}
				
				
			}
			
			if( target != null )
			{
				if(findDelay > 0.3f)
				{
					findDelay = 0f;
					FindPath(target.position);
				}
				
				if(path.Count > 0)
				{
					// The end of the path follows the player's live position between the 0.3
					// second path refreshes.
					path[path.Count-1] = target.position;
					controller.setDirection(path[0] - controller.position);
					controller.speed = speed;
					controller.mass = mass;
					
					// The direction is the raw vector to path[0], so a sqrMagnitude under 0.2
					// means within about 0.45 units, and that waypoint is dropped.
					if(controller.getDirection().sqrMagnitude < 0.2f)
					{
						if(path.Count > 0)
							path.RemoveAt(0);
					}
					float pathDistance = 0f;
					for(int i = 0;i < path.Count;i ++)
					{
						float dist = 0;
						RaycastHit2D hit;
						if(i == 0)
						{
							dist = Vector3.Distance(transform.position,path[i]);
							hit = Physics2D.Raycast(controller.position,path[i] - controller.position,dist, 1<<LayerMask.NameToLayer("Enemy"));
						}else
						{
							dist = Vector2.Distance(path[i-1],path[i]);
							hit = Physics2D.Raycast(path[i-1],path[i] - path[i-1],dist, 1<<LayerMask.NameToLayer("Enemy"));
						}
						
						pathDistance += dist;
						
						// A segment blocked by an Enemy-layer collider ends the chase; returning
						// here skips the chain hiding at the end until a later frame with no
						// target.
						if(hit.point != Vector2.zero)
						{
							path.Clear();
							target = null;
							return;
						}
					}
					// Example: a path 1.3 units long gives 1.3 / 0.2 = 6, so links 0 to 6 are
					// shown; the count is capped at the last array index.
					int chainLen = (int)(pathDistance / chainSize);
					if(arrChain.Length <= chainLen)
						chainLen = arrChain.Length-1;
					
					int chainNumber = 0;
					
					Vector2 lastPath = transform.position;
					
					
					for(int i = 0;i < path.Count;i ++)
					{
						
						Vector2 rayVec;
						if(i == 0)
							rayVec = path[0] - controller.position;
						else
							rayVec = path[i] - path[i-1];
						
						// Five steps per unit matches the chainSize spacing used by rayHVec.
						int len = (int)(rayVec.magnitude * 5f);
						Vector2 rayHVec = rayVec.normalized * chainSize;
						
						// Each segment gets len + 1 links spaced chainSize apart, so a 1 unit
						// segment gets 6. lastPath carries on from the previous segment's last
						// link rather than restarting at the waypoint.
						for(int j = 0;j <= len && chainNumber < arrChain.Length;chainNumber ++,j ++ )
						{
							arrChain[chainNumber].transform.position = lastPath;
							arrChain[chainNumber].transform.eulerAngles = new Vector3(0f,0f,Mathf.Atan2(rayHVec.y,rayHVec.x) * Mathf.Rad2Deg);
							
							lastPath += rayHVec;
						}
						
					}
					
					// The active set is recomputed only when the link count changes. Newly shown
					// links appear 0.5 units above the player, turned 90 degrees and sorted behind
					// everything, and the placement loop moves them on the next frame.
					if(chainIndex != chainLen)
					{
						chainIndex = chainLen;
						for(int i = 0;i < arrChain.Length;i ++)
						{
							if(i <= chainLen)
							{
								if(!arrChain[i].activeSelf)
								{
									arrChain[i].transform.position = new Vector2(target.position.x,target.position.y+0.5f);
									arrChain[i].transform.eulerAngles = new Vector3(0f,0f,90f);
									arrChain[i].renderer.sortingOrder = -9999;
									arrChain[i].SetActive(true);
								}
							}else
							{
								arrChain[i].SetActive(false);
							}
						}
					}
							
					
					
					// Past maxDistance the player is pushed at speed 5 toward the waypoint before
					// the last one, or toward the ghost when only one waypoint is left.
					if(pathDistance > maxDistance)
					{
						PlayerMoveScript playerController = target.GetComponent<PlayerMoveScript>();
						if(path.Count > 1)
						{
							playerController.setVelocity((path[path.Count-2] - path[path.Count-1]).normalized * 5f);
						}else
						{
							playerController.setVelocity((controller.position - path[0]).normalized * 5f);
						}
					}
					
					// Within 1 unit Move gets a zero vector, which brakes: steering becomes
					// -velocity / mass.
					if(pathDistance < 1f)
					{
						controller.Move(Vector2.zero);
					}else
					{
						controller.Move(controller.getDirection());
					}
				}
				
				controller.setDestination(true);
			}else
			{
				if(path.Count > 0)
					path.Clear();
				
				controller.setDestination(false);
			}
		}else
		{
			target = null;
			
			controller.setDestination(false);
		}
		if(target == null)
		{
			chainIndex = -1;
			for( int i = 0 ;i < arrChain.Length;i ++ )
				arrChain[i].SetActive(false);
		}
	}
	
	/// <summary>
	/// Creates maxDistance / chainSize links (25 with the defaults), alternating the chaseLink0 and
	/// chaseLink1 prefabs from Resources.
	/// </summary>
	void CreateChain()
	{
		int arrSize = (int)(maxDistance / chainSize);
		arrChain = new GameObject[arrSize];
		for( int i = 0 ;i < arrSize;i ++ )
		{
			GameObject obj = Instantiate(Resources.Load("chaseLink" + (i%2),typeof(GameObject)),transform.position,Quaternion.identity) as GameObject;
			
			arrChain[i] = obj;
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
		// The first point of a path with more than one point is dropped, so the ghost does not
		// head back to where it started; an empty list is stored as it is.
		if (_path.Count > 1)
		{
			_path.RemoveAt(0);
		}
		path = _path;

	}
	
	void OnDrawGizmos() {
		
		Gizmos.color = Color.blue;
		if(path!=null && path.Count > 0 && controller.getDestination()) {
			Gizmos.DrawLine(controller.position, path[0]);
			for(int i = 1; i < path.Count; i++) {
				Gizmos.DrawLine(path[i-1], path[i]);
			}
		}
	}
}
