/*
 * Tests the menu and progression flow: saved progress, the loading screen, the title's debug
 * buttons, world-map taps, the in-game pause, death and clear menu, options, the endings
 * collection, the ending animation and the game-over screen. Each test builds only the objects a
 * component reads, steps frames through the Scene helpers, then checks the loaded scene, the
 * stored prefs and the recorded event and ad-request logs. The base constructor empties prefs and
 * both logs before every test, so exact lists and counts hold.
 */
using System.Linq;
using FiveRocksUnity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Scene
{
	/// <summary>
	/// Returns -1 for a key never written, so an unset key is told apart from a stored zero.
	/// </summary>
	static int Saved(string key) { return PlayerPrefs.GetInt(key, -1); }

	[Fact]
	public void SavedProgressLoadsSavesAndResetsKeepingEndingsAndSettings()
	{
		PlayerPrefs.SetInt("level", 7);
		PlayerPrefs.SetInt("life", 2);
		PlayerPrefs.SetInt("ending2", 1);
		PlayerPrefs.SetInt("DeathCount", 3);
		var prefs = Add<SecurePrefs>("SecurePrefs");
		// The first step lets SecurePrefs load prefs into its data. Unset keys take defaults: soul
		// 0, fxVolume 1, vibrate and static pad on, ending1 false.
		Host.Step();
		PlayerData d = prefs.data;
		Assert.Equal((7, 2, 0, 1f, true, true, true, false), (d.level, d.life, d.soul, d.fxVolume, d.isVibrate, d.isStaticPad, d.ending2, d.ending1));

		d.soul = 5;
		d.isVibrate = false;
		// Save writes the edited fields back, with false stored as 0, and leaves the untouched
		// level at 7.
		prefs.Save();
		Assert.Equal((5, 0, 7), (Saved("soul"), Saved("isVibrate"), Saved("level")));

		// Reset puts progress back to level 1, life 4, soul 0 and death count 0, but keeps the
		// seen ending2 and the vibrate setting saved just before.
		prefs.Reset();
		Assert.Equal((1, 4, 0, 0, 1, 0), (Saved("level"), Saved("life"), Saved("soul"), Saved("DeathCount"), Saved("ending2"), Saved("isVibrate")));
	}

	/// <summary>
	/// A minimal loading screen: a slider whose maximum is 15 levels and a handler image that
	/// starts fully transparent.
	/// </summary>
	UILoadingScript LoadingScene()
	{
		MainCamera();
		Add<SecurePrefs>("SecurePrefs");
		var loading = Add<RectTransform>("Canvas").gameObject.AddComponent<UILoadingScript>();
		loading.levelSlider = Add<Slider>("Slider");
		loading.levelSlider.maxValue = 15;
		loading.handler = Add<Image>("Handler");
		loading.handler.color = new Color(1, 1, 1, 0);
		return loading;
	}

	[Fact]
	public void LoadingScreenClimbsToTheSavedLevelAndLoadsIt()
	{
		PlayerPrefs.SetInt("level", 3);
		UILoadingScript loading = LoadingScene();
		// After 1.5 s the slider is only partway to the saved level 3 and the handler is still
		// invisible.
		Run(1.5f);
		Assert.InRange(loading.levelSlider.value, 0.5f, 2.5f);
		Assert.Equal(0, loading.handler.color.a);
		// Within 4 more seconds the scene named after the level loads, with the slider exactly at
		// 3 and the handler opaque.
		Assert.True(RunUntil(() => Application.loadedLevelName == "3", 4));
		Assert.Equal(3f, loading.levelSlider.value);
		Assert.True(loading.handler.color.a >= 1);
	}

	[Fact]
	public void LoadingPastLevel15ShowsTheEndingOfTheLivesLeft()
	{
		// Level 16 is past the 15-level maximum, so loading shows an ending, chosen here by the 2
		// lives left.
		PlayerPrefs.SetInt("level", 16);
		PlayerPrefs.SetInt("life", 2);
		PlayerPrefs.SetInt("soul", 5);
		LoadingScene();
		Assert.True(RunUntil(() => Application.loadedLevelName == "ending2", 10));
		// Showing an ending counts it, resets level, life and soul, and marks only ending2 as
		// seen.
		Assert.Equal((1, 1, 4, 0, 1, 0), (Saved("EndingCount"), Saved("level"), Saved("life"), Saved("soul"), Saved("ending2"), Saved("ending4")));
		// The whole event list must match, in this order.
		Assert.Equal(new[] { "Game_Ending,EndingSceneInfo,ending2", "Cohort,1,1", "Cohort,2,0" }, FiveRocks.Events);
	}

	[Fact]
	public void TitleDebugButtonsLoadTheirScenes()
	{
		string[] scenes = { "test2", "test", "test3", "test4" };
		for (int i = 0; i < 4; i++)
		{
			Add<TitleMenuScript>("Title");
			// Integer division gives 800 / 6 = 133, so the four buttons are clicked at x 133, 266,
			// 399 and 532. Each loop adds a fresh title menu.
			Click(800 / 6 * (i + 1), 500);
			Assert.Equal(scenes[i], Application.loadedLevelName);
		}
	}

	[Fact]
	public void WorldMapTapLoadsTheNodeWhileHoldsAndDragsDoNot()
	{
		Camera camera = MainCamera();
		camera.gameObject.AddComponent<StageController>();
		Add<BoxCollider2D>("7", 2, 1).gameObject.tag = "StageNode";
		Host.Step();
		// Held for 0.3 s before release, the press is not a tap, so node 7 does not load.
		Host.Press(new Vector2(520, 360));
		Run(0.3f);
		Host.Release(new Vector2(520, 360));
		Host.Step();
		Assert.NotEqual("7", Application.loadedLevelName);

		// A 100-pixel drag to the right moves the camera left. After release it keeps sliding
		// left, below x 0.
		Host.Press(new Vector2(100, 300));
		Host.Step();
		Host.Drag(new Vector2(200, 300));
		Host.Step();
		Host.Release(new Vector2(200, 300));
		Host.Step();
		float x = camera.transform.position.x;
		Run(0.1f);
		Assert.True(camera.transform.position.x < x && x < 0);
		// After 10 s the slide has stopped: one more step moves the camera by less than 0.001.
		Run(10);
		x = camera.transform.position.x;
		Host.Step();
		Assert.Equal(x, camera.transform.position.x, 3);

		// Recentering puts the node back under screen point (520, 360), so a quick click there
		// loads the scene named by the node.
		camera.transform.position = Vector3.zero;
		Click(520, 360);
		Assert.Equal("7", Application.loadedLevelName);
	}

	[Fact]
	public void InGameMenuPausesResumesDiesAndClears()
	{
		// Scene "4" is loaded first, and the stage label shows that scene's name.
		Application.LoadLevel("4");
		Host.Step();
		UIGameScript ui = GameUI();
		Animator animator = ui.GetComponent<Animator>();
		Host.Step();
		Assert.Equal("4", ui.stageNumber.text);
		Assert.Contains("CreateAdBanner LowerCenter", GoogleMobileAd.Requests);

		// Escape pauses: time scale 0, popup and pause title shown, pause button and intro hidden,
		// and a show request sent for the banner.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.Equal(0, Time.timeScale);
		Assert.True(ui.objPopup.gameObject.activeSelf && ui.titlePause.activeSelf && animator.GetBool("isPause"));
		Assert.False(ui.objPause.gameObject.activeSelf || ui.stageNumber.transform.parent.gameObject.activeSelf);
		Assert.StartsWith("Show", GoogleMobileAd.Requests.Last());
		// ClosePopup only clears the animator's isPause flag; the resume comes from Resume.
		ui.ClosePopup();
		Assert.False(animator.GetBool("isPause"));

		ui.Resume();
		Assert.Equal(1, Time.timeScale);
		Assert.True(ui.objPause.gameObject.activeSelf && ui.stageNumber.transform.parent.gameObject.activeSelf);
		Assert.False(ui.objPopup.gameObject.activeSelf);
		Assert.StartsWith("Hide", GoogleMobileAd.Requests.Last());
		// After SetIntro(0), a resume leaves the intro hidden.
		ui.SetIntro(0);
		ui.Resume();
		Assert.False(ui.stageNumber.transform.parent.gameObject.activeSelf);

		ui.Die();
		Assert.True(ui.titleDead.activeSelf && ui.btnRetry.activeSelf);
		Assert.False(ui.titlePause.activeSelf || ui.btnNext.activeSelf || ui.btnClose.activeSelf);

		// With no level stored beforehand, Clear saves level 2 and swaps the dead title and retry
		// for the clear title and next.
		ui.Clear();
		Assert.Equal(2, Saved("level"));
		Assert.True(ui.titleClear.activeSelf && ui.btnNext.activeSelf);
		Assert.False(ui.titleDead.activeSelf || ui.btnRetry.activeSelf);
		ui.MenuCall(3);
		Host.Step();
		Assert.Equal("title", Application.loadedLevelName);
	}

	[Fact]
	public void InGameMenuLoadsLoadingOnNextRetryAndTheLastClear()
	{
		// Clearing with level 14 saved stores 15 and opens the loading scene, not a stage.
		PlayerPrefs.SetInt("level", 14);
		UIGameScript last = GameUI();
		Host.Step();
		last.Clear();
		Host.Step();
		Assert.Equal(("loading", 15), (Application.loadedLevelName, Saved("level")));
		// Menu indexes 1 and 2 both open the loading scene. One of them logs a retry event
		// carrying the scene name "6".
		for (int index = 1; index <= 2; index++)
		{
			Application.LoadLevel("6");
			Host.Step();
			UIGameScript ui = GameUI();
			Host.Step();
			ui.MenuCall(index);
			Host.Step();
			Assert.Equal("loading", Application.loadedLevelName);
		}
		Assert.Contains("Game_UI,RetryCount,6", FiveRocks.Events);
	}

	[Fact]
	public void EveryThirdDeathShowsAnInterstitial()
	{
		UIGameScript ui = GameUI();
		Host.Step();
		// Select is lazy, so each Die runs only as ToArray reaches it. The count after deaths 1 to
		// 6 shows an interstitial on the 3rd and the 6th.
		var shown = Enumerable.Range(0, 6).Select(_ => { ui.Die(); return GoogleMobileAd.Requests.Count(r => r == "ShowInterstitialAd"); });
		Assert.Equal(new[] { 0, 0, 1, 1, 1, 2 }, shown.ToArray());
	}

	[Fact]
	public void OptionsShowSavedValuesPreviewVolumeAndSaveOnClose()
	{
		PlayerPrefs.SetFloat("fxVolume", 0.5f);
		PlayerPrefs.SetInt("isVibrate", 0);
		MainCamera();
		Add<SecurePrefs>("SecurePrefs");
		var animator = Add<RectTransform>("Options").gameObject.AddComponent<Animator>();
		var options = animator.gameObject.AddComponent<UIOptionScript>();
		options.fxSlider = Add<Slider>("Fx");
		options.bgSlider = Add<Slider>("Bg");
		options.vibToggle = Add<Toggle>("Vibrate");
		options.padToggle = Add<Toggle>("Pad");
		Host.Step();
		Assert.Equal((0.5f, false, true), (options.fxSlider.value, options.vibToggle.isOn, options.padToggle.isOn));

		options.fxSlider.value = 0.2f;
		// SaveSetting previews the new volume on AudioListener at once but leaves the stored
		// fxVolume at 0.5.
		options.SaveSetting();
		Assert.Equal(0.2f, AudioListener.volume);
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("fxVolume", 1));
		animator.SetBool("isIntro", true);
		options.ClosePopup();
		Assert.False(animator.GetBool("isIntro"));

		options.padToggle.isOn = false;
		// InactiveCanvas writes all settings, hides the panel and logs exactly one event, for the
		// pad turned off.
		options.InactiveCanvas();
		Assert.Equal("Game_UI,ChangeOption,StaticDpad,N", FiveRocks.Events.Single());
		Assert.Equal((0.2f, 0, 0), (PlayerPrefs.GetFloat("fxVolume", 1), Saved("isVibrate"), Saved("isStaticPad")));
		Assert.False(options.gameObject.activeSelf);
	}

	[Fact]
	public void CollectionUnlocksSeenEndingsAndPlaysThem()
	{
		PlayerPrefs.SetInt("ending3", 1);
		MainCamera();
		Add<SecurePrefs>("SecurePrefs");
		var collection = Add<RectTransform>("Collection").gameObject.AddComponent<Animator>().gameObject.AddComponent<UICollectionScript>();
		Button[] buttons = Enumerable.Range(1, 4).Select(i => Add<Image>("Ending" + i).gameObject.AddComponent<Button>()).ToArray();
		(collection.ending1, collection.ending2, collection.ending3, collection.ending4) = (buttons[0], buttons[1], buttons[2], buttons[3]);
		Host.Step();
		// Only the seen ending3 stays clickable. Unseen buttons are disabled and dimmed to alpha
		// 0.4.
		Assert.Equal(new[] { false, false, true, false }, buttons.Select(b => b.interactable));
		Assert.Equal(new[] { 0.4f, 0.4f, 1, 0.4f }, buttons.Select(b => b.GetComponent<Image>().color.a));

		collection.GetComponent<Animator>().SetBool("isIntro", true);
		collection.ClosePopup();
		Assert.False(collection.GetComponent<Animator>().GetBool("isIntro"));
		collection.InactiveCanvas();
		Assert.False(collection.gameObject.activeSelf);
		collection.ViewEnding(3);
		Host.Step();
		Assert.Equal("ending3", Application.loadedLevelName);
		Assert.Contains("Game_UI,ViewEnding,ending3", FiveRocks.Events);
	}

	[Fact]
	public void EndingAnimationEventStopsTheAnimatorAndGoesToTitle()
	{
		var animator = Add<Animator>("Ending");
		var ending = animator.gameObject.AddComponent<EndingScript>();
		Host.Step();
		// Called the way an animation event would call it: it stops the animator and loads the
		// title.
		ending.GoToTitle();
		Host.Step();
		Assert.False(animator.enabled);
		Assert.Equal("title", Application.loadedLevelName);
	}

	[Fact]
	public void GameOverButtonRetriesTheLevelOrGoesToTheWorldMap()
	{
		Application.LoadLevel("WorldMap");
		Host.Step();
		Application.LoadLevel("5");
		Host.Step();
		var ui = Add<UIScript>("UI");
		// A click at (720, 540) adds a game-over screen to the UI. Its button at (400, 400)
		// reloads level 5, which destroys the UI object, so Unity's null check returns true.
		Click(720, 540);
		Assert.NotNull(ui.GetComponent<GameOverScript>());
		Click(400, 400);
		Assert.True(ui == null);
		Assert.Equal("5", Application.loadedLevelName);

		Add<GameOverScript>("GameOver");
		// The button at (400, 200) goes to the world map instead.
		Click(400, 200);
		Assert.Equal("WorldMap", Application.loadedLevelName);
	}
}
