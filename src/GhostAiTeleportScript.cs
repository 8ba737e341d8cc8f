/*
 * Makes a ghost that scans for the player every frame and, while the player stays in its fan of
 * rays, alternates two phases. For moveDelay seconds it walks toward the player along the enabled
 * axes. Then, after teleportTimer more seconds, it jumps next to the player and starts an attack.
 * A portal child object is shown around each jump. Losing the player, being lit or dying resets
 * the teleport countdown.
 */
using UnityEngine;

[RequireComponent(typeof(GhostControllerScript))]
public class GhostAiTeleportScript : MonoBehaviour
{
	GhostControllerScript controller;
	public LayerMask checkLayer;
	public float scanRange = 5f;
	[Range(1,360)]
	public int scanAngle = 60;
	public float teleportTimer = 1f;
	public float teleportDistance = 1f;
	
	public float speed;
	public bool moveH;
	public bool moveV;
	public float moveDelay;
	public float mass = 10f;
	
	Transform target;
	float teleportDelay;
	float moveTimer;
	Vector2[] poly;
	GameObject portalEffect;
	
	// Use this for initialization
	void Start ()
	{
		controller = GetComponent<GhostControllerScript>();
		// A child named "portal" must exist under this object.
		portalEffect = transform.FindChild("portal").gameObject;
		target = null;
		teleportDelay = 0f;
		moveTimer = 0f;
		poly = new Vector2[scanAngle / 6 + 1];
	}
	
	void LateUpdate ()
	{
		if(!controller.onLight() && controller.isLive())
		{
			// Clearing the target every frame means the timers only advance while the player is
			// inside the scan fan on each frame.
			target = null;
			if(controller.isVisible())
			{
				for(int i = 0;i < poly.Length;i ++)
				{
					Vector3 rd = Quaternion.AngleAxis(scanAngle * -0.5f + i * 6, Vector3.forward) * controller.getDirection();
					RaycastHit2D hit = Physics2D.Raycast(transform.position,rd,scanRange,checkLayer);
					
					if(hit.collider != null)
					{
						poly[i] = hit.point;
						
						if(hit.transform.gameObject.layer == LayerMask.NameToLayer("Player"))
						{
							target = hit.transform;
							
							break;
						}

					}else if(Debug.isDebugBuild)
					{
						poly[i] = transform.position + rd.normalized * scanRange;
					}
				}
				
				if(Debug.isDebugBuild && target == null)
				{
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
			
			if(target != null)
			{
				// 이펙트 몬스터
				moveTimer += Time.deltaTime;
				// The portal shows for the last 0.5 seconds of the move phase and hides 0.5
				// seconds into the next one. With moveDelay 2 it appears at 1.5 s and stays
				// through the jump until 0.5 s after the reset. With moveDelay at 1 or less the
				// hide condition can never be met.
				if(portalEffect.activeSelf && moveTimer > 0.5f && (moveDelay - moveTimer) > 0.5f)
				{
					portalEffect.SetActive(false);
				}else if(!portalEffect.activeSelf && (moveDelay - moveTimer) < 0.5f)
				{
					portalEffect.SetActive(true);
				}
				
				
				// 타겟 추격
				if(moveH || moveV)
				{
					if(moveTimer < moveDelay)
					{
						// A disabled axis contributes 0, so with only moveH the ghost tracks the
						// player horizontally.
						float xD = moveH ? (target.position.x - transform.position.x) : 0f;
						float yD = moveV ? (target.position.y - transform.position.y) : 0f;
						controller.setDirection(new Vector2(xD,yD));
						controller.speed = speed;
						controller.mass = mass;
						controller.Move(controller.getDirection());
					}
				}
				
				// A moveDelay of 0 skips the walking phase, and the teleport countdown runs
				// straight away.
				if(moveDelay == 0f || moveTimer > moveDelay)
				{
					teleportDelay += Time.deltaTime;
					if( teleportDelay > teleportTimer )
					{
						teleportDelay = 0f;
						moveTimer = 0f;
						
						Vector3 rd = Quaternion.AngleAxis(Random.Range(0f,360f),Vector3.forward) * Vector2.up;
						Vector3 angleVec = Vector3.zero;
						
						// Tests 10 directions 36 degrees apart around the player, starting at a
						// random one. Any direction with no Object or Wall within teleportDistance
						// gives the full distance. Otherwise the longest free distance found is
						// kept.
						int startIndex = Random.Range(0,10);
						for(int i = startIndex;i < startIndex + 10;i ++)
						{
							rd = Quaternion.AngleAxis(i*36f,Vector3.forward) * Vector2.up;
							RaycastHit2D hit = Physics2D.Raycast(target.transform.position,rd,teleportDistance,(1<<LayerMask.NameToLayer("Object")) | (1<<LayerMask.NameToLayer("Wall")));
							
							if(hit.point == Vector2.zero)
							{
								angleVec = rd.normalized * teleportDistance;
							}else
							{
								if(angleVec.magnitude < hit.distance)
									angleVec = rd.normalized * hit.distance;
							}
						}
						
						// The ghost lands beside the player at the chosen offset and turns to face
						// the player before attacking.
						transform.position = target.transform.position + angleVec;
						
						controller.setDirection(target.position - transform.position);
						
						//Attack Ani
						controller.Attack();
					}
				}
				
				controller.setDestination(true);
				return;
			}
			
		}
		
		// Reached when there is no target, or the ghost is lit or dead.
		teleportDelay = 0f;
		controller.setDestination(false);
		
	}
}
