/*
 * Shared body for every ghost. Behaviour scripts call it to set the facing, the chasing flag and
 * movement, and to start attacks. It picks Spine animations named "move", "chase" or "attack" plus
 * a direction index from 0 to 4, flipping the skeleton for right-facing angles. It also tracks
 * camera visibility, live and attack state, plays the chase and death sounds, and destroys the
 * object when the "die" animation ends.
 */
using UnityEngine;
using Spine;

public class GhostControllerScript : MonoBehaviour {

	[HideInInspector]
	public SkeletonAnimation skeleton;
	SpineBlend blend;
	int curDirection;
	Vector3 directionVec;
	
	AudioSource audioChase;
	AudioSource audioDie;
	
	[Range(0f,360f)]
	public float initDirection;
	
	//behavior state value
	bool bDestination;
	bool bVisible;
	bool bLive;
	bool bAttack;
	int i;
	Vector2 velocity;
	float _speed;
	float _mass;
	
	void Start()
	{
		skeleton = GetComponent<SkeletonAnimation>();
		// The end of the die track destroys the ghost, and the end of an attack track clears
		// bAttack, which lets direction and chase changes switch animations again.
		skeleton.state.End += delegate(Spine.AnimationState state,int trackIndex) {
			Spine.TrackEntry myTrack = state.GetCurrent(trackIndex);
			if(myTrack.ToString() == "die")
			{
				Destroy(gameObject);
			}else if( myTrack.ToString().Contains("attack") )
			{
				bAttack = false;
			}
		};
		
		
		blend = GetComponent<SpineBlend>();
		
		// The first AudioSource is the chase sound and the optional second one is the death sound.
		AudioSource[] arrAudio = GetComponents<AudioSource>();
		
		if(arrAudio.Length > 0)
		{
			audioChase = arrAudio[0];
			audioDie = arrAudio.Length > 1 ? arrAudio[1] : null;
		}
		
		// With no current direction, the next visible, non-zero setDirection always sets an
		// animation.
		curDirection = -1;
		// Example: initDirection 90 gives a facing of (0, 1); 0 picks a random unit direction.
		if(initDirection > 0f)
		{
			directionVec = new Vector3(Mathf.Cos(initDirection*Mathf.Deg2Rad),Mathf.Sin(initDirection*Mathf.Deg2Rad));
		}else
		{
			directionVec = new Vector3(Random.Range(-1f,1f),Random.Range(-1f,1f),0f).normalized;
		}
		setDirection(directionVec);
		
		bLive = true;
		bAttack = false;
	}
	
	void LateUpdate () {
	
	}
	
	public void setDirection(Vector3 _direction)
	{
		if(!bLive)
			return;
		directionVec = _direction;
		
		// The direction is always stored, but the animation changes only while the ghost is on
		// screen and the direction is non-zero.
		if(bVisible && directionVec != Vector3.zero)
		{
			float angle = Mathf.Atan2(directionVec.y,directionVec.x) * Mathf.Rad2Deg;
			
			int newDir = 0;
			// Within 22.5 degrees of +x gives 2, flipped. From 22.5 to 67.5 gives 3 above the axis
			// or 1 below, flipped. Beyond 157.5 gives 2 and beyond 112.5 gives 3 or 1, both
			// unflipped. The remaining band gives 4 upward or 0 downward; for example 45 degrees
			// gives 3, flipped.
			if(Mathf.Abs(angle) < 22.5)
			{
				newDir = 2;
				skeleton.skeleton.flipX = true;
			}else if(Mathf.Abs(angle) < 67.5 )
			{
				newDir = angle > 0 ? 3 : 1;
				skeleton.skeleton.flipX = true;
			}else if(Mathf.Abs(angle) > 157.5)
			{
				newDir = 2;
				skeleton.skeleton.flipX = false;
			}else if(Mathf.Abs(angle) > 112.5 )
			{
				newDir = angle > 0 ? 3 : 1;
				skeleton.skeleton.flipX = false;
			}else if( angle > 0)
			{
				newDir = 4;
			}else if( angle < 0 )
			{
				newDir = 0;
			}
			
			if(newDir != curDirection)
			{
				// During an attack the turn is ignored and curDirection stays as it was, so a
				// later call re-applies it.
				if(bAttack)
					return;
				
				curDirection = newDir;
				
				if(getDestination()){
					skeleton.state.SetAnimation(0, "chase" + newDir, true);
				}else
				{
					skeleton.state.SetAnimation(0, "move" + newDir, true);
				}
			}
		}
		
		
		
	}
	
