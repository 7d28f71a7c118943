/*
 * Covers the splash, the loading screen, the main menu, mode and level selection, and the intro,
 * logo, video and star animations. Checks cover loaded scene names, Host.Events, log lines and
 * object state. Menu registers a builder for "MainMenu" so every reload rebuilds the menu, while
 * Screen wires a screen inactive, activates it and steps once. Intro uses dynamic so one builder
 * serves both intro scripts, whose fields share names. The on and off sprites are compared by
 * identity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Shared by all tests; Assert.Same tells which one a button shows.
	/// </summary>
	static readonly Sprite on = new Sprite(), off = new Sprite();
	MainMenuScript menu;

	static string Scene => Application.loadedLevelName;

	static bool Event(string name) => Host.Events.Any(e => e.Key == name);

	static bool Logged(string text) => Host.Log.Any(l => l.Contains(text));

	/// <summary>
	/// Null-safe: yields null when no object carries the Music tag.
	/// </summary>
	static AudioSource Music => GameObject.FindGameObjectWithTag("Music")?.GetComponent<AudioSource>();

	/// <summary>
	/// The builder runs on every load of "MainMenu", so menu always points at the current instance.
	/// </summary>
	void Menu()
	{
		Host.RegisterScene("MainMenu", () =>
		{
			menu = Obj("Menu").AddComponent<MainMenuScript>();
			menu.sfxBtn = Add<Image>("Sfx");
			menu.mfxBtn = Add<Image>("Mfx");
			menu.sfxEnabled = menu.mfxEnabled = on;
			menu.sfxDisabled = menu.mfxDisabled = off;
			menu.rateDialog = Obj("Rate", null, false);
			menu.exitDialog = Obj("Exit", null, false);
			menu.buttonSound = Add<AudioSource>("Click");
		});
		Host.LoadScene("MainMenu");
		Host.Step();
	}

	/// <summary>
	/// The AdsManager prefab is created first so the screen can find it. The screen object stays
	/// inactive until wire has set its fields.
	/// </summary>
	static T Screen<T>(Action<T> wire) where T : MonoBehaviour
	{
		((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/AdsManager"))).name = "AdsManager";
		GameObject go = Obj(typeof(T).Name, null, false);
		T script = go.AddComponent<T>();
		wire(script);
		go.SetActive(true);
		Host.Step();
		return script;
	}

	static ModeSelectionScript Mode() => Screen<ModeSelectionScript>(m =>
	{
		m.buttonSound = Add<AudioSource>("Click");
		m.modeLockedDialog = Obj("Locked", null, false);
	});

	/// <summary>
	/// Each level has Number, Tile/Stars with three inactive stars, and a "disabled" child.
	/// </summary>
	static LevelSelectionScript Levels() => Screen<LevelSelectionScript>(s =>
	{
		s.levels = Obj("Levels").transform;
		for (int i = 0; i < 4; i++)
		{
			Transform level = Obj("Level", s.levels).transform;
			Obj("Number", level);
			Transform stars = Obj("Stars", Obj("Tile", level).transform).transform;
			for (int j = 0; j < 3; j++)
				Obj("Star", stars, false);
			Obj("disabled", level);
		}
		s.rateDialog = Obj("Rate", null, false);
		s.buttonSound = Add<AudioSource>("Click");
	});

	static bool[] Active(Transform parent) => Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).gameObject.activeSelf).ToArray();

	/// <summary>
	/// Bg1 and Bg2 are built with the given image type plus an Animator, and only the sprite
	/// variant gets six level images. SetLevelNum runs while inactive, so the level is set before
	/// the script starts.
	/// </summary>
	static T Intro<T>(Type image, int level) where T : MonoBehaviour
	{
		GameObject go = Obj("Intro", null, false);
		for (int i = 1; i < 3; i++)
			new GameObject("Bg" + i, typeof(RectTransform), image, typeof(Animator)).transform.SetParent(go.transform);
		dynamic a = go.AddComponent<T>();
		a.levelNumText = Add<Text>("Title");
		a.stars = Obj("Stars").transform;
		for (int j = 0; j < 3; j++)
			Obj("Star", a.stars, false);
		a.speed = 100f;
		a.positionXMovement = a.positionYMovement = 50f;
		if (a is LevelIntroAnimationSpriteScript)
			a.levelImages = Enumerable.Range(0, 6).Select(i => new Sprite()).ToArray();
		a.SetLevelNum(level);
		return a;
	}

	static bool Fading(Component c, string bg) => c.transform.Find(bg).GetComponent<Animator>().GetBool("doFade");

	[Fact]
	public void SplashLoadsMainMenuAfterThreeSeconds()
	{
		Host.RegisterScene("Splash", () => Add<MainLoadingScene>("Splash"));
		Host.LoadScene("Splash");
		// At 2.9 s the scene is still Splash; at 3.1 s it is MainMenu.
		Host.Run(2.9f);
		Assert.Equal("Splash", Scene);
		Host.Run(0.2f);
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void LoadingScreenLoadsSceneToLoadAfterFourSeconds()
	{
		Constansts.SceneToLoad = "Level";
		Host.RegisterScene("LoadingScene", () => Add<LoadingScript>("Loading"));
		Host.LoadScene("LoadingScene");
		// At 3.9 s the scene is still loading; by 4.1 s the scene named in SceneToLoad has loaded.
		Host.Run(3.9f);
		Assert.Equal("LoadingScene", Scene);
		Host.Run(0.2f);
		Assert.Equal(new[] { "LoadingScene", "Level" }, Host.SceneLog);
	}

	[Fact]
	public void MainMenuStartsMusicAdsOnceAndLogsEvent()
	{
		Menu();
		AudioSource music = Music;
		Assert.True(music.isPlaying);
		Assert.True(Event("MainMenu"));
		GameObject ads = GameObject.Find("AdsManager");
		// The banner is requested between 1.9 and 2.1 s, using the id from AdMobScript.
		Host.Run(1.9f);
		Assert.False(Logged("banner"));
		Host.Run(0.2f);
		Assert.True(Logged("banner " + ads.GetComponent<AdMobScript>().bannerId + " loaded"));
		// The reload keeps the same AdsManager. After renaming it and retagging the music, none is
		// found, so the reload made no duplicates.
		Host.LoadScene("MainMenu");
		Host.Step();
		Assert.Same(ads, GameObject.Find("AdsManager"));
		ads.name = music.gameObject.tag = "Seen";
		Assert.Null(GameObject.Find("AdsManager"));
		Assert.Null(Music);
		NoErrors();
	}

	[Fact]
	public void BackFromGameplayShowsInterstitialAndRateDialogAfterThreeSeconds()
	{
		Menu();
		// Coming back from gameplay shows an interstitial at once and clears the flag. The rate
		// dialog opens between 2.9 and 3.1 s.
		Constansts.isFromGamePlay = true;
		Host.LoadScene("MainMenu");
		Host.Step();
		Assert.True(Logged("interstitial shown"));
		Assert.False(Constansts.isFromGamePlay);
		Host.Run(2.9f);
		Assert.False(menu.rateDialog.activeSelf);
		Host.Run(0.2f);
		Assert.True(menu.rateDialog.activeSelf);
	}

	[Fact]
	public void PlayOpensLevelSelection()
	{
		Menu();
		menu.PlayClicked(null);
		Host.Step();
		Assert.Equal("LevelSelection", Scene);
		Assert.True(Event("PlayClicked"));
		Assert.Equal(1, menu.buttonSound.PlayCount);
	}

	[Fact]
	public void GarageButtonOpensGarage()
	{
		Menu();
		menu.GarageClicked(null);
		Host.Run(0.1f);
		Assert.Equal("Garage", Scene);
	}

	[Fact]
	public void LinkButtonsOpenFacebookRateAndMoreApps()
	{
		Menu();
		menu.FBLikedClicked();
		menu.RateUsClicked(null);
		menu.MoreAppsClicked();
		// The three addresses are expected in click order.
		Assert.Equal(new[] { "fb://page/100000000000000", "market://details?id=com.pelnevostudios.offroad.bus.driver.duty.police", "https://play.google.com/store/apps/dev?id=1000000000000000000" }, Host.Urls);
		Assert.True(Event("FBLikeClicked") && Event("RateUsMMClicked") && Event("MoreApps Clicked"));
	}

	[Fact]
	public void SoundToggleStopsAndRestartsMusic()
	{
		Menu();
		AudioSource music = Music;
		// Sfx 1 means off, with music stopped and the off sprite; 0 means on.
		menu.SfxClicked();
		Assert.False(music.isPlaying);
		Assert.Same(off, menu.sfxBtn.sprite);
		Assert.Equal(1, PlayerPrefs.GetInt("Sfx"));
		menu.SfxClicked();
		Assert.True(music.isPlaying);
		Assert.Same(on, menu.sfxBtn.sprite);
		Assert.Equal(0, PlayerPrefs.GetInt("Sfx"));
	}

	[Fact]
	public void MutedMenuHasNoMusicOrClicksUntilSoundIsTurnedOn()
	{
		// Starting muted, no music object exists and buttons play no click. Turning sound on
		// creates playing music.
		PlayerPrefs.SetInt("Sfx", 1);
		Menu();
		Assert.Null(Music);
		Assert.Same(off, menu.sfxBtn.sprite);
		menu.MoreAppsClicked();
		Assert.Equal(0, menu.buttonSound.PlayCount);
		menu.SfxClicked();
		Assert.True(Music.isPlaying);
		NoErrors();
	}

	[Fact]
	public void MfxToggleSwapsIconAndSavesFlag()
	{
		Menu();
		menu.MfxClicked();
		Assert.Same(off, menu.mfxBtn.sprite);
		Assert.Equal(1, PlayerPrefs.GetInt("Mfx"));
		menu.MfxClicked();
		Assert.Same(on, menu.mfxBtn.sprite);
		Assert.Equal(0, PlayerPrefs.GetInt("Mfx"));
	}

	[Fact]
	public void EscapeOpensExitDialog()
	{
		Menu();
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(menu.exitDialog.activeSelf);
	}

	[Fact]
	public void ModeSelectionLevelsOpensLevelSelection()
	{
		Mode().LevelsClicked();
		Host.Step();
		Assert.Equal("LevelSelection", Scene);
		Assert.True(Event("ModeSelection") && Event("Level Selection Clicked"));
	}

	[Fact]
	public void LockedFreeModeShowsDialogAndPausesUntilOk()
	{
		ModeSelectionScript m = Mode();
		// The locked dialog sets timeScale to 0, and Ok puts it back to 1.
		m.FreeModeClicked();
		Assert.True(m.modeLockedDialog.activeSelf);
		Assert.Equal(0, Time.timeScale);
		m.OkClicked();
		Assert.False(m.modeLockedDialog.activeSelf);
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void FreeModeLockedAtFiveLevelsAndLoadsFromSix()
	{
		// At 5 unlocked levels free mode stays locked. At 6 it opens through LoadingScene with
		// SceneToLoad set to "FreeMode".
		PlayerPrefs.SetInt("Unlocked Levels", 5);
		ModeSelectionScript m = Mode();
		m.FreeModeClicked();
		Assert.True(m.modeLockedDialog.activeSelf);
		m.OkClicked();
		PlayerPrefs.SetInt("Unlocked Levels", 6);
		m.FreeModeClicked();
		Assert.False(m.modeLockedDialog.activeSelf);
		Host.Step();
		Assert.Equal("LoadingScene", Scene);
		Assert.Equal("FreeMode", Constansts.SceneToLoad);
	}

	[Fact]
	public void ModeSelectionBackReturnsToMainMenu()
	{
		Mode().BackClicked();
		Host.Step();
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void LevelSelectionShowsUnlockedTilesAndStars()
	{
		// With 3 unlocked levels only the fourth tile stays disabled. Star counts follow
		// LevelNStars, with none saved for levels 3 and 4.
		PlayerPrefs.SetInt("Unlocked Levels", 3);
		PlayerPrefs.SetInt("Level1Stars", 3);
		PlayerPrefs.SetInt("Level2Stars", 1);
		LevelSelectionScript s = Levels();
		Assert.Equal(new[] { false, false, false, true }, Enumerable.Range(0, 4).Select(i => s.levels.GetChild(i).Find("disabled").gameObject.activeSelf));
		Assert.Equal(new[] { 3, 1, 0, 0 }, Enumerable.Range(0, 4).Select(i => Active(s.levels.GetChild(i).Find("Tile/Stars")).Count(a => a)));
		NoErrors();
	}

	[Fact]
	public void PickingLevelLoadsItThroughLoadingScreen()
	{
		// Picking level 2 sets levelNum and SceneToLoad to "Level", then goes through
		// LoadingScene.
		Levels().LevelClicked(2);
		Host.Step();
		Assert.Equal(2, Constansts.levelNum);
		Assert.Equal("Level", Constansts.SceneToLoad);
		Assert.Equal("LoadingScene", Scene);
		Assert.True(Event("Level 2 Clicked"));
	}

	[Fact]
	public void LevelSelectionBackReturnsToMainMenu()
	{
		Levels().BackClicked();
		Host.Step();
		Assert.Equal("MainMenu", Scene);
	}

	[Fact]
	public void LogoSlidesInPlaysEffectsSlidesOutAndLoops()
	{
		GameObject go = Obj("Logo", null, false);
		GameObject text = Add<Image>("Text").gameObject;
		go.AddComponent<LogoAnimationScript>().text = text;
		go.SetActive(true);
		var xs = new List<float>();
		bool blinked = false, filled = false;
		// Records x for 3600 frames and notes any frame where the text was hidden or partly
		// filled.
		for (int i = 0; i < 3600; i++)
		{
			Host.Step();
			xs.Add(text.transform.localPosition.x);
			blinked |= !text.activeSelf;
			filled |= text.GetComponent<Image>().fillAmount < 1;
		}
		// The text has slid in to x 0 by frame 185. back is the first frame where x jumps from
		// below -450 to 457, the restart; it still holds 457 55 frames later and reaches 0 again.
		Assert.Equal(0f, xs[185]);
		int back = Enumerable.Range(1, 3000).First(i => xs[i - 1] < -450 && xs[i] == 457);
		Assert.Equal(457f, xs[back + 55]);
		Assert.Contains(0f, xs.Skip(back));
		Assert.True(blinked && filled);
		NoErrors();
	}

	[Fact]
	public void VideoPlayerLoopsStreamingFramesOverBg()
	{
		Animator sceneBg = Add<Animator>("SceneBg");
		GameObject go = Obj("FreeMode", null, false);
		RawImage screen = go.AddComponent<RawImage>();
		VIdeoPlayerScript v = go.AddComponent<VIdeoPlayerScript>();
		v.numberOfFrames = 3;
		v.framePrefix = "/LevelIntroImages/Level1-";
		v.repeatAfterTime = 5;
		GameObject bg = Obj("Bg", go.transform);
		go.SetActive(true);
		// After 2.3 s bg shows, the scene background fades and there is no texture yet. The next
		// 30 frames show all three textures and hide bg.
		Host.Run(2.3f);
		Assert.True(bg.activeSelf && sceneBg.GetBool("FadeOut") && screen.texture == null);
		var frames = new HashSet<Texture>();
		for (int i = 0; i < 30; i++)
		{
			Host.Step();
			frames.Add(screen.texture);
		}
		Assert.Equal(3, frames.Count(f => f != null));
		Assert.False(bg.activeSelf);
		// bg returns 0.5 s later, the fade is cleared within 2.8 s more, and bg is hidden again
		// 3.6 s after that.
		Host.Run(0.5f);
		Assert.True(bg.activeSelf);
		Host.Run(2.8f);
		Assert.False(sceneBg.GetBool("FadeOut"));
		Host.Run(3.6f);
		Assert.False(bg.activeSelf);
		NoErrors();
	}

	[Fact]
	public void LevelIntroStreamsImagesSlidesAndFades()
	{
		// Level2Stars 2 lights the first two stars, and Bg1 gets a texture after one step.
		PlayerPrefs.SetInt("Level2Stars", 2);
		var a = Intro<LevelIntroAnimationScript>(typeof(RawImage), 2);
		a.gameObject.SetActive(true);
		Assert.Equal("Level 2", a.levelNumText.text);
		Assert.Equal(new[] { true, true, false }, Active(a.stars));
		Host.Step();
		Assert.NotNull(a.transform.Find("Bg1").GetComponent<RawImage>().texture);
		// At 0.6 s Bg1 fades at y 50, its positionYMovement, and Bg2 already has a texture.
		Host.Run(0.6f);
		Assert.True(Fading(a, "Bg1"));
		Assert.Equal(50f, a.transform.Find("Bg1").localPosition.y);
		Assert.NotNull(a.transform.Find("Bg2").GetComponent<RawImage>().texture);
		NoErrors();
	}

	[Fact]
	public void LevelIntroSpritesSlideAndFadeWithoutRepeating()
	{
		var a = Intro<LevelIntroAnimationSpriteScript>(typeof(Image), 2);
		a.gameObject.SetActive(true);
		Host.Run(0.6f);
		Assert.True(Fading(a, "Bg1"));
		Image[] bgs = a.GetComponentsInChildren<Image>();
		// For 600 frames the two backgrounds differ, and each shows one of levelImages from index
		// 3 on.
		for (int f = 0; f < 600; f++, Host.Step())
			Assert.True(bgs[0].sprite != bgs[1].sprite && a.levelImages.Skip(3).Contains(bgs[f % 2].sprite));
		NoErrors();
	}

	[Fact]
	public void IntroShowsOnlyTheShownLevelsStarsOnEachEnable()
	{
		PlayerPrefs.SetInt("Level1Stars", 3);
		PlayerPrefs.SetInt("Level2Stars", 1);
		// Each enable reads the stars of the current level: 3 for level 1, then 1 after
		// SetLevelNum(2).
		foreach (dynamic a in new MonoBehaviour[] { Intro<LevelIntroAnimationScript>(typeof(RawImage), 1), Intro<LevelIntroAnimationSpriteScript>(typeof(Image), 1) })
		{
			a.gameObject.SetActive(true);
			Assert.Equal(new[] { true, true, true }, Active(a.stars));
			a.gameObject.SetActive(false);
			a.SetLevelNum(2);
			a.gameObject.SetActive(true);
			Assert.Equal(new[] { true, false, false }, Active(a.stars));
		}
	}

	[Fact]
	public void StarScalesUpAfterDelayThenPlaysSound()
	{
		GameObject go = Obj("Star", null, false);
		AudioSource sound = go.AddComponent<AudioSource>();
		// With a 0.5 s delay, the scale is still zero at 0.45 s and no sound has played at 0.55 s.
		// There is one play by 0.7 s and full scale by 1.1 s.
		go.AddComponent<StarAnimationScript>().delay = 0.5f;
		go.transform.localScale = Vector3.zero;
		go.SetActive(true);
		Host.Run(0.45f);
		Assert.Equal(Vector3.zero, go.transform.localScale);
		Host.Run(0.1f);
		Assert.Equal(0, sound.PlayCount);
		Host.Run(0.15f);
		Assert.Equal(1, sound.PlayCount);
		Host.Run(0.4f);
		Assert.Equal(Vector3.one, go.transform.localScale);
	}
}
