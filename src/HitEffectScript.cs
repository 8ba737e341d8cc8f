/*
 * Fades a Spine hit effect out after it is enabled, and lets callers set its skin from a life
 * value, its looping animation and its position.
 */
using UnityEngine;
using Spine;

public class HitEffectScript : MonoBehaviour {
    private SkeletonAnimation skeleton;

    private void Awake()
    {
        skeleton = GetComponent<SkeletonAnimation>();
    }

	void Start () {
	}

    void Update()
    {
        if (skeleton.skeleton.A > 0)
        {
            // Alpha falls by 2 per second, so a full 1 reaches 0 in half a second and is clamped
            // there.
            float alpha = skeleton.skeleton.a - Time.deltaTime * 2f;
            skeleton.skeleton.a = alpha >= 0 ? alpha : 0;
        }
    }

    void OnEnable()
    {
        // Skips the reset when the Spine skeleton has not been built yet.
        if(skeleton.skeleton != null)
            skeleton.skeleton.a = 1;
    }

    void OnDisable()
    {
        skeleton.skeleton.a = 0;
    }

    public void SetLife(int life)
    {
        // A life of 3 selects skin "hp3"; the setup-pose resets make the new skin's attachments
        // show.
        skeleton.skeleton.SetSkin("hp" + life);
        skeleton.skeleton.SetBonesToSetupPose();
        skeleton.skeleton.SetSlotsToSetupPose();
        skeleton.skeleton.SetToSetupPose();
    }

    public void SetDirection(int direction)
    {
        skeleton.state.SetAnimation(0, "stop" + direction, true);
    }

    public void SetPosition(Vector3 position)
    {
        transform.position = position;
    }
}
