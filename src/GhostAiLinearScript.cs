/*
 * Makes a ghost charge in straight lines. Every scanDelay seconds, while the ghost is alive and
 * unlit, it forgets its target and sweeps the same 6 degree fan of rays. A Player hit fixes the
 * facing toward where the player stands at that moment. Between scans the ghost keeps moving along
 * that fixed direction, so the player can step out of the charge's line.
 */
using UnityEngine;

[RequireComponent(typeof(GhostControllerScript))]
public class GhostAiLinearScript : MonoBehaviour
{
	GhostControllerScript controller;
	
	public LayerMask checkLayer;
	public float speed;
	public float scanDelay = 0.5f;
	public float scanRange = 5f;
	[Range(1,360)]
	public int scanAngle = 60;
	public float mass = 10f;
	
	
	Transform target;
	float scanTimer;
	Vector2[] poly;
	
	void Start()
	{
		controller = GetComponent<GhostControllerScript>();
		target = null;
		scanTimer = 0f;
		poly = new Vector2[scanAngle / 6 + 1];
	}
	
	void LateUpdate()
	{
		if(!controller.onLight() && controller.isLive())
		{
			scanTimer += Time.deltaTime;
			if( scanTimer > scanDelay )
			{
				scanTimer = 0f;
				// The target is cleared at every scan, so the charge ends at the first scan that
				// misses the player.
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
								// The direction is set only at scan time and is not updated
								// between scans.
								controller.setDirection(target.position - transform.position);
								break;
							}
							
						}else if(Debug.isDebugBuild)
						{
							poly[i] = transform.position + rd.normalized * scanRange;
						}
					}
					
					// The fan is drawn only when the scan missed.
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
			}
			
			if( target != null )
			{
				controller.speed = speed;
				controller.mass = mass;
				// Move normalizes the vector, so the distance to the player does not change the
				// speed.
				controller.Move(controller.getDirection());
				controller.setDestination(true);
			}else
			{
				controller.setDestination(false);
			}
		}else
		{
			controller.setDestination(false);
		}
	}
	
	void OnDrawGizmos() {
		
		Gizmos.color = Color.blue;
		if(target != null && controller.getDestination()) {
			Gizmos.DrawLine(transform.position, target.position);
		}
	}
}
