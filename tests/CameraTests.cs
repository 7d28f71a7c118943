/*
 * Exercises the game's camera scripts and a few scene helpers against the engine host: each test
 * builds a small scene, advances frames with Host.Step or Host.Run, and checks transforms, enabled
 * flags and material values. Rig is the shared setup. It builds a bus with a Rigidbody, a COM
 * child and three named view anchors, plus a main camera carrying whichever scripts a test passes.
 * Manager adds CameraManager and a hidden pause dialog on top of Rig. The fields car and com are
 * written by Rig, so Drive and every check relative to com need Rig to have run first.
 */
using System;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
	/// <summary>
	/// Pause dialog built by Manager, created inactive; the Escape tests read whether it is shown.
	/// </summary>
	GameObject dialog;
	/// <summary>
	/// Set by every Rig call, so Drive and the com-relative checks act on the most recent rig.
	/// </summary>
	Transform car, com;
	/// <summary>
	/// Local anchor offsets on the bus; the wheel anchor reuses the cockpit offset negated, (0, -2,
	/// -1), so the three views sit at distinct points.
	/// </summary>
	static readonly Vector3 Cockpit = new Vector3(0, 2, 1), Bonnet = new Vector3(0, 1.5f, 4);

	static void Near(Vector3 want, Vector3 got, float tol = 0.05f)
	{
		// Passes when the vectors are closer than tol (0.05 by default); the message shows both
		// vectors when it fails.
		Assert.True((want - got).magnitude < tol, want + " " + got);
	}

	static void Faces(Transform t, Vector3 p)
	{
		// The cosine must exceed 0.999, so t.forward may be at most about 2.6 degrees off the
		// direction to p.
		Assert.True(Vector3.Dot(t.forward, (p - t.position).normalized) > 0.999f);
	}

	// The bus tagged "Car" with COM and view anchors, and a main camera with the given scripts.
	GameObject Rig(params Type[] scripts)
	{
		car = Obj("Bus").transform;
		car.tag = "Car";
		car.gameObject.AddComponent<Rigidbody>();
		// With the bus off the origin, a camera that never moves cannot pass the position checks.
		car.position = new Vector3(5, 0, 20);
		com = Obj("COM", car).transform;
		// COM is one unit above the bus origin, so com.position starts at (5, 1, 20).
		com.localPosition = Vector3.up;
		Obj("CockpitCamera", car).transform.localPosition = Cockpit;
		Obj("BonnetCamera", car).transform.localPosition = Bonnet;
		Obj("WheelCamera", car).transform.localPosition = -Cockpit;
		GameObject cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		// Scripts are added in the given order; the CameraControl test relies on that order when
		// it indexes GetComponents.
		foreach (Type t in scripts)
			cam.AddComponent(t);
		return cam;
	}

	CameraManager Manager()
	{
		// Every MonoBehaviour on the camera except CamSmoothFollowScript is switched off, so the
		// manager starts from the follow view. The pause dialog starts inactive and gets a fresh
		// windscreen material, and one Host.Step runs the first frame before the manager is
		// returned.
		GameObject cam = Rig(typeof(CamSmoothFollowScript), typeof(TopViewCameraScript), typeof(LookAtTargetScript), typeof(CameraOrbitScript));
		foreach (Component c in cam.GetComponents(typeof(MonoBehaviour)))
			((MonoBehaviour)c).enabled = c is CamSmoothFollowScript;
		dialog = Obj("PauseDialog", null, false);
		dialog.AddComponent<PauseDialogScript>();
		CameraManager m = cam.AddComponent<CameraManager>();
		m.pauseDialog = dialog;
		m.windScreen = new Material();
		Host.Step();
		return m;
	}

	/// <summary>
	/// One touch at x 640 and height y with the given per-frame delta; the orbit tests show a drag
	/// at height 100 is ignored while one at 500 counts.
	/// </summary>
	static void Drag(float y, float dx, float dy)
	{
		Host.SetTouches(new Touch { position = new Vector2(640, y), deltaPosition = new Vector2(dx, dy) });
	}

	/// <summary>
	/// Moves the bus by velocity/60 before each step, i.e. 60 steps per simulated second: Drive(4,
	/// (10, 0, 0)) makes 240 steps and carries the bus 40 units along x.
	/// </summary>
	void Drive(float seconds, Vector3 velocity)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			car.position += velocity / 60;
			Host.Step();
		}
	}

	/// <summary>
	/// Expected views: 2 parents the camera to the bus at the cockpit anchor with windscreen alpha
	/// 0.05, 1 detaches it above COM, and 5 parents it at the wheel anchor with follow off.
	/// </summary>
	[Fact]
	public void ShowCameraTypeSetsCockpitThenTopView()
	{
		Transform t = Manager().transform;
		GameObject cam = GameObject.Find("Main Camera");
		cam.SendMessage("ShowCameraType", 2);
		Assert.Same(car, t.parent);
		Near(Cockpit, t.localPosition);
		Assert.Equal(0.05f, t.GetComponent<CameraManager>().windScreen.color.a, 3);
		cam.SendMessage("ShowCameraType", 1);
		// The top-view position is checked only after a step, because it is applied during the
		// frame.
		Host.Step();
		Assert.Null(t.parent);
		Near(com.position + Vector3.up * 10, t.position);
		// From the top view (1), a switch to 0, 3, 8 or 5 must each turn the top-view script off
		// again.
		foreach (int view in new[] { 0, 3, 8, 5 })
		{
			cam.SendMessage("ShowCameraType", 1);
			cam.SendMessage("ShowCameraType", view);
			Assert.False(t.GetComponent<TopViewCameraScript>().enabled);
		}
		// Going 0 then 5 checks the wheel view from a non-top view: parented at (0, -2, -1) with
		// follow off.
		cam.SendMessage("ShowCameraType", 0);
		cam.SendMessage("ShowCameraType", 5);
		Assert.Same(car, t.parent);
		Near(-Cockpit, t.localPosition);
		Assert.False(t.GetComponent<CamSmoothFollowScript>().enabled);
		NoErrors();
	}

	/// <summary>
	/// Starting from follow, ChangeCamera steps through top view, cockpit, bonnet and back to
	/// follow; the bonnet view leaves the windscreen alpha at 1.
	/// </summary>
	[Fact]
	public void ChangeCameraCyclesTopCockpitBonnetFollow()
	{
		CameraManager m = Manager();
		m.SendMessage("ChangeCamera");
		Assert.True(m.GetComponent<TopViewCameraScript>().enabled);
		m.SendMessage("ChangeCamera");
		Assert.False(m.GetComponent<TopViewCameraScript>().enabled);
		Near(Cockpit, m.transform.localPosition);
		m.SendMessage("ChangeCamera");
		Assert.Same(car, m.transform.parent);
		Near(Bonnet, m.transform.localPosition);
		Assert.Equal(1f, m.windScreen.color.a);
		m.SendMessage("ChangeCamera");
		Assert.Null(m.transform.parent);
		Assert.True(m.GetComponent<CamSmoothFollowScript>().enabled);
		NoErrors();
	}

	/// <summary>
	/// Here view 3 is the bonnet view. StopCamera detaches the camera and keeps it aimed at the bus
	/// as it moves 20 and 30 units away. StartCamera must turn the look-at script off and reattach
	/// the camera at the bonnet anchor.
	/// </summary>
	[Fact]
	public void StopCameraLooksAtBusAndStartCameraRestoresView()
	{
		CameraManager m = Manager();
		m.ShowCameraType(3);
		m.SendMessage("StopCamera");
		Assert.Null(m.transform.parent);
		car.position += new Vector3(20, 0, 30);
		Host.Step();
		Faces(m.transform, car.position);
		m.SendMessage("StartCamera");
		Assert.False(m.GetComponent<LookAtTargetScript>().enabled);
		Assert.Same(car, m.transform.parent);
		Near(Bonnet, m.transform.localPosition);
		NoErrors();
	}

	[Fact]
	public void EscapePausesThenResumesAtTheScaleBefore()
	{
		Manager();
		// A scale other than 1 shows the second Escape restores the saved value, not a default.
		Time.timeScale = 0.1f;
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.True(dialog.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.False(dialog.activeSelf);
		Assert.Equal(0.1f, Time.timeScale);
	}

	/// <summary>
	/// Each case sets one condition that must block the pause; the dialog stays hidden and the time
	/// scale stays 1.
	/// </summary>
	[Fact]
	public void EscapeIgnoredWhenFailedCompleteRewindingOrKinematic()
	{
		Manager();
		Action[] cases = { () => Constansts.isLevelFail = true, () => Constansts.isLevelComplete = true, () => Constansts.isRewinding = true, () => car.GetComponent<Rigidbody>().isKinematic = true };
		foreach (Action set in cases)
		{
			// The three static flags are cleared before each case, so only the one set next is in
			// force; the kinematic case comes last and is not undone.
			Constansts.isLevelFail = Constansts.isLevelComplete = Constansts.isRewinding = false;
			set();
			Host.PressKey(KeyCode.Escape);
			Host.Step();
			Assert.False(dialog.activeSelf);
			Assert.Equal(1f, Time.timeScale);
		}
	}

	/// <summary>
	/// View 8 turns the orbit script on, and ChangeCamera goes from it to follow. Object.Destroy
	/// only takes effect at the end of a frame, hence the step before the last ChangeCamera. With
	/// no bus, that ChangeCamera must leave the top view off.
	/// </summary>
	[Fact]
	public void ViewRulesOrbitThenBackToFollowAndNoBusNoChange()
	{
		CameraManager m = Manager();
		m.ShowCameraType(8);
		Assert.True(m.GetComponent<CameraOrbitScript>().enabled);
		m.ChangeCamera();
		Assert.False(m.GetComponent<CameraOrbitScript>().enabled);
		Assert.True(m.GetComponent<CamSmoothFollowScript>().enabled);
		UnityEngine.Object.Destroy(car.gameObject);
		Host.Step();
		m.ChangeCamera();
		Host.Step();
		Assert.False(m.GetComponent<TopViewCameraScript>().enabled);
		NoErrors();
	}

	/// <summary>
	/// After 4 s at 10 units/s along x, the camera must trail 10 behind and 5 above COM, looking at
	/// a point 2.5 above it. The script is then turned off while the bus jumps 50 back along z.
	/// After 3 s with no further travel, the camera must settle at (0, 5, -10) from COM, behind the
	/// bus's +z forward.
	/// </summary>
	[Fact]
	public void CamSmoothFollowChasesBehindTravel()
	{
		CamSmoothFollowScript f = Rig(typeof(CamSmoothFollowScript)).GetComponent<CamSmoothFollowScript>();
		Host.Step();
		f.EnableCamera(true);
		Drive(4, new Vector3(10, 0, 0));
		Near(com.position + new Vector3(-10, 5, 0), f.transform.position, 0.1f);
		Faces(f.transform, com.position + Vector3.up * 2.5f);
		f.enabled = false;
		car.position += new Vector3(0, 0, -50);
		Host.Step();
		f.enabled = true;
		Host.Run(3);
		Near(com.position + new Vector3(0, 5, -10), f.transform.position, 0.1f);
	}

	/// <summary>
	/// With the bus yawed 30 degrees and moving, the camera sits 10 above COM and looks straight
	/// down. Its up vector follows the bus's forward.
	/// </summary>
	[Fact]
	public void TopViewLooksDownFromAboveCom()
	{
		Transform t = Rig(typeof(TopViewCameraScript)).transform;
		car.eulerAngles = new Vector3(0, 30, 0);
		Drive(0.1f, new Vector3(30, 0, 0));
		Near(com.position + Vector3.up * 10, t.position);
		Near(-Vector3.up, t.forward);
		Near(car.forward, t.up);
	}

	[Fact]
	public void CameraOrbitDragsAroundCom()
	{
		CameraOrbitScript o = Rig(typeof(CameraOrbitScript)).GetComponent<CameraOrbitScript>();
		o.xspeed = o.yspeed = 1;
		Drag(500, 100, -100);
		Host.Step();
		// From start angles pitch 25 and yaw 35, deltas of 100 and -100 at speed 1 move each angle
		// by 2 degrees, to (27, 37), ten units from COM.
		Near(com.position + Quaternion.Euler(27, 37, 0) * new Vector3(0, 0, -10), o.transform.position);
		Faces(o.transform, com.position);
	}

	/// <summary>
	/// Mouse X of 1 over 3/60 s must yaw the orbit 15 degrees around COM at distance 10.
	/// </summary>
	[Fact]
	public void RccOrbitTurnsWithMouse()
	{
		RCCCameraOrbit o = Rig(typeof(RCCCameraOrbit)).GetComponent<RCCCameraOrbit>();
		o.target = com;
		Host.SetAxis("Mouse X", 1);
		Host.Run(3 / 60f);
		Near(com.position + Quaternion.Euler(0, 15, 0) * new Vector3(0, 0, -10), o.transform.position);
		Faces(o.transform, com.position);
	}

	[Fact]
	public void OrbitsClampPitchIgnoreLowTouchesAndStopWhenOff()
	{
		CameraOrbitScript o = Rig(typeof(CameraOrbitScript), typeof(RCCCameraOrbit)).GetComponent<CameraOrbitScript>();
		RCCCameraOrbit r = o.GetComponent<RCCCameraOrbit>();
		r.enabled = false;
		o.xspeed = o.yspeed = 1;
		Drag(100, 500, 0);
		Host.Step();
		// The drag at height 100 is ignored, so the view keeps its start pitch 25 and yaw 35.
		Near(Quaternion.Euler(25, 35, 0) * Vector3.forward, o.transform.forward);
		Drag(500, 0, -9000);
		Host.Step();
		// A -9000 drag would overshoot, so the pitch must stop at the 80-degree limit.
		Vector3 top = Quaternion.Euler(80, 35, 0) * Vector3.forward;
		Near(top, o.transform.forward);
		o.enabled = false;
		r.enabled = true;
		r.target = com;
		// RCCCameraOrbit takes over from the same pose, and a large negative Mouse Y must not push
		// it past 80 either.
		Host.SetAxis("Mouse Y", -100);
		Host.Step();
		Near(top, r.transform.forward);
		// After EnableOrbitCam(false), mouse input must leave the view unchanged.
		r.EnableOrbitCam(false);
		Host.SetAxis("Mouse X", 1);
		Host.Step();
		Near(top, r.transform.forward);
	}

	/// <summary>
	/// With the bus yawed 90 its forward is +x, so after 5 s the camera rests 10 behind along -x
	/// and 5 above COM.
	/// </summary>
	[Fact]
	public void SmoothFollowSitsBehindBusHeading()
	{
		SmoothFollow f = Rig(typeof(SmoothFollow)).GetComponent<SmoothFollow>();
		f.target = com;
		car.eulerAngles = new Vector3(0, 90, 0);
		Host.Run(5);
		Near(com.position + new Vector3(-10, 5, 0), f.transform.position);
		Faces(f.transform, com.position);
	}

	/// <summary>
	/// The camera is inactive while it is configured, so the assert right after SetActive(true)
	/// shows the field of view is set on enable, before any step. The first step snaps the camera
	/// to within 0.5 of the bus. Five seconds later it has eased to the bus position plus the
	/// offset.
	/// </summary>
	[Fact]
	public void DungeonCameraSetsFovOnEnableSnapsOnStartThenFollows()
	{
		GameObject cam = Rig();
		cam.SetActive(false);
		DungeonCamera d = cam.AddComponent<DungeonCamera>();
		d.target = car.gameObject;
		d.offset = new Vector3(0, 5, -10);
		d.fieldOfView = 40;
		d.damping = 2;
		cam.SetActive(true);
		Assert.Equal(40f, cam.GetComponent<Camera>().fieldOfView);
		Host.Step();
		Near(car.position, cam.transform.position, 0.5f);
		Host.Run(5);
		Near(car.position + d.offset, cam.transform.position);
		Faces(cam.transform, car.position);
	}

	/// <summary>
	/// The shake runs for shakeDuration 0.5 s, about 30 of the 60 frames at 60 steps per second,
	/// hence the 29 to 31 window. No frame may move the lens more than about 0.7 from its local
	/// home.
	/// </summary>
	[Fact]
	public void CameraShakeWithAssignedTransformShakesForItsDuration()
	{
		GameObject hit = Obj("HitCamera", null, false);
		Transform lens = Obj("Lens", hit.transform).transform;
		Vector3 home = lens.localPosition = new Vector3(1, 2, 3);
		CameraShakeScript s = hit.AddComponent<CameraShakeScript>();
		s.camTransform = lens;
		s.shakeDuration = 0.5f;
		hit.SetActive(true);
		hit.SendMessage("ShakeCamera");
		int moved = 0;
		for (int i = 0; i < 60; i++)
		{
			Vector3 was = lens.localPosition;
			Host.Step();
			if (lens.localPosition != was)
				moved++;
			Near(home, lens.localPosition, 0.7001f);
		}
		Assert.InRange(moved, 29, 31);
	}

	[Fact]
	public void CamSmoothLookAtTurnsToBus()
	{
		CamSmoothLookAt l = Rig(typeof(CamSmoothLookAt)).GetComponent<CamSmoothLookAt>();
		l.target = car;
		l.transform.position = new Vector3(0, 5, 0);
		Host.Run(3);
		Near(new Vector3(0, 5, 0), l.transform.position);
		Faces(l.transform, car.position);
	}

	[Fact]
	public void CameraControlSwitchCyclesOneScriptAtATime()
	{
		GameObject cam = Rig(typeof(CamSmoothFollowScript), typeof(CamFixTo), typeof(CamSmoothLookAt), typeof(CamSmoothLookAtFromPos), typeof(DungeonCamera));
		Component[] views = cam.GetComponents(typeof(MonoBehaviour));
		((DungeonCamera)views[4]).target = car.gameObject;
		((DungeonCamera)views[4]).fieldOfView = 30;
		// Indexes 1 to 4 are turned off, so only the follow script at index 0 starts on.
		for (int i = 1; i < 5; i++)
			((MonoBehaviour)views[i]).enabled = false;
		CameraControl c = cam.AddComponent<CameraControl>();
		c.numOfCamerasScripts = 6;
		Host.Step();
		// After the n-th switch only script n % 5 is on, so the fifth switch returns to index 0.
		// Only DungeonCamera's turn (n = 4) sets the field of view to 30; the others leave it at
		// 60.
		for (int n = 1; n <= 5; n++)
		{
			c.SwitchCamera();
			for (int i = 0; i < 5; i++)
				Assert.Equal(i == n % 5, ((MonoBehaviour)views[i]).enabled);
			Assert.Equal(n == 4 ? 30f : 60f, cam.GetComponent<Camera>().fieldOfView);
			Host.Step();
		}
		NoErrors();
	}

	/// <summary>
	/// The spot copies the bus's x and z but keeps its own height of 50. Its yaw turns to 45 with
	/// the bus while its 90-degree pitch stays.
	/// </summary>
	[Fact]
	public void VehicleMapSpotTracksBusOnItsPlane()
	{
		Rig();
		Transform spot = Obj("MapSpot").transform;
		spot.position = new Vector3(0, 50, 0);
		spot.eulerAngles = new Vector3(90, 0, 0);
		spot.gameObject.AddComponent<VehicleMapSpotScript>().target = car;
		Host.Step();
		car.position = new Vector3(7, 3, 9);
		car.eulerAngles = new Vector3(0, 45, 0);
		Host.Step();
		Near(new Vector3(7, 50, 9), spot.position);
		Near(Quaternion.Euler(90, 45, 0) * Vector3.up, spot.up);
	}

	/// <summary>
	/// The root starts inactive and is activated once both children exist. The child vertices (0,
	/// 0, 0) and (0, 1, 0), at x 1 and 11, must come out in world space in child order. The
	/// children must be gone and the root left active and static, using _material.
	/// </summary>
	[Fact]
	public void MeshCombineMergesChildrenInWorldSpace()
	{
		GameObject root = Obj("City", null, false);
		MeshCombineScript c = root.AddComponent<MeshCombineScript>();
		c._material = new Material();
		root.GetComponent<MeshFilter>().sharedMesh = new Mesh();
		for (int i = 0; i < 2; i++)
		{
			GameObject b = Obj("B" + i, root.transform);
			b.transform.position = new Vector3(10 * i + 1, 0, 0);
			b.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { Vector3.zero, Vector3.up } };
		}
		root.SetActive(true);
		Host.Step();
		Assert.Equal(new[] { new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(11, 0, 0), new Vector3(11, 1, 0) }, root.GetComponent<MeshFilter>().mesh.vertices);
		Assert.Null(GameObject.Find("B0") ?? GameObject.Find("B1"));
		Assert.True(root.activeSelf && root.isStatic);
		Assert.Same(c._material, root.GetComponent<MeshRenderer>().material);
		NoErrors();
	}

	[Fact]
	public void CheckpointTextureScrollsAndWraps()
	{
		MeshRenderer r = Add<MeshRenderer>("Checkpoint");
		r.material = new Material();
		r.gameObject.AddComponent<CheckpointAnimScript>();
		Host.Run(2.4f);
		Assert.Equal(0.2f, r.material.mainTextureOffset.x, 3);
	}

	/// <summary>
	/// A collider not under the bus (the Cone) must not activate anything. The bus's own body
	/// collider shows the arrow on enter and hides it on exit.
	/// </summary>
	[Fact]
	public void SpotActivationShowsThingsWhileBusInside()
	{
		Rig();
		SpotActivationScript s = Add<SpotActivationScript>("Spot");
		GameObject arrow = Obj("Arrow", null, false);
		s.thingsToActivate = new[] { arrow };
		Host.Trigger(s.gameObject, Add<BoxCollider>("Cone"), TriggerPhase.Enter);
		Assert.False(arrow.activeSelf);
		BoxCollider body = Add<BoxCollider>("Body", car);
		Host.Trigger(s.gameObject, body, TriggerPhase.Enter);
		Assert.True(arrow.activeSelf);
		Host.Trigger(s.gameObject, body, TriggerPhase.Exit);
		Assert.False(arrow.activeSelf);
	}

	/// <summary>
	/// The parent is yawed 90, so only a local rotation gives local x 35. The pedal is expected
	/// near 20 degrees at 0.2 s and at 35 by 0.5 s.
	/// </summary>
	[Fact]
	public void RotateToEasesPedalLocallyIn035Seconds()
	{
		Transform pedals = Obj("Pedals").transform;
		pedals.eulerAngles = new Vector3(0, 90, 0);
		GameObject pedal = Obj("Pedal", pedals);
		pedal.AddComponent<RotateToScript>();
		pedal.SendMessage("Rotate", new Vector3(35, 0, 0));
		Host.Run(0.2f);
		Assert.InRange(pedal.transform.localEulerAngles.x, 18f, 22f);
		Host.Run(0.3f);
		Near(new Vector3(35, 0, 0), pedal.transform.localEulerAngles);
	}
}
