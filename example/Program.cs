// The engine's part for one play-through: builds the loading scene and stage 1 in code, steps
// frames and prints what the scripts do.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	static T Add<T>(string name, Vector3 position, Transform parent = null) where T : Component
	{
		var go = new GameObject(name);
		go.transform.position = position;
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	static GameObject Hidden(string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static void Step(Func<bool> until)
	{
		for (int frame = 0; !until(); frame++)
		{
			if (frame > 3000)
				throw new TimeoutException("the scene did not get there");
			Host.Step(0.02f);
		}
	}

	static int Main()
	{
		PlayerPrefs.DeleteAll();
		Application.LoadLevel("loading");
		Host.Step();

		Add<Camera>("Main Camera", new Vector3(0, 0, -10)).gameObject.tag = "MainCamera";
		Add<SecurePrefs>("SecurePrefs", Vector3.zero);
		var canvas = new GameObject("Canvas");
		canvas.AddComponent<RectTransform>();
		var loading = canvas.AddComponent<UILoadingScript>();
		loading.levelSlider = Add<Slider>("Slider", Vector3.zero, canvas.transform);
		loading.levelSlider.maxValue = 15;
		loading.handler = Add<Image>("Handler", Vector3.zero, canvas.transform);
		loading.handler.color = new Color(1, 1, 1, 0);
		Step(() => Application.loadedLevelName != "loading");

		Add<SecurePrefs>("SecurePrefs", Vector3.zero);
		Add<PolyNav2D>("PolyNav2D", Vector3.zero);
		var ui = new GameObject("UI");
		ui.AddComponent<RectTransform>();
		ui.AddComponent<Animator>();
		var game = ui.AddComponent<UIGameScript>();
		game.objPause = new GameObject("Pause").transform;
		game.objPopup = Hidden("Popup").transform;
		game.titlePause = Hidden("TitlePause");
		game.titleDead = Hidden("TitleDead");
		game.titleClear = Hidden("TitleClear");
		game.btnNext = Hidden("Next");
		game.btnRetry = Hidden("Retry");
		game.btnClose = Hidden("Close");
		game.stageNumber = Add<Text>("StageNumber", Vector3.zero, new GameObject("Intro").transform);

		var player = Add<PlayerMoveScript>("Player", new Vector3(2.5f, 0));
		player.gameObject.tag = "Player";
		player.gameObject.layer = LayerMask.NameToLayer("Player");
		player.gameObject.AddComponent<CircleCollider2D>().radius = 0.3f;
		player.gameObject.AddComponent<Light2D>().LightRadius = 2;
		var camera = Add<Camera>("Main Camera", new Vector3(2.5f, 0, -10), player.transform);
		camera.gameObject.tag = "MainCamera";
		camera.gameObject.AddComponent<CameraScript>();

		var altarBody = Add<SkeletonAnimation>("Altar", Vector3.zero);
		var altar = Add<CircleCollider2D>("AltarScript", Vector3.zero, altarBody.transform);
		altar.isTrigger = true;
		Add<SpriteRenderer>("AltarEffect", Vector3.zero, altar.transform);
		Add<ParticleEmitter>("Particle", Vector3.zero, altar.transform).gameObject.AddComponent<MeshRenderer>();
		altar.gameObject.AddComponent<AltarScript>();

		var ghost = Add<SkeletonAnimation>("ghost_key", new Vector3(-2.5f, 0));
		ghost.gameObject.tag = "Enemy";
		ghost.gameObject.layer = LayerMask.NameToLayer("Key");
		ghost.gameObject.AddComponent<CircleCollider2D>().radius = 0.3f;
		ghost.gameObject.AddComponent<SpineBlend>();
		ghost.gameObject.AddComponent<GhostAiChaseScript>().checkLayer = 1 << LayerMask.NameToLayer("Player");
		ghost.GetComponent<GhostControllerScript>().initDirection = 360;

		altarBody.state.End += (state, track) => Console.WriteLine("altar " + state.GetCurrent(track));
		Step(() => game.titleClear.activeSelf);
		Console.WriteLine("cleared; saved level " + PlayerPrefs.GetInt("level", 0));
		return 0;
	}
}
