/*
 * Starts a level through LevelManagerScript, then drives the cut scene, the objective dialog, both
 * input managers and the timer. Checks cover object activity, camera messages and static flags.
 * Level builds the scene with the manager and the bus inactive, wires every field, and activates
 * the manager last so its startup sees a complete scene. Cut and Objective build on Level, and
 * Scene registers a builder with Host so Restart can reload a fresh "Level". Several tests read
 * and write Constansts and Constants statics, which GameTest restores before each test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelStartTests : GameTest
{
	/// <summary>
	/// Named "Main Camera", it takes camera messages by method name and appends them to Got: the
	/// number for ShowCameraType, "c" for ChangeCamera.
	/// </summary>
	public class Probe : MonoBehaviour
	{
		public string Got = "";
		void ShowCameraType(int n)
		{
			Got += n;
		}
		void ChangeCamera()
		{
			Got += "c";
		}
	}

	/// <summary>
	/// 30 characters; a shorter prefix means typing is still going.
	/// </summary>
	const string Obj1 = "Take the bus to Police Station";
	/// <summary>
	/// Objects from Level kept for asserts. shown, hidden and skipHidden are the only entries of
	/// the manager's start and skip lists.
	/// </summary>
	GameObject bus, music, dlg, shown, hidden, skipHidden, pedal;
	LevelManagerScript lm;
	Probe cam;
	CamSmoothFollowScript follow;
	CarControl car;
	AudioSource click, gear;
	Image img;
	TimeScript timer;
	InputManager im;

	void Level(int levelNum)
	{
		// levelNum is set before anything activates, so every startup reads the same level. The
		// bus is inactive and kinematic, so the manager decides which car goes live.
		Constansts.levelNum = levelNum;
		bus = Obj("Policebus", null, false);
		bus.tag = "Car";
		bus.AddComponent<Rigidbody>().isKinematic = true;
		car = bus.AddComponent<CarControl>();
		Obj("COM", bus.transform);
		Obj("Sounds", bus.transform, false);
		bus.AddComponent<SoundScript>();
		bus.AddComponent<RewindScript>();
		music = Obj("Music");
		// Here the ads manager is assembled from components instead of the prefab.
		Obj("AdsManager").AddComponent<AdMobScript>().gameObject.AddComponent<AdsManager>();
		click = Add<AudioSource>("ButtonSound");
		cam = Add<Probe>("Main Camera");
		follow = cam.gameObject.AddComponent<CamSmoothFollowScript>();
		var m = Obj("Level Manager", null, false);
		lm = m.AddComponent<LevelManagerScript>();
		var car1 = Obj("C1", null, false);
		car1.tag = "Car";
		lm.cars = new[] { bus, car1 };
		lm.controls = new[] { Obj("K0", null, false), Obj("K1", null, false) };
		lm.sheet = Obj("Sheet");
		lm.objDialog = dlg = Obj("Objective", null, false);
		lm.levelText = Add<Text>("LT");
		lm.thingsToHideOnSkip = new[] { skipHidden = Obj("H0") };
		lm.thingsToShowOnStart = new[] { shown = Obj("H1", null, false) };
		lm.thingsToHideOnStart = new[] { hidden = Obj("H2") };
		// 2 is the number the camera later receives, making Got "2".
		lm.camTypeNum = 2;
		// Activated last so the manager's startup runs with cars, controls and lists already set.
		m.SetActive(true);
	}

	/// <summary>
	/// Four inactive children under an inactive parent. The component is added before activation,
	/// so its startup picks which child to show.
	/// </summary>
	static Transform Levels<T>() where T : Component
	{
		var p = Obj(typeof(T).Name, null, false);
		for (int i = 0; i < 4; i++)
			Obj("L" + i, p.transform, false);
		p.AddComponent<T>();
		p.SetActive(true);
		return p.transform;
	}

	/// <summary>
	/// One digit per child, 1 when active; "0010" means only index 2 is on.
	/// </summary>
	static string Active(Transform t)
	{
		return string.Concat(Enumerable.Range(0, t.childCount).Select(i => t.GetChild(i).gameObject.activeSelf ? 1 : 0));
	}

	[Fact]
	public void LevelStartsWithSavedCarAndControlsThenCameraAfterTwoSeconds()
	{
		// SelectedCar 1 picks cars[1], and Controls 2 picks controls[1], so controls count from 1
		// and cars from 0. Level 3 shows child index 2 in both level lists.
		PlayerPrefs.SetInt("SelectedCar", 1);
		PlayerPrefs.SetInt("Controls", 2);
		Level(3);
		Assert.Equal("0010", Active(Levels<LevelScript>()));
		Assert.Equal("0010", Active(Levels<LevelsData>()));
		Assert.True(lm.cars[1].activeSelf && !bus.activeSelf && lm.controls[1].activeSelf && !lm.controls[0].activeSelf);
		Assert.True(lm.levelText.text == "LEVEL 3" && Constansts.isFromGamePlay && !AudioListener.pause);
		// At 1.9 s the Music object is already destroyed and the sheet still shows with no camera
		// message. By 2.1 s the sheet hides and camera type 2 has arrived.
		Host.Run(1.9f);
		Assert.True(!music && lm.sheet.activeSelf && cam.Got == "");
		Host.Run(0.2f);
		Assert.True(!lm.sheet.activeSelf && cam.Got == "2");
		NoErrors();
	}

	[Fact]
	public void LevelDefaultsToFirstCarAndControlsAndSfxOffPausesAudio()
	{
		// Sfx 1 pauses AudioListener. With no saved car or controls, index 0 of each is used.
		PlayerPrefs.SetInt("Sfx", 1);
		Level(1);
		Assert.True(bus.activeSelf && !lm.cars[1].activeSelf && lm.controls[0].activeSelf && !lm.controls[1].activeSelf && AudioListener.pause);
	}

	/// <summary>
	/// Two nodes 10 units apart along x from the given start, with a 2 s duration.
	/// </summary>
	static SplinePathProps Path(float x)
	{
		var r = Obj("P" + x);
		Obj("N0", r.transform).transform.position = new Vector3(x, 0, 0);
		Obj("N1", r.transform).transform.position = new Vector3(x + 10, 0, 0);
		return new SplinePathProps { SplineRoot = r, Duration = 2 };
	}

	/// <summary>
	/// Paths start at x 0 and x 100. The manager stays inactive under "Cut Scene" until wired, with
	/// the sheet image disabled and the skip button inactive.
	/// </summary>
	SplinePathManager Cut()
	{
		Level(1);
		var m = Obj("Paths", Obj("Cut Scene").transform, false);
		var s = m.AddComponent<SplinePathManager>();
		s.target = Add<SplineController>("Cam", m.transform);
		s.sheet = Obj("CS", null, false);
		s.sheet.AddComponent<Image>().enabled = false;
		s.levelManager = lm;
		s.mainCamera = follow;
		s.skipButton = Obj("Skip", null, false);
		s.skipButton.AddComponent<Button>();
		s.delayToShowObjective = 0.5f;
		s.paths = new[] { Path(0), Path(100) };
		s.thingsToHideOnComplete = new[] { Obj("Extra") };
		m.SetActive(true);
		return s;
	}

	[Fact]
	public void CutScenePlaysPathsInTurnThenShowsObjective()
	{
		var s = Cut();
		var c = s.target.transform;
		// At 1.2 s the target is inside the first path, 0 to 10. At 2.25 s it is on the second
		// path, with the sheet and its image shown and the skip button hidden until 0.15 s later.
		Host.Run(1.2f);
		Assert.True(c.position.x > 2f && c.position.x < 8f && !s.sheet.activeSelf);
		Host.Run(1.05f);
		Assert.InRange(c.position.x, 100f, 105f);
		Assert.True(s.sheet.activeSelf && s.sheet.GetComponent<Image>().enabled && !s.skipButton.activeSelf);
		Host.Run(0.15f);
		Assert.True(s.skipButton.activeSelf);
		// Two seconds later the second path ends at x 110 and the skip button hides. The objective
		// waits the 0.5 s delay and only then hides thingsToHideOnComplete and thingsToHideOnSkip.
		Host.Run(2f);
		Assert.Equal(110f, c.position.x, 3);
		Assert.True(!s.skipButton.activeSelf && !dlg.activeSelf && s.thingsToHideOnComplete[0].activeSelf);
		Host.Run(0.5f);
		Assert.True(dlg.activeSelf && !s.thingsToHideOnComplete[0].activeSelf && !skipHidden.activeSelf);
		NoErrors();
	}

	[Fact]
	public void SkipButtonShowsObjectiveAndHidesCutScene()
	{
		var s = Cut();
		Host.Run(2.4f);
		// Skip fires during the second path. The objective shows at once and the cut scene's
		// parent is turned off.
		s.skipButton.GetComponent<Button>().onClick.Invoke();
		Assert.True(dlg.activeSelf && !skipHidden.activeSelf && !s.skipButton.activeSelf && !s.transform.parent.gameObject.activeSelf);
		// Closing the dialog and running 4 s checks that the cut scene's pending steps do not
		// reopen it; the camera ends at z -10.
		dlg.SetActive(false);
		Host.Run(4f);
		Assert.True(!dlg.activeSelf && !s.skipButton.activeSelf && s.thingsToHideOnComplete[0].activeSelf);
		Assert.Equal(-10f, follow.transform.position.z, 3);
		NoErrors();
	}

	ObjectiveDialogScript Objective()
	{
		Level(1);
		var o = dlg.AddComponent<ObjectiveDialogScript>();
		o.dialog = Obj("Dialog", dlg.transform, false);
		// The dialog starts 650 below its rest position; the objective slides it to 0.
		o.dialog.transform.localPosition = new Vector3(0, -650, 0);
		o.bg = Obj("Bg", null, false);
		o.objText = Add<Text>("OT");
		o.okButton = Obj("Ok");
		o.autoType = Add<AutoType>("Typer");
		o.gameplayUI = Obj("UI", null, false);
		o.mainCamera = follow;
		o.rewindScript = bus.GetComponent<RewindScript>();
		o.busDoor = Obj("Door").transform;
		o.engineStart = Obj("ES", null, false);
		o.buttonSound = click;
		// o.CutScene is later checked as inactive, so a "Cut Scene" object exists before
		// ShowObjective.
		Obj("Cut Scene");
		im = Add<InputManager>("InputManager");
		pedal = Add<RotateToScript>("Pedal").gameObject;
		lm.ShowObjective();
		return o;
	}

	[Fact]
	public void ObjectiveIsTypedThenOkHandsControlBack()
	{
		var o = Objective();
		// At 1.3 s only part of the 30 characters is typed and Ok is hidden. By 2.8 s the text is
		// whole, Ok shows and the dialog is at rest.
		Host.Run(1.3f);
		Assert.InRange(o.objText.text.Length, 1, 29);
		Assert.StartsWith(o.objText.text, Obj1);
		Assert.True(o.bg.activeSelf && !o.okButton.activeSelf);
		Host.Run(1.5f);
		Assert.True(o.objText.text == Obj1 && o.okButton.activeSelf && o.dialog.transform.localPosition == Vector3.zero);
		// Pressing the accelerator during the dialog lets the test see Ok release it.
		im.AcceleratorDown(pedal);
		Host.Step();
		Assert.True(car.isAcceleratorPressed);
		Constansts.ignoreCollision = true;
		var rw = o.rewindScript;
		rw.watchVideoDialog = Obj("W", null, false);
		// With the bus at x 30, z 40, Ok puts the camera at x 30, z 30.
		bus.transform.position = new Vector3(30, 0, 40);
		o.OkClicked();
		Host.Run(0.1f);
		Assert.False(car.isAcceleratorPressed || bus.GetComponent<Rigidbody>().isKinematic || Constansts.ignoreCollision);
		Assert.True(bus.transform.Find("Sounds").gameObject.activeSelf && o.gameplayUI.activeSelf && o.engineStart.activeSelf);
		Assert.False(o.bg.activeSelf || o.dialog.activeSelf || o.okButton.activeSelf || o.CutScene.activeSelf);
		Assert.True(shown.activeSelf && !hidden.activeSelf && o.buttonSound.PlayCount == 1);
		Assert.Equal(30f, follow.transform.position.x, 3);
		Assert.Equal(30f, follow.transform.position.z, 3);
		// After Ok the rewind script is expected to open its fail dialog.
		rw.ShowRewindLevelFailDialog();
		Assert.True(rw.watchVideoDialog.activeSelf);
		NoErrors();
	}

	[Fact]
	public void DoubleTapShowsWholeObjectiveAtOnce()
	{
		var o = Objective();
		Host.Run(1.3f);
		// One tap leaves typing going. A second tap finishes the text and shows Ok, and more time
		// leaves the text unchanged.
		o.EmptyAreaClicked();
		Assert.False(o.okButton.activeSelf);
		o.EmptyAreaClicked();
		Assert.True(o.objText.text == Obj1 && o.okButton.activeSelf);
		Host.Run(1.5f);
		Assert.Equal(Obj1, o.objText.text);
	}

	[Fact]
	public void MidLevelObjectiveShowsWithItsCameraAndKeepsItemsShown()
	{
		var o = Objective();
		// The first objective is closed. Turning hidden back on checks that a later objective does
		// not hide it again.
		Host.Run(2.8f);
		o.OkClicked();
		hidden.SetActive(true);
		var extra = Obj("XC");
		// A mid-level objective starts with empty text, the gameplay UI hidden and the dialog back
		// at -650. After 2 s the text is typed, and Ok hides the extra object.
		o.ShowObjective("Park the bus", extra, 0.5f);
		Assert.True(o.objText.text == "" && !o.gameplayUI.activeSelf && o.dialog.transform.localPosition.y == -650f);
		Host.Run(2f);
		Assert.True(o.objText.text == "Park the bus" && o.dialog.activeSelf && o.okButton.activeSelf);
		o.OkClicked();
		Assert.True(!extra.activeSelf && hidden.activeSelf && o.gameplayUI.activeSelf);
		NoErrors();
	}

	/// <summary>
	/// Three stars under Stars, read left to right by Active.
	/// </summary>
	static TimeScript Timer()
	{
		var ts = Add<TimeScript>("Time");
		ts.timeText = Add<Text>("TT");
		ts.stars = Obj("Stars").transform;
		for (int i = 0; i < 3; i++)
			Obj("Star" + i, ts.stars);
		return ts;
	}

	/// <summary>
	/// The builder runs on each load of "Level" and reassigns the fields, so after Restart they
	/// point at the reloaded objects.
	/// </summary>
	void Scene()
	{
		Host.RegisterScene("Level", () =>
		{
			cam = Add<Probe>("Main Camera");
			click = Add<AudioSource>("ButtonSound");
			bus = Obj("Policebus");
			bus.tag = "Car";
			bus.AddComponent<EVP.VehicleStandardInput>();
			car = bus.AddComponent<CarControl>();
			timer = Timer();
			pedal = Add<RotateToScript>("Pedal").gameObject;
			gear = Add<AudioSource>("Gear");
			img = Add<Image>("GB");
		});
		Host.LoadScene("Level");
	}

	[Fact]
	public void EvpInputPedalsStartTimerAndGearCameraRestartWork()
	{
		Scene();
		var ip = Add<EVP.InputManager>("Input");
		(ip.gearSound, ip.gearRImage) = (gear, new Sprite());
		// Accelerator, steer right and handbrake together give 1 on each vehicle input after 1 s
		// and start the timer, which reads about 1 s.
		ip.AcceleratorDown(pedal);
		ip.SteerRightDown();
		ip.HandbrakeDown();
		Assert.True(ip.IsAcceleratorPressed());
		Host.Run(1f);
		var v = bus.GetComponent<EVP.VehicleStandardInput>();
		Assert.True(v.motorInput == 1f && v.steerValue == 1f && v.handbrakeValue == 1f);
		Assert.InRange(timer.gameTime, 0.9f, 1.1f);
		ip.AcceleratorUp(pedal);
		ip.HandbrakeDown(pedal);
		Assert.True(!ip.IsAcceleratorPressed() && ip.IsHandBrakePressed());
		// SwitchGear puts the reverse sprite on img, and the accelerator then counts as reverse. A
		// second switch clears the sprite, and each switch plays the gear sound once.
		ip.SwitchGear(img);
		Assert.Same(ip.gearRImage, img.sprite);
		ip.AcceleratorDown(pedal);
		Assert.True(ip.IsReversePressed() && !ip.IsAcceleratorPressed());
		ip.AcceleratorUp(pedal);
		ip.SwitchGear(img);
		Assert.True(!ip.IsReversePressed() && img.sprite == null && gear.PlayCount == 2);
		// The call and the c key both send ChangeCamera, giving "cc" and two clicks.
		ip.SwitchCamera();
		Host.PressKey("c");
		Host.Step();
		Assert.True(cam.Got == "cc" && click.PlayCount == 2);
		// Restart reloads Level, so SceneLog holds it twice.
		ip.Restart();
		Host.Step();
		Assert.Equal(new[] { "Level", "Level" }, Host.SceneLog);
		NoErrors();
	}

	[Fact]
	public void PartInputDrivesCarControlAndResetReleasesButtons()
	{
		Scene();
		var ip = Add<InputManager>("InputManager");
		(ip.gearSound, ip.gearRImage, ip.reverseWithGear) = (gear, new Sprite(), true);
		// The step runs the manager's startup before any input.
		Host.Step();
		ip.AcceleratorDown(pedal);
		ip.SteerRightDown();
		ip.HandbrakeDown();
		Host.Run(0.4f);
		Assert.True(car.motorInput == 1f && car.steerValue == 1f && car.isAcceleratorPressed && car.isHandBrakePressed);
		Assert.InRange(timer.gameTime, 0.3f, 0.5f);
		// Reset releases every button, so within 0.2 s both car inputs are back to 0.
		ip.Reset();
		Host.Run(0.2f);
		Assert.True(car.motorInput == 0f && car.steerValue == 0f && !car.isAcceleratorPressed && !car.isHandBrakePressed);
		// With reverseWithGear set, steering left and accelerating in reverse gear give motor -1
		// and steer -1.
		ip.SteerLeftDown();
		ip.SwitchGear(img);
		ip.AcceleratorDown(pedal);
		Host.Run(0.4f);
		Assert.True(car.isReverseGear && car.isReversePressed && img.sprite == ip.gearRImage && car.motorInput == -1f && car.steerValue == -1f);
		ip.SwitchCamera();
		Assert.Equal("c", cam.Got);
		// Restart is expected to clear isGameOver and load the scene once more.
		Constants.isGameOver = true;
		ip.Restart();
		Host.Step();
		Assert.True(!Constants.isGameOver && Host.SceneLog.Count == 2);
		NoErrors();
	}

	[Fact]
	public void SlowMotionTogglesTimeScaleBetweenOneAndATenth()
	{
		Scene();
		// Adding EVP.InputManager sets timeScale from 0.1 back to 1. SlowMotion and the t key
		// toggle between 1 and 0.1, and from 0.5 SlowMotion goes to 1.
		Time.timeScale = 0.1f;
		var evp = Add<EVP.InputManager>("Evp");
		Assert.Equal(1f, Time.timeScale);
		evp.SlowMotion();
		Assert.Equal(0.1f, Time.timeScale);
		evp.SlowMotion();
		Assert.Equal(1f, Time.timeScale);
		Host.PressKey("t");
		Host.Step();
		Assert.Equal(0.1f, Time.timeScale);
		Time.timeScale = 0.5f;
		evp.SlowMotion();
		Assert.Equal(1f, Time.timeScale);
		evp.gameObject.SetActive(false);
		// At startup the other manager also resets timeScale to 1 and clears isSlowMotion.
		Time.timeScale = 0.1f;
		Constants.isSlowMotion = true;
		var ip = Add<InputManager>("InputManager");
		Host.Step();
		Assert.True(Time.timeScale == 1f && !Constants.isSlowMotion);
		Host.PressKey("t");
		Host.Step();
		Assert.True(Time.timeScale == 0.1f && Constants.isSlowMotion);
		// In slow motion the accelerator gives motor 0; leaving slow motion restores 1.
		ip.AcceleratorDown(pedal);
		Host.Run(0.2f);
		Assert.Equal(0f, car.motorInput);
		ip.SlowMotion();
		Host.Run(0.1f);
		Assert.True(Time.timeScale == 1f && !Constants.isSlowMotion && car.motorInput == 1f);
	}

	[Fact]
	public void TimerCountsOnlyAfterStartTimerUntilLevelEnds()
	{
		// Before StartTimer, 1 s passes with time and text unchanged. Cumulative totals of 19.9,
		// 59.7 and 60.2 s read 00:19, 00:59 and 01:00, so seconds are cut rather than rounded.
		Constansts.levelNum = 1;
		var ts = Timer();
		Host.Run(1f);
		Assert.True(ts.gameTime == 0f && ts.timeText.text == "");
		GameObject.Find("Time").SendMessage("StartTimer");
		foreach (var (s, text) in new[] { (19.9f, "00:19"), (39.8f, "00:59"), (0.5f, "01:00") })
		{
			Host.Run(s);
			Assert.Equal(text, ts.timeText.text);
		}
		// Once isLevelComplete is set, gameTime stops.
		Constansts.isLevelComplete = true;
		float t = ts.gameTime;
		Host.Run(1f);
		Assert.Equal(t, ts.gameTime);
		NoErrors();
	}

	[Fact]
	public void StarsDropAtBestTimeAndAtTwiceIt()
	{
		// Cumulative times of 12.9, 13.1, 25.9, 26.1 and 56.1 s for level 10 show the third star
		// lost between 12.9 and 13.1 s. The second is lost between 25.9 and 26.1 s, about twice
		// that, and the first is never lost.
		Constansts.levelNum = 10;
		var ts = Timer();
		ts.StartTimer();
		string At(float s)
		{
			Host.Run(s);
			return Active(ts.stars);
		}
		Assert.Equal("111", At(12.9f));
		Assert.Equal("110", At(0.2f));
		Assert.Equal("110", At(12.8f));
		Assert.Equal("100", At(0.2f));
		Assert.Equal("100", At(30f));
	}
}
