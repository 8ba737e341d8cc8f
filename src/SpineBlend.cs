using Spine;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tints a Spine skeleton by the torch lights touching its collider, starting from a fixed dark
/// grey and easing toward the summed light colour.
/// </summary>
[ExecuteInEditMode]
public class SpineBlend : MonoBehaviour
{
	// this is to say if the character should be shaded or not
	public bool blendColor = true;	
	// safety net in case the user has missed something 
	private bool error = false;
	// this is to do the average light color
	private Color shadedColor, targetColor, avgColor;
	// the lights that hit the character
	private List<Light2D> arrLight = null;
	private Skeleton skeleton;

	private int torchLightCount = 0;

	private bool isVisible = false;
	
	void Start ()
	{
		arrLight = new List<Light2D> ();
		// get the skeleton animtion attached
		SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation> ();
		// if skeleton animation doesnt exist already, give error
		if (skeletonAnimation == null)
		{
			Debug.LogError ("Object must have a Skeleton Animation attached", this);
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
			// initial darkness
			shadedColor = avgColor = new Color (0.39215687f, 0.39215687f, 0.39215687f);
			Light2D.RegisterEventListener (LightEventListenerType.OnEnter, OnEnterEvent);
			Light2D.RegisterEventListener (LightEventListenerType.OnExit, OnExitEvent);
		}
		else
		{
			// if not blending, light will be full
			shadedColor = avgColor = Color.white;
		}

		if (skeletonAnimation)
		{
			skeleton = skeletonAnimation.skeleton;
			skeleton.r = shadedColor.r;
			skeleton.g = shadedColor.g;
			skeleton.b = shadedColor.b;   
		}

		// no skeleton, nothing to do
		if (skeleton == null)
		{
			error = true;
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

	void Update ()
	{
		// in case something is wrong, dont do anything
		if (error || !isVisible) return;

		// Lower objects draw in front: y = 1.5 gives order -150, y = -2 gives 200; the int cast
		// drops fractions below 0.01 units.
		renderer.sortingOrder = (int)(-transform.position.y * 100);
		
		//colour
		if (blendColor && skeleton != null)
		{
			Color color = GetAvgColor ();
			skeleton.r = color.r;
			skeleton.g = color.g;
			skeleton.b = color.b;
		}
	}

	void OnEnterEvent (Light2D light, GameObject go)
	{
		// Only lights tagged TorchLight count, so other lights never brighten a Spine character.
		if (go.GetInstanceID () == gameObject.GetInstanceID ()
		    && light.CompareTag ("TorchLight"))
		{
			arrLight.Add (light);
		}
	}

	void OnExitEvent (Light2D light, GameObject go)
	{
		if (go.GetInstanceID () == gameObject.GetInstanceID ()
		    && light.CompareTag ("TorchLight"))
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
					// Distance as a fraction of the radius: 0 at the light centre, 1 or more at
					// the edge, where the light adds black.
					float dist = Vector3.Distance (light.gameObject.transform.position, collider2D.transform.position) / light.LightRadius;
					var c = new Color (light.LightColor.r, light.LightColor.g, light.LightColor.b);
					// inverse and lerp
					targetColor += Color.Lerp (c, Color.black, (Mathf.Clamp (dist, 0, 1)));
				}
			}

			// Eases about a tenth of the way per 1/100 s frame rather than snapping, so entering
			// or leaving light fades in.
			avgColor = Color.Lerp (avgColor, targetColor, Time.deltaTime * 10);
		}
		else
		{
			avgColor = Color.Lerp (avgColor, shadedColor, Time.deltaTime * 10);
		}

		// reset each individual one
		targetColor = shadedColor;

		// hard clamp the colour after that
		avgColor.r = avgColor.r > 1 ? 1 : avgColor.r;
		avgColor.g = avgColor.g > 1 ? 1 : avgColor.g;
		avgColor.b = avgColor.b > 1 ? 1 : avgColor.b;
		avgColor.a = avgColor.a > 1 ? 1 : avgColor.a;

		return avgColor;
	}

	public List<Light2D> getLightList ()
	{
		return arrLight;
	}

	public bool onTorchLight ()
	{
		// True as soon as any torch light is listed, even one whose LightEnabled is false.
		return arrLight.Count > 0;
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
