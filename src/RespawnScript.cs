/*
 * Spawns copies of instance at random points within boundary of this object, one every delay
 * seconds, while fewer than maxCount spawned objects remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RespawnScript : MonoBehaviour
{

	public GameObject instance;
	public float delay = 1;

	public int maxCount = 5;

	public float boundary;

	private float timer;
	private ArrayList ghostList;

	// Use this for initialization
	void Start ()
	{
		timer = 0;
		ghostList = new ArrayList ();
	}
	
	// Update is called once per frame
	void Update ()
	{
		timer += Time.deltaTime;
		if (timer > delay && ghostList.Count < maxCount) {
			timer = 0;
			Vector3 position = new Vector3 (transform.position.x + Random.Range (-boundary, boundary), transform.position.y + Random.Range (-boundary, boundary),0);
					ghostList.Add (Instantiate (instance, position, Quaternion.identity));
		} else {
				// Destroyed spawns compare equal to null in Unity; at most one is pruned per
				// frame, breaking right after Remove since the list cannot change during foreach.
				foreach (GameObject obj in ghostList) {
						if (obj == null) {
								ghostList.Remove (obj);
								break;
						}
				}
		}
	}

	void OnDrawGizmos ()
	{
		Gizmos.color = new Color(1,0.5f,0);
		Gizmos.DrawWireCube(transform.position, Vector3.one*boundary*2);
	}
}
