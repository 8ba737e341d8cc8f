/*
 * Shared base for the tests, giving each one an empty world, empty prefs and empty event and ad
 * logs, with the host reset again on dispose. Helpers place objects at world positions and attach
 * the components that cameras, ghosts, the player, buttons and the game UI need. Other helpers
 * find objects by name, advance time in 0.02 s frames, press and release at screen points, and
 * capture console output.
 */
using System;
using System.IO;
using System.Linq;
using FiveRocksUnity;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test builds its scene anew on the engine stand-in and steps frames through its loop.
public abstract class Scene : IDisposable
{
	protected Scene()
	{
		Host.Reset();
		PlayerPrefs.DeleteAll();
		FiveRocks.Events.Clear();
		GoogleMobileAd.Requests.Clear();
	}

	public void Dispose() { Host.Reset(); }

	protected static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null)
	{
		var go = new GameObject(name);
		go.transform.position = new Vector3(x, y);
		// Unity keeps the world position when a parent is assigned, so x and y stay world
		// coordinates.
		go.transform.parent = parent;
		return go;
	}

	protected static T Add<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component { return Obj(name, x, y, parent).AddComponent<T>(); }

	protected static GameObject Hidden(string name)
	{
		GameObject go = Obj(name);
		go.SetActive(false);
		return go;
	}

	protected static Camera MainCamera(float x = 0, float y = 0, Transform parent = null)
	{
		var camera = Add<Camera>("Main Camera", x, y, parent);
		camera.gameObject.tag = "MainCamera";
		return camera;
	}

	/// <summary>
	/// Gives the bitmask with only the named layer's bit set.
	/// </summary>
	protected static int Layer(string name) { return 1 << LayerMask.NameToLayer(name); }

	protected static T Ghost<T>(string name, float x, float y) where T : Component
	{
		GameObject ghost = Add<SkeletonAnimation>(name, x, y).gameObject;
		ghost.tag = "Enemy";
		ghost.AddComponent<CircleCollider2D>().radius = 0.3f;
		ghost.AddComponent<SpineBlend>();
		// The requested behaviour is added last, once the animation, collider and blend it sits
		// beside already exist.
		return ghost.AddComponent<T>();
	}

	protected static PlayerMoveScript Player(float x, float y)
	{
		var player = Add<CircleCollider2D>("Player", x, y);
		player.radius = 0.3f;
		player.gameObject.tag = "Player";
		player.gameObject.layer = LayerMask.NameToLayer("Player");
		return player.gameObject.AddComponent<PlayerMoveScript>();
	}

	protected static ButtonScript Button(float x = 0, float y = 0)
	{
		var button = Add<Animator>("Button", x, y);
		button.gameObject.AddComponent<BoxCollider2D>();
		return button.gameObject.AddComponent<ButtonScript>();
	}

	protected static UIGameScript GameUI()
	{
		MainCamera();
		Add<SecurePrefs>("SecurePrefs");
		var ui = Add<RectTransform>("UI").gameObject;
		ui.AddComponent<Animator>();
		var game = ui.AddComponent<UIGameScript>();
		game.objPause = Obj("Pause").transform;
		// The popup, titles and buttons start hidden, the state the menu tests expect before any
		// call.
		game.objPopup = Hidden("Popup").transform;
		game.titlePause = Hidden("TitlePause");
		game.titleDead = Hidden("TitleDead");
		game.titleClear = Hidden("TitleClear");
		game.btnNext = Hidden("Next");
		game.btnRetry = Hidden("Retry");
		game.btnClose = Hidden("Close");
		// The label sits under an "Intro" parent, which the tests check through transform.parent.
		game.stageNumber = Add<UnityEngine.UI.Text>("Number", 0, 0, Obj("Intro").transform);
		return game;
	}

	protected static GameObject[] Find(string name)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Select(t => ((Transform)t).gameObject).Where(go => go.name == name).ToArray();
	}

	protected static void Run(float seconds)
	{
		// Starting just above 0 keeps float drift from adding an extra frame: Run(1.5f) steps
		// about 75 frames of 0.02 s.
		for (float t = 0.0001f; t < seconds; t += 0.02f)
			Host.Step(0.02f);
	}

	protected static bool RunUntil(Func<bool> done, float seconds)
	{
		// Checks the condition before each frame, so it returns at once if the condition already
		// holds.
		for (float t = 0; t < seconds && !done(); t += 0.02f)
			Host.Step(0.02f);
		return done();
	}

	protected static void Click(float x, float y)
	{
		Host.Press(new Vector2(x, y));
		Host.Step();
		// Press and release are one frame apart, which the menus read as a quick tap.
		Host.Release(new Vector2(x, y));
		Host.Step();
	}

	protected static string Capture(Action action)
	{
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}
}
