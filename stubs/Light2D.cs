// Stand-in for the 2D light plug-in: lights that tell their listeners which objects come within
// their radius and which leave it. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LightEventListenerType { OnEnter, OnExit }

public class Light2D : MonoBehaviour
{
	public delegate void LightEvent(Light2D light, GameObject go);

	static readonly Dictionary<LightEventListenerType, List<LightEvent>> listeners = new Dictionary<LightEventListenerType, List<LightEvent>>
	{
		{ LightEventListenerType.OnEnter, new List<LightEvent>() },
		{ LightEventListenerType.OnExit, new List<LightEvent>() },
	};

	public float LightRadius = 1;
	public Color LightColor = Color.white;
	public bool LightEnabled = true;
	readonly HashSet<GameObject> lit = new HashSet<GameObject>();

	public static void RegisterEventListener(LightEventListenerType type, LightEvent handler) { listeners[type].Add(handler); }
	public static void UnregisterEventListener(LightEventListenerType type, LightEvent handler) { listeners[type].Remove(handler); }

	// An enabled collider whose nearest point is within the radius is lit, unless it hangs on this
	// light's own object or one of its parents.
	void Update()
	{
		var now = new HashSet<GameObject>();
		if (LightEnabled)
			foreach (Collider2D c in FindObjectsOfType(typeof(Collider2D)))
				if (c.enabled && !Holds(c.gameObject) && Vector2.Distance(c.Closest(transform.position), transform.position) <= LightRadius)
					now.Add(c.gameObject);
		foreach (GameObject go in now.Where(go => !lit.Contains(go)).ToList())
			Raise(LightEventListenerType.OnEnter, go);
		foreach (GameObject go in lit.Where(go => !now.Contains(go)).ToList())
			Raise(LightEventListenerType.OnExit, go);
	}

	void OnDisable()
	{
		foreach (GameObject go in lit.ToList())
			Raise(LightEventListenerType.OnExit, go);
	}

	bool Holds(GameObject go)
	{
		for (Transform t = transform; t != null; t = t.parent)
			if (t.gameObject == go)
				return true;
		return false;
	}

	void Raise(LightEventListenerType type, GameObject go)
	{
		if (type == LightEventListenerType.OnEnter)
			lit.Add(go);
		else
			lit.Remove(go);
		foreach (LightEvent handler in listeners[type].ToList())
			handler(this, go);
	}
}
