// Stand-in for Unity's engine (UnityEngine): renderers, animators, audio, cameras and particles.
// They keep state only: nothing is drawn or played.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public int sortingOrder;
		public bool enabled = true;
		internal bool visible;

		internal override void Cloned() { visible = false; }
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public Sprite sprite;
	}

	public class MeshRenderer : Renderer { }

	public class Sprite : Object { }

	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

	public class Animator : Behaviour
	{
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public AnimatorUpdateMode updateMode;

		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		internal override void Cloned() { bools = new Dictionary<string, bool>(bools); }
	}

	public class AudioSource : Behaviour
	{
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
	}

	public class ParticleEmitter : Component
	{
		public float maxEmission;
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		// An enabled Camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Host.objects)
					if (go.activeInHierarchy && go.CompareTag("MainCamera") && go.GetComponent<Camera>() != null && go.GetComponent<Camera>().enabled)
						return go.GetComponent<Camera>();
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * orthographicSize * aspect, c.y + (p.y / Screen.height * 2 - 1) * orthographicSize, c.z + p.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y)), Vector3.forward); }

		internal bool Sees(Vector3 p)
		{
			Vector3 c = transform.position;
			return Mathf.Abs(p.x - c.x) <= orthographicSize * aspect && Mathf.Abs(p.y - c.y) <= orthographicSize;
		}
	}
}

namespace UnityEngine.UI
{
	public class Slider : Behaviour
	{
		float current;
		public float maxValue = 1;
		public float value { get { return current; } set { current = Mathf.Clamp(value, 0, maxValue); } }
	}

	public class Toggle : Behaviour { public bool isOn; }
	public class Button : Behaviour { public bool interactable = true; }
	public class Image : Behaviour { public Color color = Color.white; }
	public class Text : Behaviour { public string text = ""; }
}
