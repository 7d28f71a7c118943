// Stand-in for the Unity engine (UnityEngine): the host API that drives frames, input, contacts and scenes (tests and example only).
using System;
using System.Collections.Generic;
using UnityEngine.Advertisements;

namespace UnityEngine
{
	public enum TriggerPhase
	{
		Enter,
		Stay,
		Exit
	}

	public static class Host
	{
		public static readonly List<string> SceneLog = new List<string>();
		public static readonly List<string> Urls = new List<string>();
		public static readonly List<string> Log = new List<string>();
		public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();
		public static string LastUrl;
		public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool NoAds;
		public static ShowResult AdResult = ShowResult.Finished;
		public static bool NoFill;

		// New empty scene: every object goes (OnDisable/OnDestroy run), then all state returns to its start.
		public static void Reset()
		{
			Engine.Reset();
			SceneLog.Clear();
			Urls.Clear();
			Log.Clear();
			Events.Clear();
			LastUrl = null;
			Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
			NoAds = false;
			AdResult = ShowResult.Finished;
			NoFill = false;
			SetScreen(1280, 720);
			Advertisement.ResetState();
		}

		public static void Step(float dt = 1f / 60f)
		{
			Engine.Step(dt);
		}

		// Steps until that much unscaled time has passed.
		public static void Run(float seconds, float dt = 1f / 60f)
		{
			int frames = (int)Math.Ceiling(seconds / dt - 1e-4);
			for (int i = 0; i < frames; i++)
			{
				Engine.Step(dt);
			}
		}

		// Input.GetKeyDown is true during the next Step only.
		public static void PressKey(string key)
		{
			Input.pending.Add(key.ToLowerInvariant());
		}

		public static void PressKey(KeyCode key)
		{
			Input.pending.Add(Input.KeyName(key));
		}

		public static void SetAxis(string axis, float value)
		{
			Input.axes[axis] = value;
		}

		public static void SetTouches(params Touch[] touches)
		{
			Input.touches = touches ?? new Touch[0];
		}

		public static Vector3 Acceleration
		{
			get { return Input.accel; }
			set { Input.accel = value; }
		}

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		public static void Collide(GameObject bus, GameObject other, Vector3 contactPoint)
		{
			Collision collision = new Collision();
			collision.gameObject = other;
			collision.transform = other != null ? other.transform : null;
			collision.contacts = new[] { new ContactPoint(contactPoint) };
			Engine.Send(bus, "OnCollisionEnter", collision, true, false);
		}

		public static void Trigger(GameObject obj, Collider collider, TriggerPhase phase)
		{
			Engine.Send(obj, "OnTrigger" + phase, collider, true, false);
		}

		// The builder runs when a load of that scene takes effect; Awake/OnEnable follow once it has built everything.
		public static void RegisterScene(string name, Action build)
		{
			Engine.builders[name] = build;
		}

		// Starts the game in that scene: Application.LoadLevel(name), then one Step.
		public static void LoadScene(string name)
		{
			Application.LoadLevel(name);
			Step();
		}
	}
}
