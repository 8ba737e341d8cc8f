/*
 * Builds a chain of physics links across width and keeps it solid while every linked button is on,
 * then for activeDelay seconds. Start spawns alternating link prefabs, hinges each to the one
 * before and springs both ends to this object. LateUpdate switches the links between passable and
 * transparent and solid and opaque, clearing the buttons when the timer runs out.
 */
using UnityEngine;

public class ChainScript : MonoBehaviour {

	private const float size = 0.2f;
	
	public float width = 3;
	public ButtonScript[] button;

	public float activeDelay = 1;
	private float activeTimer;
	private bool isActive;

	private GameObject[] arrChild;
	private SpriteBlend[] arrBlend;

	// Use this for initialization
	void Start () {
		// Starting active with the timer at activeDelay makes the first LateUpdate expire it, so
		// the chain begins passable with its buttons cleared.
		activeTimer = activeDelay;
		isActive = true;

		// width/size truncated; count+1 links are built, e.g. count 15 gives 16 links.
		int count = (int)(width / size);

		arrChild = new GameObject[count+1];
		arrBlend = new SpriteBlend[count+1];

		float angle = transform.eulerAngles.z*Mathf.Deg2Rad;
		for (int i=0; i <= count; i++)
		{
			// Link 0 sits at the -width/2 end and each next link steps size on along the rotated
			// axis; z alternates 0 and -1 with the two link prefabs.
			Vector3 linkPosition = new Vector3(transform.position.x + (-width*0.5f + i*size)*Mathf.Cos (angle), transform.position.y + (-width*0.5f + i*size)*Mathf.Sin(angle), -(i%2));

			GameObject child = Instantiate(Resources.Load("chainLink"+i%2, typeof(GameObject)), linkPosition, Quaternion.identity) as GameObject;
		 	child.transform.parent = transform;
			if (i == 0)
			{
				SpringJoint2D joint = gameObject.AddComponent<SpringJoint2D>();
				joint.connectedBody = child.rigidbody2D;
				joint.frequency = 5;
				joint.distance = 0.005f;
				// With integer division, count 15 puts this anchor (7+3)*0.2 = 2 units left,
				// beyond the first link at -width/2, so the spring pulls that end outward.
				joint.anchor = new Vector2(-(count/2+3)*size, 0);
			}
			else if (i == count)
			{
				SpringJoint2D joint = gameObject.AddComponent<SpringJoint2D>();
				joint.connectedBody = child.rigidbody2D;
				joint.frequency = 5;
				joint.distance = 0.005f;
				joint.anchor = new Vector2((count/2+3)*size, 0);
			}

			if (i > 0)
			{
				HingeJoint2D childJoint = child.AddComponent<HingeJoint2D>();
				childJoint.connectedBody = arrChild[i-1].rigidbody2D;
				// Pins this link's left edge to the previous link's right edge, half a link from
				// each centre.
				childJoint.anchor = new Vector2(-size/2.0f, 0);
				childJoint.connectedAnchor = new Vector2(size/2.0f, 0);
			}

			arrChild[i] = child;
			arrBlend[i] = child.GetComponent<SpriteBlend>();
		}
	}
	
	// Update is called once per frame
	void LateUpdate () {

		bool bActive = true;
		// bActive stays true only if every button is on; an empty array counts as all on.
		for (int i=0; i < button.Length; i++)
		{
			if(!button[i].isOn)
			{
				bActive = false;
			}
		}

		if (isActive){
			activeTimer += Time.deltaTime;

			// Expiry also clears every button, so they must all be pressed again to make the chain
			// solid.
			if (activeTimer > activeDelay)
			{
				activeTimer = 0;
				isActive = false;

				for (int i=0; i < button.Length; i++)
				{
					button[i].isOn = false;
				}

				for (int i=0; i < arrChild.Length; i++)
				{
					arrChild[i].collider2D.isTrigger = true;
					arrBlend[i].setBlendColor(new Color(arrBlend[i].getBlendColor().r, arrBlend[i].getBlendColor ().g, arrBlend[i].getBlendColor ().b, 0));
				}
			}
		}
		else if (bActive)
		{
			// The sound plays only if an AudioSource exists and is not already playing.
			if (GetComponent<AudioSource>())
			{
				if (!GetComponent<AudioSource>().isPlaying)
					GetComponent<AudioSource>().Play();
			}
			isActive = true;
			for (int i=0; i < arrChild.Length; i++)
			{
				arrChild[i].collider2D.isTrigger = false;
				arrBlend[i].setBlendColor(new Color(arrBlend[i].getBlendColor().r, arrBlend[i].getBlendColor ().g, arrBlend[i].getBlendColor ().b, 1));
			}
		}

	}

	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;

		float angle = transform.eulerAngles.z*Mathf.Deg2Rad;
		Vector3 startPos = new Vector3(transform.position.x - width*0.5f * Mathf.Cos(angle), transform.position.y - width*0.5f * Mathf.Sin(angle));
		Vector3 endPos = new Vector3(transform.position.x + width*0.5f * Mathf.Cos(angle), transform.position.y + width*0.5f * Mathf.Sin(angle));

		Gizmos.DrawLine(startPos, endPos);
	}
}