	public Vector3 getDirection()
	{
		return directionVec;
	}
	
	public bool getDestination()
	{
		return bDestination;
	}
	
	public void setDestination(bool _value)
	{
		if(!bLive)
			return;
		// Only a change of value switches animation. During an attack the flag still changes but
		// the looping animation queued by Attack stays.
		if(bDestination != _value)
		{
			bDestination = _value;
			if(bAttack)
			{
				return;
			}
			if(bDestination)
			{
				skeleton.state.SetAnimation(0, "chase" + curDirection, true);
				if(audioChase)
				{
					if(!audioChase.isPlaying)
						audioChase.Play();
				}
			}else
			{
				skeleton.state.SetAnimation(0, "move" + curDirection, true);
			}
		}
		
	}
	
	public void Die()
	{
		if(audioDie)
		{
			audioDie.Play();
		}
		// Clearing bLive makes setDirection, setDestination, Move and Attack ignore later calls.
		bLive = false;
		skeleton.state.SetAnimation(0, "die", false);
		if(gameObject.name == "ghost_key"){
			Instantiate(Resources.Load("KeySmokeEffect",typeof(GameObject)),transform.position,Quaternion.identity);
		} else {
			Instantiate(Resources.Load("SmokeEffect",typeof(GameObject)),transform.position,Quaternion.identity);
		}
	}
	
	/// <summary>
	/// Plays the attack once, then queues the looping chase or move animation matching the current
	/// state.
	/// </summary>
	public void Attack()
	{
		if(!bLive)
			return;
		
		bAttack = true;
		skeleton.state.SetAnimation(0, "attack" + curDirection, false);
		if(bDestination){
			skeleton.state.AddAnimation(0, "chase" + curDirection, true,0);
		}else
		{
			skeleton.state.AddAnimation(0, "move" + curDirection, true,0);
		}
		
	}
	
	void OnDrawGizmos() {
		Gizmos.color = Color.red;
		if(initDirection > 0f || directionVec.magnitude > 0f)
			Gizmos.DrawLine(transform.position, transform.position + directionVec.normalized);
		
	}
	
	public bool onLight()
	{
	    return blend.onTorchLight();
	}
	
	public bool isVisible() {
		return bVisible;
	}
	
	void OnBecameVisible()
	{
		bVisible = true;
	}
	
	void OnBecameInvisible()
	{
		bVisible = false;
	}
	
	//Behavior move system(Verlet integration)
	public void setVelocity(Vector2 _vec)
	{
		velocity = _vec;
	}
	
	public void Move(Vector2 vec)
	{
		if(!bLive)
			return;
		
		// Steering step: the velocity moves toward direction * speed by at most speed / mass per
		// call. With speed 3 and mass 10 from rest, velocity becomes 0.3, then 0.57. A zero vector
		// removes one tenth of the velocity per call.
		Vector2 desiredVelocity = vec.normalized * speed;
		Vector2 steering = desiredVelocity - velocity;
		steering = Vector2.ClampMagnitude(steering, speed);
		velocity += steering / mass;
		transform.position = position + (velocity * Time.deltaTime);
	}
	
	public Vector2 position {
		get { return transform.position; }
	}
	
	public float speed
	{
		get { return _speed; }
		set { _speed = value; }
	}
	
	public float mass
	{
		get { return _mass; }
		set { _mass = value; }
	}
	
	public bool isLive()
	{
		return bLive;
	}
}
