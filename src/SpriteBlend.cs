using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Same light blending as SpineBlend but for a plain sprite, and it accepts lights of any tag.
/// </summary>
[ExecuteInEditMode]
public class SpriteBlend : MonoBehaviour
{
	// my sprite rendereer
	private SpriteRenderer sRender;
	// to turn on or off blending the colour (is useful to turn it off for backgrounds)
	public bool blendColor = true;	
	// safety net in case the user has missed something 
	private bool error = false;
	// this is to do the average light color
	private Color shadedColor, targetColor, avgColor;
	// the lights that hit the sprite
	private List<Light2D> arrLight = null;

	private bool isVisible = false;
	
	void Start ()
	{
		arrLight = new List<Light2D> ();
		// get the sprite renderer attached
		sRender = GetComponent<SpriteRenderer> ();
		// if sprite renderer doesnt exist already, give error
		if (sRender == null)
		{
			Debug.LogError ("Object must have a sprite renderer attached", this);
			error = true;
			return;
		}

		//if we are blending with colours, the collider object must be set
		if (blendColor && collider2D == null)
		{
			Debug.LogError ("Collider Object must be assigned", this);
			error = true;
			return;
		}

		if (blendColor)
		{
			Light2D.RegisterEventListener (LightEventListenerType.OnEnter, OnEnterEvent);
			Light2D.RegisterEventListener (LightEventListenerType.OnExit, OnExitEvent);
			// initial darkness
			sRender.color = shadedColor = avgColor = new Color (0.39215687f, 0.39215687f, 0.39215687f);
		}
		else
		{
			// if not blending, light will be full
			sRender.color = shadedColor = avgColor = Color.white;
		}
	}

	void OnDestroy ()
	{
		if (blendColor)
		{
			Light2D.UnregisterEventListener (LightEventListenerType.OnEnter, OnEnterEvent);
			Light2D.UnregisterEventListener (LightEventListenerType.OnExit, OnExitEvent);
		}
	}

	/// <summary>
	/// Runs in LateUpdate so the colour is set after TorchScript has added or removed its own light
	/// that frame.
	/// </summary>
	void LateUpdate ()
	{
		// in case something is wrong, dont do anything
		if (error || !isVisible) return;

		renderer.sortingOrder = (int)(-transform.position.y * 100);
		sRender.color = GetAvgColor ();
	}

	void OnEnterEvent (Light2D light, GameObject go)
	{
		if (go.GetInstanceID () == gameObject.GetInstanceID ())
		{
			arrLight.Add (light);
		}
	}

	void OnExitEvent (Light2D light, GameObject go)
	{
		if (go.GetInstanceID () == gameObject.GetInstanceID ())
		{
			arrLight.Remove (light);
		}
	}

	private Color GetAvgColor ()
	{
		if (arrLight.Count > 0)
		{
			// add all light together
			for (int i = 0; i < arrLight.Count; i++)
			{
				Light2D light = arrLight [i];
				if (light.LightEnabled)
				{
					float dist = Vector3.Distance (light.gameObject.transform.position, collider2D.transform.position) / light.LightRadius;
					var c = new Color (light.LightColor.r, light.LightColor.g, light.LightColor.b);
					// inverse and lerp
					targetColor += Color.Lerp (c, Color.black, (Mathf.Clamp (dist, 0, 1)));
				}
			}

			// Unlike SpineBlend, channels are not capped at 1, so several lights can give values
			// above 1.
			avgColor = Color.Lerp (avgColor, targetColor, Time.deltaTime * 10);
		}
		else
		{
			avgColor = Color.Lerp (avgColor, shadedColor, Time.deltaTime * 10);
		}
		// Restarting from shadedColor means a colour set through setBlendColor becomes the base
		// for the next frame.
		targetColor = shadedColor;
		return avgColor;
	}

	public void setBlendColor (Color color)
	{
		// Changes only the base that later frames ease toward; the current colour is not touched.
		shadedColor = color;
	}

	public Color getBlendColor () {
		return shadedColor;
	}

	public List<Light2D> getLightList ()
	{
		return arrLight;
	}

	void OnBecameVisible ()
	{
		isVisible = true;
	}
	
	void OnBecameInvisible ()
	{
		isVisible = false;
	}
	
}
