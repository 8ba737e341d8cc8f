/*
 * Turns ghosts that reach the altar's trigger into souls or keys, plays the parent Spine
 * skeleton's progress animation from how many chase ghosts remain, and clears the level when a
 * final animation ends. Start caches the skeleton, glow sprite and particle emitter. LateUpdate
 * turns the shared soul total in SecurePrefs into particle emission and spawned lives, and fades
 * the glow that GetSoul switches on.
 */
using UnityEngine;

public class AltarScript : MonoBehaviour {
	private SkeletonAnimation skeleton;
	private ParticleEmitter particle;
	private Object[] chaseGhosts;
	/// <summary>
	/// Chase ghosts counted at Start; animations are named "{count}_{gone}" from it.
	/// </summary>
	private int count;

	// particle
	private bool getSoul;
	private SpriteRenderer altarEffect;

	private int killCount;

	public Sprite[] altarSprite;

	// Use this for initialization
	void Start () {
		skeleton = transform.parent.GetComponent<SkeletonAnimation>();
		// When 1_1, 2_2 or 3_3 ends, meaning every chase ghost counted at Start is gone, the clear
		// event is tracked with killCount and the level is cleared.
		skeleton.state.End += delegate(Spine.AnimationState state, int trackIndex) {
			var entry = state.GetCurrent(trackIndex);
			if (entry.ToString() == "1_1"|| entry.ToString() == "2_2" || entry.ToString() == "3_3") {
				FiveRocksUnity.FiveRocks.TrackEvent("Game_Clear","KillingGhostInfo",Application.loadedLevelName,""+killCount,0);
				UIGameScript.instance.Clear();
			}
		};
		
		chaseGhosts = FindObjectsOfType(typeof(GhostAiChaseScript));
		count = chaseGhosts.Length;
		// Both counts come from the same search here, so Start always plays "N_0", e.g. 3_0 for
		// three ghosts.
		skeleton.state.SetAnimation(0,string.Format("{0}_{1}",count,count- chaseGhosts.Length),false);

		// particle
		altarEffect = transform.FindChild("AltarEffect").GetComponent<SpriteRenderer>();
		altarEffect.sortingOrder = transform.parent.GetComponent<MeshRenderer>().sortingOrder + 1;
		string skinName = transform.parent.GetComponent<SkeletonAnimation>().skeleton.skin.name;

		// The first digit found in the skin name picks the glow sprite; a skin with none of 1 to 3
		// keeps the prefab's sprite.
		if (skinName.Contains("1"))
		{
			altarEffect.sprite = altarSprite[0];
		}
		else if (skinName.Contains("2"))
		{
			altarEffect.sprite = altarSprite[1];
		}
		else if (skinName.Contains("3"))
		{
			altarEffect.sprite = altarSprite[2];
		}

		particle = GetComponentInChildren<ParticleEmitter>();
		particle.maxEmission = SecurePrefs.GetInstance().data.soul;
		getSoul = false;

		killCount = 0;
	}
	
	// Update is called once per frame
	void LateUpdate () {

		if (SecurePrefs.GetInstance().data.soul > 0) {
			particle.renderer.enabled = true;
			particle.maxEmission = SecurePrefs.GetInstance().data.soul;
			// Ten or more souls buy a life: the total resets to 0 and a life prefab spawns at the
			// altar.
			if (SecurePrefs.GetInstance().data.soul >= 10){
				SecurePrefs.GetInstance().data.soul = 0;
				Instantiate (Resources.Load ("life", typeof(GameObject)), transform.position, Quaternion.identity);
			}
		} else{
			particle.maxEmission = 1;
			particle.renderer.enabled = false;
		}

		// particle
		if (getSoul)
		{
			// Fades in at one alpha unit per second, e.g. 0.5 + 0.02 = 0.52; past 1, getSoul
			// clears and later frames fade back to 0.
			float alpha = altarEffect.color.a + Time.deltaTime;
			if(alpha > 1)
				getSoul = false;
			altarEffect.color = new Color(1,1,1, alpha > 1 ? 1 : alpha);
		}
		else
		{
			float alpha = altarEffect.color.a - Time.deltaTime;
			altarEffect.color = new Color(1,1,1, alpha < 0 ? 0 : alpha);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.CompareTag("Enemy")) {

			if (other.gameObject.layer == LayerMask.NameToLayer ("Key")) {
				GameObject key = Instantiate (Resources.Load ("key", typeof(GameObject)), other.transform.position, Quaternion.identity) as GameObject;
				SoulScript keyScript = key.GetComponent<SoulScript> ();
				keyScript.SetDestination (transform.position);
				keyScript.isKey = true;
				key.transform.parent = transform;
			} else {
				GameObject soul = Instantiate (Resources.Load ("soul", typeof(GameObject)), other.transform.position, Quaternion.identity) as GameObject;
				SoulScript soulScript = soul.GetComponent<SoulScript> ();
				soulScript.SetDestination (transform.position+new Vector3(0,2.4f,0));
				soul.transform.parent = transform;
			}
			// Turning off the ghost's collider keeps it from entering again and spawning a second
			// soul.
			other.collider2D.enabled = false;
			
			GhostControllerScript ghostDie = other.transform.GetComponentInChildren<GhostControllerScript>();
			ghostDie.Die();
		}
	}
	
	public void KeyAction()
	{
		chaseGhosts = FindObjectsOfType(typeof(GhostAiChaseScript));
		// E.g. count 3 with one chase ghost left plays 3_2.
		skeleton.state.SetAnimation(0,string.Format("{0}_{1}",count,count- chaseGhosts.Length),false);
	}

	// particle
	public void GetSoul()
	{
		// killCount is reported with the clear event.
		killCount++;
		getSoul = true;
	}
}
