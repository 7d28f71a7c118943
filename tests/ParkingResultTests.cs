/*
 * Exercises the bus-parking, checkpoint, level-complete, level-fail, fuel and passenger-boarding
 * scripts by building small scenes from named GameObjects, driving them with the Host clock and
 * trigger calls, and asserting on visible UI, PlayerPrefs and static flags. Builders such as
 * Canvas, Bus, Spot, Park, Complete, Fail and Fuel create the objects each script looks up and
 * wire its fields before activating it. Wheels and Press are the usual ways a test moves the game
 * forward: the first sends spot triggers for every wheel, and the second clicks a dialog button
 * inside a freshly loaded "Level" scene. Ui condenses four canvas children into a digit string so
 * that each expectation is a single comparison.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Constansts;
using static UnityEngine.TriggerPhase;

public class ParkingResultTests : GameTest
{
	static Transform Canvas()
	{
		// Ui finds its four names with c.Find, which looks only at direct children, so
		// CautionTextImage, TurnAroundTextImage, FillerBg and LevelCompleteDialog must stay
		// directly under the canvas.
		Transform c = Obj("Canvas").transform;
		Obj("GamePlay", c);
		Obj("Progressbar", c);
		Obj("LevelCompleteDialog", c, false);
		// The filler image is nested inside FillerBg and starts empty. Ui reads the visibility of
		// FillerBg, not of this image.
		Obj("ParkingFiller", Obj("FillerBg", c).transform).AddComponent<Image>().fillAmount = 0;
		Obj("CautionTextImage", c);
		Obj("TurnAroundTextImage", c);
		Obj("AdsManager").AddComponent<AdMobScript>().gameObject.AddComponent<AdsManager>();
		Add<AudioSource>("ButtonSound");
		return c;
	}

	// Caution, turn-around, filler, complete dialog shown: 1.
	static string Ui(Transform c) => string.Concat("CautionTextImage TurnAroundTextImage FillerBg LevelCompleteDialog".Split(' ').Select(n => c.Find(n).gameObject.activeSelf ? 1 : 0));

	/// <summary>
	/// Every call makes another child named "T", so a dialog's text fields are told apart by the
	/// field they are assigned to, not by name.
	/// </summary>
	static Text T(Transform p) => Add<Text>("T", p);

	static GameObject Bus()
	{
		// The bus is built inactive and tagged "Car", and callers activate it once any extra
		// components are in place.
		GameObject bus = Obj("Bus", null, false);
		bus.tag = "Car";
		bus.AddComponent<Rigidbody>();
		// These four BoxColliders are the only colliders Bus adds, and Wheels sends a trigger for
		// each of them.
		for (int i = 0; i < 4; i++)
			Obj("Wheel" + i, bus.transform).AddComponent<BoxCollider>();
		Obj("Sounds", bus.transform);
		return bus;
	}

	static void Wheels(TriggerPhase phase)
	{
		// GetComponentsInChildren also returns a BoxCollider on the bus root, but Bus itself adds
		// none there.
		foreach (BoxCollider w in GameObject.Find("Bus").GetComponentsInChildren<BoxCollider>())
			Host.Trigger(GameObject.Find("Spot"), w, phase);
		// An Enter is followed at once by a Stay for every wheel. For example, Wheels(Enter) sends
		// four Enter triggers and then four Stay triggers.
		if (phase == Enter)
			Wheels(Stay);
	}

	static GameObject Spot(Transform level, bool checkPoints, bool direction)
	{
		Transform pp = Obj("Parking Point", level).transform;
		// The spot stays inactive until its collider script is configured, so it is enabled only
		// after its fields are set.
		GameObject s = Obj("Spot", pp, false);
		Obj("Arrow", pp);
		ParkingSpotColliderScript p = s.AddComponent<ParkingSpotColliderScript>();
		(p.repositionPoint = Obj("Reposition", pp).transform).position = new Vector3(3, 0, 4);
		p.enableCheckPoints = checkPoints;
		p.isDirectionEnabled = direction;
		s.SetActive(true);
		return s;
	}

	// The completion camera of a level that boards n passengers or none, and a bus whose wheels enter the spot.
	static LevelCompleteCameraScript Park(bool board, int n)
	{
		LevelCompleteCameraScript cam = Add<LevelCompleteCameraScript>("LevelCompleteCamera");
		cam.transform.position = new Vector3(0, 5, -10);
		(cam.levelManager = Obj("Level Manager", null, false).AddComponent<LevelManagerScript>()).showPassengersOnLevelComplete = board;
		PassengerSpawnerScript s = cam.passengerSpawner = Add<PassengerSpawnerScript>("Spawner");
		s.busDoor = Obj("Door");
		s.busGlass = new Material();
		// Each passenger gets a BoxCollider, so the boarding test can later send it into the
		// check-in trigger.
		s.passengers = Enumerable.Range(0, n).Select(i => Add<BoxCollider>("Prisoner" + i).gameObject).ToArray();
		foreach (GameObject p in s.passengers)
			p.AddComponent<Animator>();
		Spot(Obj("Level").transform, false, false);
		GameObject bus = Bus();
		bus.SetActive(true);
		bus.transform.position = new Vector3(2, 1, 2);
		// One step lets the active bus start up before its wheels touch the spot.
		Host.Step();
		Wheels(Enter);
		return cam;
	}

	static S Dialog<S>(string name, int buttons, out Transform t) where S : Component
	{
		// The dialog object stays inactive so that callers can fill in the script's fields before
		// activation lets Unity run its startup methods.
		GameObject d = Obj(name, null, false);
		d.AddComponent<AudioSource>();
		t = Obj("Dialog", d.transform).transform;
		for (int i = 0; i < buttons; i++)
			Add<AudioSource>("Button", t.Find("Menu") ?? Obj("Menu", t).transform);
		return d.AddComponent<S>();
	}

	static LevelCompleteScript Complete(float time)
	{
		LevelCompleteScript s = Dialog<LevelCompleteScript>("LevelCompleteDialog", 4, out Transform t);
		Obj("Sheet", t);
		(s.timer = Add<TimeScript>("Timer")).gameTime = time;
		s.levelText = T(t);
		s.starsCountText = T(t);
		s.rewindsCountText = T(t);
		(s.levelCoinsText = T(t)).gameObject.AddComponent<AudioSource>();
		s.stars = Obj("Stars", t, false).transform;
		for (int i = 0; i < 3; i++)
			Obj("Star", s.stars);
		s.screenShot = Obj("Shot", t, false).AddComponent<Image>();
		// starsCountImg and rewindsCountImg point to the same object.
		s.starsCountImg = s.rewindsCountImg = Obj("M", t);
		s.rateDialog = Obj("RateDialog", null, false);
		s.gameObject.SetActive(true);
		return s;
	}

	static LevelFailScript Fail()
	{
		LevelFailScript s = Dialog<LevelFailScript>("LevelFailDialog", 3, out Transform t);
		s.levelText = T(t);
		s.levelFailedText = T(t);
		s.screenShot = Obj("Shot", t, false).AddComponent<Image>();
		s.failed = Obj("Failed", t, false);
		s.gamePlayUI = GameObject.Find("GamePlay");
		s.gameObject.SetActive(true);
		return s;
	}

	static VehicleFuelScript Fuel(float total)
	{
		GameObject g = Obj("Fuel", null, false);
		VehicleFuelScript f = g.AddComponent<VehicleFuelScript>();
		f.fuelImage = Obj("Gauge", Obj("FuelBg", null, false).transform).AddComponent<Image>();
		f.totalTime = total;
		f.levelFailedDialog = Obj("LevelFailDialog", null, false);
		g.SetActive(true);
		return f;
	}

	static void MenuAt(Component dialog, float x)
	{
		Transform menu = dialog.transform.Find("Dialog/Menu");
		for (int i = 0; i < menu.childCount; i++)
			Assert.Equal(x, menu.GetChild(i).localPosition.x, 2);
	}

	static void Press(string button, string scene)
	{
		Host.LoadScene("Level");
		Host.Step();
		// All flags are set to true before the click, so the assertion after the step shows that
		// the button handler cleared them.
		isLevelComplete = isLevelFail = ignoreCollision = isNeutral = Constants.isGameOver = true;
		(GameObject.Find("LevelCompleteDialog") ?? GameObject.Find("LevelFailDialog")).SendMessage(button + "Clicked");
		Host.Step();
		// SceneLog.Last() is the scene that the click loaded.
		Assert.Equal(scene, Host.SceneLog.Last());
		Assert.False(isLevelComplete || isLevelFail || ignoreCollision || isNeutral);
	}

	[Fact]
	public void CheckpointsInOrderCountEachOnceAndLastEnablesParking()
	{
		Transform c = Canvas(), level = Obj("Level").transform;
		GameObject group = Obj("CheckPoints", level, false);
		CheckPointsScript cps = group.AddComponent<CheckPointsScript>();
		// Both checkpoint colours share one material, so the test does not depend on the material
		// swap.
		cps.green = cps.orange = new Material();
		group.AddComponent<AudioSource>();
		BoxCollider[] cols = new BoxCollider[3];
		for (int i = 0; i < 3; i++)
		{
			(cols[i] = Add<BoxCollider>("CheckPoint" + i, group.transform)).enabled = false;
			cols[i].gameObject.AddComponent<Animator>().gameObject.AddComponent<Renderer>();
		}
		group.SetActive(true);
		Spot(level, true, false);
		GameObject bus = Bus();
		Add<ScreenShotScript>("SnapShot");
		CarCollisionDetectionScript ccd = bus.AddComponent<CarCollisionDetectionScript>();
		ccd.mainCamera = Obj("MainCamera");
		ccd.windScreen = new Material();
		ccd.starParticles = Obj("StarFX", null, false);
		bus.AddComponent<CarBodyCollisionScript>().checkpointSound = Add<AudioSource>("Ding");
		bus.SetActive(true);
		Host.Step();
		Host.Trigger(bus, cols[0], Enter);
		// The duplicate Enter on the first checkpoint checks that it counts only once. With three
		// checkpoints, starCount ends at 3.
		Host.Trigger(bus, cols[0], Enter);
		Host.Run(0.1f);
		Assert.True(cols[1].enabled);
		Wheels(Enter);
		// "1000" means only the caution image is showing, because the spot is not yet enabled
		// while checkpoints remain.
		Assert.Equal("1000", Ui(c));
		Wheels(Exit);
		Host.Trigger(bus, cols[1], Enter);
		Host.Run(0.1f);
		Host.Trigger(bus, cols[2], Enter);
		Host.Run(0.1f);
		Assert.Equal(3, starCount);
		Wheels(Enter);
		// After the last checkpoint, the same wheel entry shows the parking filler ("0010")
		// instead of the caution.
		Assert.Equal("0010", Ui(c));
		NoErrors();
	}

	[Fact]
	public void FourWheelsParkThenCameraCirclesAndOpensCompleteDialog()
	{
		Transform c = Canvas(), cam = Park(false, 2).transform;
		GameObject bus = GameObject.Find("Bus");
		Host.Run(3f);
		Assert.True(isLevelComplete && ignoreCollision && bus.GetComponent<Rigidbody>().isKinematic);
		// The expected position takes x and z from the reposition point (3, 0, 4) and keeps the
		// bus height of 1.
		Assert.Equal(0, (new Vector3(3, 1, 4) - bus.transform.position).magnitude, 3);
		Assert.Null(GameObject.Find("GamePlay") ?? GameObject.Find("Progressbar") ?? GameObject.Find("Arrow"));
		Host.Run(0.7f);
		Assert.True(cam.gameObject.activeSelf && !bus.transform.Find("Sounds").gameObject.activeSelf);
		Assert.Equal("0000", Ui(c));
		Host.Run(2f);
		// The camera's end point is the bus position plus (-3, 4, -14) rotated 120 degrees about
		// the y axis.
		Vector3 end = bus.transform.position + Quaternion.Euler(0, 120, 0) * new Vector3(-3, 4, -14);
		Assert.Equal(0, (end - cam.position).magnitude, 2);
		Assert.Equal("0001", Ui(c));
		// With board set to false, the spawner creates no children.
		Assert.Equal(0, cam.GetComponent<LevelCompleteCameraScript>().passengerSpawner.transform.childCount);
		NoErrors();
	}

	[Fact]
	public void SpotCautionsUntilEnabledAndWarnsTurnAroundUnlessBusFacesIt()
	{
		Transform c = Canvas();
		GameObject spot = Spot(Obj("Level").transform, true, true), bus = Bus();
		bus.SetActive(true);
		Host.Step();
		Wheels(Enter);
		// The spot was built with checkpoints enabled, so it shows the caution until
		// EnableParkingSpot is sent.
		Assert.Equal("1000", Ui(c));
		Wheels(Exit);
		Assert.Equal("0000", Ui(c));
		spot.SendMessage("EnableParkingSpot");
		bus.transform.eulerAngles = new Vector3(0, 352, 0);
		Wheels(Enter);
		// At a yaw of 352 the turn-around warning shows ("0100"). At 180 the filler shows instead.
		Assert.Equal("0100", Ui(c));
		Wheels(Exit);
		Assert.Equal("0000", Ui(c));
		bus.transform.eulerAngles = new Vector3(0, 180, 0);
		Wheels(Enter);
		Assert.Equal("0010", Ui(c));
		// One wheel leaves and the rest stay, which must hide the filler again.
		Host.Trigger(spot, bus.transform.GetChild(0).GetComponent<BoxCollider>(), Exit);
		Wheels(Stay);
		Assert.Equal("0000", Ui(c));
	}

	[Fact]
	public void LevelCompleteBanksRewardsUnlocksRatesAndSlidesMenuIn()
	{
		Canvas();
		levelNum = 2;
		starCount = 12;
		PlayerPrefs.SetInt("Coins", 100);
		PlayerPrefs.SetInt("Medals", 5);
		PlayerPrefs.SetInt("Rewinds", 1);
		LevelCompleteScript s = Complete(20);
		Host.Step();
		// The stored values are expected to be coins 600, medals 17, rewinds 2, three stars for
		// level 2, and unlocked levels 3.
		Assert.Equal(new[] { 600, 17, 2, 3, 3 }, new[] { "Coins", "Medals", "Rewinds", "Level2Stars", "Unlocked Levels" }.Select(k => PlayerPrefs.GetInt(k)));
		// The rewinds text reads 1 even though the stored count has become 2.
		Assert.Equal("Level 2 600 17 1", string.Join(" ", s.levelText.text, s.levelCoinsText.text, s.starsCountText.text, s.rewindsCountText.text));
		Host.Run(4.5f);
		// After 4.5 seconds, every menu button is expected at x = -238.
		MenuAt(s, -238);
		Assert.True(s.screenShot.gameObject.activeSelf && s.stars.gameObject.activeSelf && s.rateDialog.activeSelf);
		Assert.False(s.transform.Find("Dialog/Sheet").gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void CompletionStarsFallWithTimeAndRecordsNeverGoBackwards()
	{
		Canvas();
		levelNum = 1;
		PlayerPrefs.SetInt("Unlocked Levels", 5);
		// The three dialogs run one after another with times 14.9, 31 and 20, and are expected to
		// earn 3, 1 and 2 stars.
		LevelCompleteScript a = Complete(14.9f);
		Host.Step();
		LevelCompleteScript b = Complete(31);
		Host.Step();
		LevelCompleteScript m = Complete(20);
		Host.Run(4.5f);
		// Skip(1) drops the stars container itself, which GetComponentsInChildren returns first.
		// Passing true includes inactive stars, so "110" reads as two shown and one hidden.
		Assert.Equal("111 110 100", string.Join(" ", new[] { a, m, b }.Select(s => string.Concat(s.stars.GetComponentsInChildren<Transform>(true).Skip(1).Select(x => x.gameObject.activeSelf ? 1 : 0)))));
		Assert.Equal(3, PlayerPrefs.GetInt("Level1Stars"));
		// Level1Stars stays 3 and Unlocked Levels stays 5, because later lower results must not
		// overwrite the records.
		Assert.Equal(5, PlayerPrefs.GetInt("Unlocked Levels"));
		// The rate dialog is not expected for level 1.
		Assert.False(a.rateDialog.activeSelf);
	}

	[Fact]
	public void CompleteDismissAndButtonsThenLevelsLetsNextFuelDrain()
	{
		Host.RegisterScene("Level", () => { Canvas(); Complete(20); });
		Host.LoadScene("Level");
		Host.Run(0.7f);
		LevelCompleteScript s = GameObject.Find("LevelCompleteDialog").GetComponent<LevelCompleteScript>();
		// The dismiss animation must leave the menu at the same x as the normal intro.
		s.DisMissAnimation();
		MenuAt(s, -238);
		Press("NextLevel", "Level");
		// levelNum is checked right after the NextLevel click.
		Assert.Equal(4, levelNum);
		Press("Restart", "Level");
		Press("MainMenu", "MainMenu");
		Press("Levels", "LevelSelection");
		VehicleFuelScript f = Fuel(10);
		Host.Run(1f);
		// With a total of 10 seconds, one second of running leaves the gauge at 0.9.
		Assert.Equal(0.9f, f.fuelImage.fillAmount, 2);
	}

	[Fact]
	public void LevelFailShowsReasonSlidesMenuAndFailedBadge()
	{
		Canvas();
		levelFailedText = "You ran out of fuel";
		LevelFailScript s = Fail();
		Host.Run(2.2f);
		// levelFailedText is a static string that the fail dialog copies into its text.
		Assert.Equal("Level 3 You ran out of fuel", s.levelText.text + " " + s.levelFailedText.text);
		Assert.False(s.gamePlayUI.activeSelf);
		MenuAt(s, -235);
		Assert.True(s.screenShot.gameObject.activeSelf && s.failed.activeSelf);
		// The dialog's own AudioSource is expected to have played exactly once.
		Assert.Equal(1, s.GetComponent<AudioSource>().PlayCount);
		NoErrors();
	}

	[Fact]
	public void LevelFailButtonsRestartOrLeaveAndClearFlags()
	{
		Host.RegisterScene("Level", () =>
		{
			Canvas();
			Fail();
			Obj("CarDestroyedCamera");
			// The bus built by the scene factory gets CarDamageScript and CarControl before it is
			// activated.
			Bus().AddComponent<CarDamageScript>().gameObject.AddComponent<CarControl>().gameObject.SetActive(true);
			Add<InputManager>("InputManager");
		});
		Press("Restart", "Level");
		Host.Step();
		GameObject bus = GameObject.Find("Bus");
		bus.GetComponent<Rigidbody>().velocity = Vector3.forward * 20;
		Host.Collide(bus, Obj("Wall"), Vector3.up);
		// A hit at 20 units per second along forward, with normal up, is expected to leave health
		// at 99.28.
		Assert.Equal(99.28f, bus.GetComponent<CarDamageScript>().health, 3);
		Press("MainMenu", "MainMenu");
		Press("Levels", "LevelSelection");
		// Host.Events is expected to contain a "3 Retry" entry.
		Assert.Contains(Host.Events, e => e.Key == "3 Retry");
	}

	[Fact]
	public void LevelFailSnapshotShowsSavedScreenInItsImage()
	{
		Canvas();
		LevelFailScript s = Fail();
		// The snapshot is 64 by 32, and "/Snap.png" is appended to persistentDataPath.
		s.StartCoroutine(s.TakeSnapshot(64, 32, "/Snap.png"));
		Host.Step();
		Assert.Equal(64, s.screenShot.sprite.texture.width);
		Assert.True(System.IO.File.Exists(Application.persistentDataPath + "/Snap.png"));
		NoErrors();
	}

	[Fact]
	public void FuelRunsOutAndFailsLevel()
	{
		VehicleFuelScript f = Fuel(2);
		// With a total of 2 seconds, the level has not failed at 1.9 seconds but has failed by
		// 2.2.
		Host.Run(1.9f);
		Assert.False(f.levelFailedDialog.activeSelf);
		Host.Run(0.3f);
		Assert.True(f.levelFailedDialog.activeSelf && isLevelFail);
		Assert.Equal("You ran out of fuel", levelFailedText);
	}

	[Fact]
	public void FuelPausesWhileRewindingAndIsOffWhileIgnoringCollision()
	{
		VehicleFuelScript f = Fuel(2);
		isRewinding = true;
		Host.Run(1f);
		isRewinding = false;
		ignoreCollision = true;
		Host.Run(3f);
		// The gauge stays full because time spent rewinding does not drain it, and ignoreCollision
		// turns fuel off entirely.
		Assert.Equal(1f, f.fuelImage.fillAmount);
		// The fuel object and the gauge's background are hidden, and the fail dialog never opens.
		Assert.False(f.gameObject.activeSelf || f.fuelImage.transform.parent.gameObject.activeSelf || f.levelFailedDialog.activeSelf);
	}

	[Fact]
	public void ParkingBoardsEveryPassengerWhileTheCameraCircles()
	{
		Transform c = Canvas();
		PassengerSpawnerScript s = Park(true, 4).passengerSpawner;
		Host.Run(12f);
		Animator[] walkers = s.GetComponentsInChildren<Animator>();
		// Four distinct names show that every passenger spawned once.
		Assert.Equal(4, walkers.Select(a => a.name).Distinct().Count());
		Assert.All(walkers, a => Assert.True(a.GetBool("Walk") && a.transform.localPosition.z > 0));
		// The bus door is expected to be rotated to 90 degrees about y.
		Assert.Equal(90, s.busDoor.transform.localEulerAngles.y, 1);
		Assert.Equal("0001", Ui(c));
		Host.Run(17f);
		GameObject door = Add<PassengerCheckInColliderScript>("CheckIn").gameObject;
		BoxCollider driver = Add<BoxCollider>("Driver");
		foreach (Animator a in walkers)
		{
			// After 17 more seconds, each walker has reached local z = 15.
			Assert.Equal(15, a.transform.localPosition.z, 2);
			Host.Trigger(door, a.GetComponent<BoxCollider>(), Enter);
		}
		Host.Trigger(door, driver, Enter);
		Host.Step();
		// The check-in removes every passenger. The driver collider must still exist, because
		// Unity's bool conversion is false for destroyed objects.
		Assert.True(s.transform.childCount == 0 && driver);
		s.SpawnPassengers();
		Host.Run(8f);
		// SpawnPassengers can run again after boarding and produces four children.
		Assert.Equal(4, s.transform.childCount);
		NoErrors();
	}
}
