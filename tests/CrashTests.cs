/*
 * Drives crash and failure flows end to end. Most tests build a level scene through Level: the ads
 * manager prefab, canvas dialogs, main and hit cameras, and a bus with collision detection and
 * rewind recording. Others build a smaller rig. Each then advances time and checks dialogs,
 * cameras, sounds and the static flags from Constansts. Static usings let the tests call Host
 * helpers such as Run, Step, Collide and Trigger, and the Xunit asserts, without qualification.
 * The fail and rewind flags are statics, so tests that build several scenes in one method call
 * Fresh between rounds.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Constansts;
using static UnityEngine.Host;
using static Xunit.Assert;

public class CrashTests : GameTest
{
	/// <summary>
	/// Handles set by Level; they refer to the scene from the most recent Level call.
	/// </summary>
	Transform bt;
	GameObject bus, cam, hitCam, crashText, gamePlay, fail, video, timer;
	Rigidbody rb;
	WatchVideoDialogScript wv;
	PopupDialogScript pop;
	AudioSource crash;

	/// <summary>
	/// Shorthands: add a component, read activeSelf, create an inactive object, create a tagged
	/// object.
	/// </summary>
	static T A<T>(GameObject g) where T : Component => g.AddComponent<T>();

	static bool On(GameObject g) => g.activeSelf;

	static GameObject Off(string name) => Obj(name, null, false);

	static GameObject Tag(string name, string tag)
	{
		GameObject g = Obj(name);
		g.tag = tag;
		return g;
	}

	void Level()
	{
		// Renamed because Instantiate appends "(Clone)" to the prefab's name.
		Object.Instantiate(Resources.Load("Prefabs/AdsManager")).name = "AdsManager";
		Add<ScreenShotScript>("SnapShot");
		Obj("Parking Point");
		Transform ui = Obj("Canvas").transform;
		gamePlay = Obj("GamePlay", ui);
		fail = Obj("LevelFailDialog", ui, false);
		timer = Obj("CarRecoverTimer", ui, false);
		crashText = Obj("CrashTextImage", ui, false);
		pop = A<PopupDialogScript>(Obj("Popup", ui, false));
		pop.messageText = Add<Text>("Msg", pop.transform);
		video = Obj("WatchVideoDialog", ui, false);
		wv = A<WatchVideoDialogScript>(video);
		wv.dialog = Obj("Dialog", video.transform);
		wv.popupDialog = pop;
		cam = Add<Camera>("Main Camera").gameObject;
		hitCam = Add<Camera>("CarHitCamera").gameObject;
		// Both cameras carry the MainCamera tag; the crash test expects the hit camera to be the
		// active one after a crash.
		cam.tag = hitCam.tag = "MainCamera";
		A<CameraShakeScript>(hitCam).crashText = crashText;
		bus = Off("Policebus");
		bus.tag = "Car";
		bt = bus.transform;
		Obj("COM", bt);
		rb = A<Rigidbody>(bus);
		var cc = A<CarCollisionDetectionScript>(bus);
		cc.mainCamera = cam;
		cc.windScreen = new Material();
		cc.carHit = Add<AudioSource>("Hit", bt);
		cc.carCrash = crash = Add<AudioSource>("Crash", bt);
		cc.canShowHitPoint = true;
		var rw = A<RewindScript>(bus);
		rw.watchVideoDialog = video;
		rw.levelFailDialog = fail;
		cc.rewindScript = wv.rewindScript = rw;
		// The bus is activated only after every field is wired, so its scripts' Awake and OnEnable
		// see the references set.
		bus.SetActive(true);
		// Recording starts here; the rewind test replays the frames recorded from this point on.
		rw.StartRecording();
		Step();
	}

	/// <summary>
	/// Rolls the bus 40 degrees and hits a City-tagged wall at point (10, 0, 0); the hit camera
	/// later turns to face that point.
	/// </summary>
	void Crash()
	{
		bt.eulerAngles = new Vector3(0, 0, 40);
		Collide(bus, Tag("Wall", "City"), new Vector3(10, 0, 0));
	}

	/// <summary>
	/// One second of driving, a crash, then 3.5 s, which is when the tests expect the watch-video
	/// offer to be up.
	/// </summary>
	void CrashToOffer()
	{
		Level();
		Run(1);
		Crash();
		Run(3.5f);
	}

	/// <summary>
	/// Resets the host and clears the static fail and rewind flags, which would otherwise carry
	/// over from the previous round.
	/// </summary>
	static void Fresh()
	{
		Host.Reset();
		isLevelFail = isRewinding = false;
	}

	/// <summary>
	/// Everything the shooting script references is attached before the gangster is activated. The
	/// Eye collider is what the run-over test triggers against.
	/// </summary>
	static ShootigScript Gunman(Transform parent, bool always)
	{
		GameObject man = Obj("Gangster", parent, false);
		A<Animator>(man);
		var s = A<ShootigScript>(man);
		s.alwaysFire = always;
		GameObject gun = Obj("Gun", man.transform);
		s.gunAnimator = A<Animator>(gun);
		A<BoxCollider>(gun).enabled = false;
		A<Rigidbody>(gun);
		Obj("MuzzleFlash", gun.transform);
		s.gunSound = Add<AudioSource>("Sound", man.transform);
		s.spot = Obj("Spot", man.transform);
		s.colliderObj = Add<BoxCollider>("Eye", man.transform).gameObject;
		man.SetActive(true);
		return s;
	}

	/// <summary>
	/// With the bus tilted 30/30 and a zero contact point, the wall hit does not fail the level.
	/// Rolled to 40, the bus fails with "Bus crashed", plays the crash sound once and hides the
	/// gameplay UI. Within 0.05 s the hit camera replaces the main one and the bus is kinematic. By
	/// 1.85 s the hit camera is at x 19.7, facing the hit point, with the crash text gone. By 3.55
	/// s the rewind offer shows without the fail dialog.
	/// </summary>
	[Fact]
	public void TippedBusCrashShowsHitCameraThenOffersRewind()
	{
		Level();
		rb.velocity = Vector3.forward * 10;
		Run(1);
		bt.eulerAngles = new Vector3(30, 0, 30);
		Collide(bus, Tag("Wall", "City"), Vector3.zero);
		False(isLevelFail);
		Crash();
		Equal("Bus crashed", levelFailedText);
		True(isLevelFail && crash.PlayCount == 1 && !On(gamePlay));
		Run(0.05f);
		True(On(hitCam) && !On(cam) && On(crashText) && rb.isKinematic);
		Run(1.8f);
		Transform h = hitCam.transform;
		Equal(19.7f, h.position.x, 2);
		True(Vector3.Dot(h.forward, (new Vector3(10, 0, 0) - h.position).normalized) > 0.999f);
		False(On(crashText) || On(video));
		Run(1.7f);
		True(On(video) && !On(fail));
		NoErrors();
	}

	/// <summary>
	/// The victims come in turn. A cow and a policeman are hit by collision, with the animator on
	/// the parent Victim. A policeman and a prisoner are entered as triggers, with the animator on
	/// the child. Each marks the animator Dead and opens the fail dialog with no rewind offer. Only
	/// the cow round checks that Victim is retagged CarIgnoreObjects and the collider removed.
	/// </summary>
	[Fact]
	public void RunOverAnimalCopPrisonerFailsWithoutRewind()
	{
		string[] texts = { "You killed an Animal", "You killed the cop", "You killed the Cop", "You ran over the Prisoner" };
		for (int i = 0; i < 4; i++)
		{
			Fresh();
			Level();
			GameObject v = Obj("Victim"), c = Obj(new[] { "Cow", "Policeman", "Policeman", "Prisoner" }[i], v.transform);
			var box = A<BoxCollider>(c);
			var a = A<Animator>(i < 2 ? v : c);
			if (i == 0)
			{
				c.tag = "Animal";
				A<AnimalScript>(v);
			}
			if (i < 2)
				Collide(bus, c, Vector3.zero);
			else
				Trigger(bus, box, TriggerPhase.Enter);
			Run(4);
			True(a.GetBool("Dead") && On(fail) && !On(video));
			True(i > 0 || v.tag == "CarIgnoreObjects" && !c.GetComponent<BoxCollider>());
			Equal(texts[i], levelFailedText);
			NoErrors();
		}
	}

	/// <summary>
	/// One saved rewind turns falling into water into a recoverable fail. The look-at camera turns
	/// on and the level fails without the crash sound. About 2 s later, follow is back, the fail
	/// flag is clear and no video offer shows. A later crash still plays the sound once.
	/// </summary>
	[Fact]
	public void WaterStopsCameraThenSavedRewindRestartsItAndCrashSounds()
	{
		Level();
		PlayerPrefs.SetInt("Rewinds", 1);
		var look = A<LookAtTargetScript>(cam);
		look.enabled = false;
		var follow = A<CamSmoothFollowScript>(cam);
		A<TopViewCameraScript>(cam);
		A<CameraOrbitScript>(cam);
		A<CameraManager>(cam).windScreen = new Material();
		Step();
		Trigger(bus, Add<BoxCollider>("Water", Obj("River").transform), TriggerPhase.Enter);
		True(look.enabled && isLevelFail && crash.PlayCount == 0);
		Run(2.1f);
		True(!look.enabled && follow.enabled && !isLevelFail && !On(video));
		Crash();
		Equal(1, crash.PlayCount);
		NoErrors();
	}

	[Fact]
	public void WatchVideoRewindsThenSavedRewindIsSpent()
	{
		Level();
		// 600 steps record the bus moving 0.1 along z per step, to z 59.9, with the camera 10
		// behind.
		for (int i = 0; i < 600; i++)
		{
			bt.position = new Vector3(0, 0, i * 0.1f);
			cam.transform.position = new Vector3(0, 5, i * 0.1f - 10);
			Step();
		}
		rb.angularVelocity = Vector3.up;
		Crash();
		Run(3.5f);
		wv.YesClicked();
		True(isRewinding && !On(hitCam) && On(cam));
		float z = 59.9f;
		// Rewinding must move the bus back without ever going forward; the 1000-step cap ends the
		// loop if rewinding never stops.
		for (int i = 0; i < 1000 && isRewinding; i++)
		{
			Step();
			True(bt.position.z <= z);
			z = bt.position.z;
		}
		// It stops near z 30, with the camera still exactly 10 behind, as it was recorded.
		InRange(z, 29.5f, 30.5f);
		Equal(z - 10, cam.transform.position.z, 3);
		True(bt.eulerAngles == Vector3.zero && rb.angularVelocity == Vector3.zero && rb.velocity == Vector3.zero);
		// After rewinding, the bus is upright, at rest and not kinematic, neutral, with the
		// recover timer shown; 5.1 s later both flags clear.
		True(!isLevelFail && isNeutral && !rb.isKinematic && On(timer));
		Run(5.1f);
		False(isNeutral || On(timer));
		// With two saved rewinds, the next crash rewinds without the video dialog and spends one,
		// leaving 1.
		PlayerPrefs.SetInt("Rewinds", 2);
		Run(1);
		Crash();
		Run(3.5f);
		True(isRewinding && !On(video) && PlayerPrefs.GetInt("Rewinds") == 1);
		NoErrors();
	}

	/// <summary>
	/// Three routes to the fail dialog after the rewind offer. With no network, and with no ad
	/// fill, Yes opens a popup ("Network" or "no videos") that OK dismisses. The third route is Not
	/// Now, checked after a second.
	/// </summary>
	[Fact]
	public void NoNetworkNoVideoOrNotNowFailsLevel()
	{
		for (int i = 0; i < 3; i++)
		{
			Fresh();
			CrashToOffer();
			// Only the first round forces NotReachable; the other rounds reassign the current
			// value.
			Reachability = i == 0 ? NetworkReachability.NotReachable : Reachability;
			NoAds = NoFill = i == 1;
			if (i < 2)
			{
				wv.YesClicked();
				True(On(pop.gameObject) && !On(video) && !On(fail));
				Contains(i == 0 ? "Network" : "no videos", pop.messageText.text);
				pop.OKClicked();
			}
			else
			{
				wv.NotNowClicked();
				Run(1);
			}
			True(On(fail) && !On(pop.gameObject) && !On(video) && !isRewinding);
			NoErrors();
		}
	}

	[Fact]
	public void GunmanShootsBusInSightUntilBlastFailsLevel()
	{
		Level();
		bt.position = new Vector3(3, 0, 10);
		var wall = Add<BoxCollider>("Wall").transform;
		wall.position = new Vector3(1.5f, 0, 5);
		A<BoxCollider>(bus);
		A<CarBlastScript>(bus);
		Obj("LevelFailedCameraPos", bt);
		var body = Add<MeshRenderer>("Busbody", bt);
		body.material = new Material();
		Transform wheels = Obj("Wheels", bt).transform, l = Add<WheelAlignment>("WheelL", wheels).transform;
		var vh = A<VehicleHealthScript>(Off("VehicleHealthScript"));
		vh.healthImage = Add<Image>("Fill", Off("HealthBar").transform);
		vh.healthImage.fillAmount = 1;
		vh.cam = A<CameraShakeScript>(Off("FailCam")).transform;
		vh.fireParticles = Off("Fire").transform;
		vh.blastSound = Add<AudioSource>("Blast");
		vh.thingsToHodeOnBlast = new[] { Obj("Hud") };
		vh.levelFailedDialog = fail;
		vh.gameObject.SetActive(true);
		var man = Gunman(null, false);
		// The gunman stands at the origin, and the wall at (1.5, 0, 5) lies on his line to the bus
		// at (3, 0, 10). So three seconds pass without a shot.
		Run(3);
		Equal(0, man.gunSound.PlayCount);
		// Step runs after each iteration; the wall is up only at i = 2 and 5. These gaps plus the
		// next quarter second are expected to give exactly four shots.
		for (int i = 0; i < 8; i++, Step())
			wall.gameObject.SetActive(i % 3 == 2);
		Run(0.25f);
		Equal(4, man.gunSound.PlayCount);
		wall.gameObject.SetActive(true);
		Run(3);
		wall.gameObject.SetActive(false);
		// Health is cut to 0.02, so the shots in the next 6 s empty it and set off the blast.
		vh.healthImage.fillAmount = 0.02f;
		Run(6);
		// The blast expects the bus untagged, fire and fail camera on, and the main camera off.
		// The wheels are detached, the bus has y velocity 250 and the left wheel moves toward -x.
		// The body turns black, the blast plays once and the fail dialog shows.
		True(man.gunSound.PlayCount >= 4 && bus.tag == "Untagged" && On(vh.fireParticles.gameObject) && On(vh.cam.gameObject) && !On(cam));
		True(wheels.childCount == 0 && rb.velocity.y == 250f && l.GetComponent<Rigidbody>().velocity.x < -0.12f);
		True(body.material.color == Color.black && vh.blastSound.PlayCount == 1 && On(fail));
		Contains("Gangsters", levelFailedText);
		NoErrors();
	}

	/// <summary>
	/// Two always-firing gangsters are each run down by trigger, which kills and retags them. Once
	/// both are gone, the parking spot shows, the group is empty and gameplay UI is hidden without
	/// a level fail. Two seconds later the objective dialog has typed its park message.
	/// </summary>
	[Fact]
	public void GangstersRunOverThenParkObjective()
	{
		Level();
		var od = A<ObjectiveDialogScript>(Off("ObjectiveDialog"));
		Transform t = od.transform;
		od.dialog = Obj("Dialog", t);
		od.bg = Obj("Bg", t);
		od.objText = Add<Text>("Text", t);
		od.okButton = Obj("Ok", t);
		od.autoType = A<AutoType>(od.gameObject);
		od.gameplayUI = gamePlay;
		od.busDoor = Obj("Door").transform;
		od.gameObject.SetActive(true);
		GameObject group = Off("Gangsters");
		var gs = A<GangstersScript>(group);
		gs.objDialog = od;
		gs.parkingSpot = Obj("Spot");
		var men = new[] { Gunman(group.transform, true), Gunman(group.transform, true) };
		group.SetActive(true);
		Run(3);
		foreach (var man in men)
		{
			False(On(gs.parkingSpot));
			Trigger(bus, man.colliderObj.GetComponent<BoxCollider>(), TriggerPhase.Enter);
			True(man.GetComponent<Animator>().GetBool("Dead") && man.tag == "CarIgnoreObjects");
			Run(2.1f);
		}
		True(On(gs.parkingSpot) && group.transform.childCount == 0 && !On(gamePlay) && !isLevelFail);
		Run(2);
		Equal("Now Park the bus on the Sopt", od.objText.text);
		NoErrors();
	}

	/// <summary>
	/// One wheel stays grounded while the other leaves the ground. The hint animates only after 3 s
	/// airborne and stops as soon as the wheel lands. It stays off after 3.9 s airborne once the
	/// level has failed.
	/// </summary>
	[Fact]
	public void OffGroundHintShowsInThirdSecondOnly()
	{
		var off = A<VehicleOffGroundScript>(Off("Bus"));
		var w = Add<WheelCollider>("W1");
		off.wheels = new[] { Add<WheelCollider>("W0"), w };
		var hint = Add<Animator>("Rewind");
		off.rewindButton = hint.gameObject;
		bool H() => hint.GetBool("Animate");
		off.gameObject.SetActive(true);
		w.isGrounded = false;
		Run(2.9f);
		False(H());
		Run(0.2f);
		True(H());
		w.isGrounded = true;
		Step();
		False(H());
		w.isGrounded = false;
		Run(2.9f);
		isLevelFail = true;
		Run(1);
		False(H());
	}

	/// <summary>
	/// "Sfx" is stored before the bus is activated, so the value is in place when the sound script
	/// starts; the Sounds child begins inactive.
	/// </summary>
	static SoundScript Sound(int sfx)
	{
		PlayerPrefs.SetInt("Sfx", sfx);
		var s = A<SoundScript>(Off("Policebus"));
		Transform t = s.transform;
		s.onSound = Add<AudioSource>("On", t);
		s.offSound = Add<AudioSource>("Off", t);
		s.rearLeft = Add<WheelCollider>("RL", t);
		s.rearRight = Add<WheelCollider>("RR", t);
		Obj("Sounds", t, false);
		Obj("Skid Sound AudioSource", t);
		s.gameObject.SetActive(true);
		Step();
		return s;
	}

	/// <summary>
	/// Rear rpm 500 and 700 with throttle give on-pitch 1.3 and off-pitch 1.05. After ChangeGear
	/// the on-pitch drops to 1.1, the on-sound is muted and the off-sound is at 0.4. 0.2 s later
	/// the off-sound sits at pitch 1.2 and volume 0. 180 idle steps at rpm 0 bring on-pitch to 0.8.
	/// EnableSounds shows Sounds only when Sfx is 0.
	/// </summary>
	[Fact]
	public void EngineSoundPitchGearChangeAndEnableSounds()
	{
		var s = Sound(0);
		s.rearLeft.rpm = 500;
		s.rearRight.rpm = 700;
		s.InputValues(1, true);
		Equal(1.3f, s.onSound.pitch, 3);
		Equal(1.05f, s.offSound.pitch, 3);
		True(s.onSound.volume > 0.51f && s.offSound.volume == 0f);
		s.ChangeGear();
		s.InputValues(1, true);
		Equal(1.1f, s.onSound.pitch, 3);
		True(s.onSound.volume == 0f && s.offSound.volume == 0.4f);
		Run(0.2f);
		True(s.offSound.pitch == 1.2f && s.offSound.volume == 0f);
		s.rearLeft.rpm = s.rearRight.rpm = 0;
		for (int i = 0; i < 180; i++)
		{
			s.InputValues(0, false);
			Step();
		}
		Equal(0.8f, s.onSound.pitch, 3);
		True(s.onSound.volume < 0.07f && s.offSound.volume == 0.25f);
		s.SendMessage("EnableSounds");
		True(On(s.transform.Find("Sounds").gameObject));
		Host.Reset();
		Transform t = Sound(1).transform;
		t.SendMessage("EnableSounds");
		False(On(t.Find("Sounds").gameObject));
		NoErrors();
	}

	/// <summary>
	/// The destroyed-car camera exists before Level. A hit at speed 20 with health 0.5 sets
	/// Constants.isGameOver, shows fire, fails the level and plays the crash sound once. By 4.5 s
	/// that camera sits 6 behind and 3 above the hit camera, with the fail dialog up. After another
	/// 0.6 s the boom text shows and the bus is gone.
	/// </summary>
	[Fact]
	public void CarDamageFailsLevelAndMovesWreckCamera()
	{
		GameObject dc = Obj("CarDestroyedCamera"), boom = Off("Boom");
		A<CarDestroyedCameraScript>(dc);
		A<CameraShakeScript>(dc).crashText = boom;
		Level();
		var dmg = A<CarDamageScript>(bus);
		dmg.fireParticles = Off("Fire");
		dmg.destroyedCar = Off("Wreck");
		dmg.health = 0.5f;
		rb.velocity = Vector3.forward * 20;
		Collide(bus, Tag("Wall", "City"), new Vector3(10, 1, 0));
		True(Constants.isGameOver && On(dmg.fireParticles) && isLevelFail && crash.PlayCount == 1);
		Run(4.5f);
		True(On(dc) && On(fail) && !On(boom));
		Transform h = hitCam.transform;
		True((h.position - h.forward * 6 + Vector3.up * 3 - dc.transform.position).magnitude < 0.05f);
		Run(0.6f);
		True(On(boom) && !On(bus));
		NoErrors();
	}

	[Fact]
	public void CarLightsFollowPedalsAndWheelSpin()
	{
		Add<AudioSource>("ButtonSound");
		A<CarControl>(Tag("Car", "Car"));
		Add<InputManager>("InputManager");
		GameObject light = Off("Light");
		var rend = A<MeshRenderer>(light);
		var cl = A<CarLightsScript>(light);
		Material idle = cl.idleBacklightMaterial = new Material(), brake = cl.brakeBacklightMaterial = new Material();
		Material rev = cl.reverseBacklightMaterial = new Material(), broken = cl.brokenBacklightMaterial = new Material();
		cl.wheelCollider = Add<WheelCollider>("Wheel");
		light.SetActive(true);
		// Each tuple gives the Vertical axis, Jump axis and wheel rpm, then the backlight expected
		// after one step. Throttle against the wheel's spin, or Jump, shows brake. Reverse input
		// with backward spin shows reverse. Otherwise the light is idle.
		foreach (var (v, jump, rpm, m) in new[] { (1, 0, -5, brake), (1, 0, 5, idle), (-1, 0, 5, brake), (-1, 0, -5, rev), (0, 1, 5, brake), (0, 0, 5, idle) })
		{
			SetAxis("Vertical", v);
			SetAxis("Jump", jump);
			cl.wheelCollider.rpm = rpm;
			Step();
			Same(m, rend.material);
		}
		cl.LightBroke();
		Step();
		Same(broken, rend.material);
		NoErrors();
	}
}
