using UnityEngine;

[ExecuteInEditMode]
public class SetIntegerPosition : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Casting to int truncates toward zero, so -0.7 becomes 0 rather than -1; runs in edit
		// mode too.
		transform.position = new Vector3 ((int)transform.position.x, (int)transform.position.y, (int)transform.position.z);
	}
}
