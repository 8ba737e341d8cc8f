/*
 * Eases a child Light2D's radius up after an enter event names this object, and back down after
 * the exit event. Above radius 1 the torch counts as on: its own light joins the SpriteBlend list,
 * the animator's isOn is set and its audio plays.
 */
using System.Collections.Generic;
using UnityEngine;

public class TorchScript : MonoBehaviour {
	public float turnOffDelay = 1;

	private SpriteBlend blend;
	private Animator animator;
	private Light2D light2d;
	private float orgRadius;
	private bool isTurnOn;
	private float turnOffTimer, timer;
	// Use this for initialization
	void Start () {
		blend = GetComponent<SpriteBlend>();
		animator = GetComponent<Animator>();
		light2d = GetComponentInChildren<Light2D>();
		orgRadius = light2d.LightRadius;
		light2d.LightRadius = 0.01f;
		isTurnOn = false;
		turnOffTimer = turnOffDelay;
		timer = 0f;
		Light2D.RegisterEventListener (LightEventListenerType.OnEnter, OnEnterEvent);
		Light2D.RegisterEventListener (LightEventListenerType.OnExit, OnExitEvent);
	}
	
	void OnDestroy () {
		Light2D.UnregisterEventListener(LightEventListenerType.OnEnter, OnEnterEvent);
		Light2D.UnregisterEventListener(LightEventListenerType.OnExit, OnExitEvent);
	}

	// Update is called once per frame
	void LateUpdate() {
		if(isTurnOn) {
			if(timer < 1) {
				timer += Time.deltaTime;
			}
			// timer is 0..1 progress; SmoothStep clamps it, so overshoot is harmless; at timer 0.5
			// with orgRadius 4 the radius is about 2.0.
			var value = Mathf.SmoothStep(0.01f, orgRadius, timer);
			light2d.LightRadius = value;
		}
		else {
			turnOffTimer += Time.deltaTime;
			// Exit resets turnOffTimer to 0, so a fully grown light waits turnOffDelay seconds
			// before shrinking, while one still growing shrinks at once.
			if (light2d.LightRadius < orgRadius || turnOffTimer > turnOffDelay)
			{
				if(timer > 0)
					timer -= Time.deltaTime;
				var value = Mathf.SmoothStep(0.01f, orgRadius, timer);
				light2d.LightRadius = value;
			}
		}

		
		bool bIsOn = light2d.LightRadius > 1;
		// getLightList returns SpriteBlend's own list, so this changes what its color blending
		// sums; the Contains check keeps one entry.
		bool bFind = blend.getLightList().Contains(light2d);
		if(bIsOn && !bFind) {
			blend.getLightList().Add(light2d);
		}
		else if(!bIsOn && bFind){
			blend.getLightList().Remove(light2d);
		}
		animator.SetBool("isOn", bIsOn);
		if(bIsOn) {
			if (audio && !audio.isPlaying) {
				audio.Play();
			}
		}
		else {
			if (audio && audio.isPlaying) {
				audio.Stop();
			}
		}
	}

	void OnEnterEvent(Light2D light, GameObject go) {
		if (go.GetInstanceID() == this.gameObject.GetInstanceID()) {
			isTurnOn = true;
		}
	}

	void OnExitEvent(Light2D light, GameObject go) {
		if (go.GetInstanceID() == this.gameObject.GetInstanceID()) {
			isTurnOn = false;
			turnOffTimer = 0;
		}
	}
}
