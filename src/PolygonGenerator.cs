/*
 * Traces the outline of colliders on checkLayer by sweeping a short rotating probe from this
 * object's position, then writes the traced corners into a PolygonCollider2D on the same object.
 * generate() resets state and runs ray(), which records sharp, nearly axis-aligned turns and hands
 * the list to setPolygon() once the trace returns near its first point. With generateBox set, the
 * outline is also wrapped in a rectangle.
 */
using UnityEngine;
using System.Collections.Generic;

public class PolygonGenerator : MonoBehaviour
{

	public bool generateBox;
	public bool inverse;

	private PolygonCollider2D poly;
	private List<Vector2> array;

	private Vector2 rayPosition;
	private Vector2 rayDirection;
	private Vector2 lastDir;

	private float left;
	private float top;
	private float right;
	private float bottom;
	private Vector2 edgePoint;

	/// <summary>
	/// Default mask selects only layer 30.
	/// </summary>
	public LayerMask checkLayer = 1 << 30;
	private Vector2 centerPosition;


	private bool isFinish;
	// Use this for initialization
	void Start ()
	{
		isFinish = false;
		// Start only prepares state; tracing happens only when generate() is called.
		reset ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (isFinish) {
				
		} else {
		} 
	}

	void ray ()
	{
		float rotateAngle = 3;
		// Until its first hit the probe walks straight along rayDirection, so with nothing ahead
		// it would never reach an outline.
		if (Physics2D.Raycast (centerPosition, rayDirection, Mathf.Infinity, checkLayer).collider == null)
			return;
		while (!isFinish) {
				// With a 3 degree step this is 120, so the inner loop makes up to 121 probes, a
				// full turn plus one, before the outer loop starts over.
				int rotateCount = (int)(360 / rotateAngle);
				for(int i=0;i<=rotateCount;i++) {
						RaycastHit2D hit = Physics2D.Raycast (centerPosition, rayDirection, 0.05f, checkLayer);
						if (hit.collider != null) {
							// Closing test: with more than three corners, a hit within 0.1 of the
							// first point ends the trace, that first point is dropped, and
							// isFinish stops the outer loop.
							if(array.Count>3)
							{
								Vector2 direction = array[0] - hit.point;
								if(direction.magnitude<0.1f)
								{
									isFinish = true;
									array.RemoveAt(0);
									Debug.Log("End : "+array.Count);
									setPolygon();
									break;
								}
							}
							if (array.Count == 0) {
									rayPosition = hit.point;
									array.Add (rayPosition);
							} else {
									Vector2 dir = hit.point - rayPosition;
									if (isValidDir (dir)) {
										float angle = Vector3.Angle(lastDir, dir);
										// A corner is kept only where the step turns more than 50
										// degrees from lastDir and lies over 0.05 from the last
										// kept point.
										if(angle>50)
										{
												Debug.Log("dir:"+dir.ToString()+", angle:"+angle);
												lastDir = dir;							
												if ((array [array.Count - 1] - hit.point).magnitude > 0.05f) {
													array.Add (hit.point);
									
												}
										}
									}
									// lastDir sums every step since the last corner, so slow drift
									// builds up against the next comparison.
									lastDir += dir;
									rayPosition = hit.point;
							}
							rayDirection = Quaternion.AngleAxis (inverse ? -rotateAngle : rotateAngle, Vector3.forward) * rayDirection;
				
						} else {
								// No hit: advance the origin 0.05, then aim back at the last hit
								// point and turn one step, so the probe keeps circling the
								// surface.
								centerPosition +=rayDirection*0.05f;
								if(rayPosition!=Vector2.zero)
								{
									rayDirection = (rayPosition-centerPosition).normalized;
									rayDirection = Quaternion.AngleAxis (inverse ? -rotateAngle : rotateAngle, Vector3.forward) * rayDirection;
								}
								break;
						}
				}
				
		}
	}

	void setPolygon ()
	{
		if (generateBox) {
				left = float.MaxValue;
				right = float.MinValue;
				top = float.MinValue;
				bottom = float.MaxValue;
				for (int j=0;j<array.Count; j++) {
								if(array[j].y > top)
								{
									top = array[j].y;
								}
						if(array[j].y < bottom)
						{
									bottom = array[j].y;
						}
						if (array [j].x > right) {
								right = array [j].x;
						}
						if (array [j].x < left) {
								left = array [j].x;
								edgePoint = array[j];
						}				
				}
				
				// Corners sit one unit outside the bounds, e.g. left 0, right 4, bottom 0, top 3
				// gives (-1,4), (5,4), (5,-1), (-1,-1); they follow the leftmost point, which is
				// repeated, so the polygon circles the rectangle and re-enters the outline through
				// one seam.
				int indexOfEdge = array.IndexOf(edgePoint);
				array.Insert(indexOfEdge+1, new Vector2( left-1, top+1));
				array.Insert(indexOfEdge+2, new Vector2( right+1, top+1));
				array.Insert(indexOfEdge+3, new Vector2( right+1, bottom-1));
				array.Insert(indexOfEdge+4, new Vector2( left-1, bottom-1));
				array.Insert(indexOfEdge+5, new Vector2( left-1, top+1));
				array.Insert(indexOfEdge+6, array[indexOfEdge]);
		}
		Vector2[] poly2 = new Vector2[array.Count];
		for (int i=0; i<array.Count; i++) {
				poly2 [i] = array [i] - new Vector2(transform.position.x, transform.position.y);

		}
		
		poly.points = poly2;
	}

	void reset ()
	{
		isFinish = false;
		array = new List<Vector2> ();
		poly = GetComponent<PolygonCollider2D> ();
		if (poly == null) {
				poly = gameObject.AddComponent<PolygonCollider2D> ();
		}
		// Zero means no outline point has been hit yet; ray() checks it before steering back.
		rayPosition = Vector2.zero;
		rayDirection = Vector2.up;
		if (inverse) {
				lastDir = Vector3.right;
		} else {
				lastDir = Vector3.left;
		}
		centerPosition = transform.position;
	}

	public void generate ()
	{
		reset();
		ray ();
	}

	/// <summary>
	/// Accepts a non-zero step within 5 degrees of vertical or horizontal: (1, 0.05), about 87
	/// degrees from up, passes; (1, 1) at 45 fails.
	/// </summary>
	bool isValidDir (Vector2 dir)
	{
		if (dir == Vector2.zero || dir.sqrMagnitude < 0.000001f) {
				return false;
		}
		float angle = Vector3.Angle (Vector3.up, dir);
		if (angle < 5 ||(angle>85 && angle < 95) || angle>175) {
			return true;
		}
		return false;
	}
}
