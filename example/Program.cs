// The start: does the host's part for the first screens of the game on the engine stand-in.
// It builds only the objects the scripts look up, runs frames, presses Play and picks level 1.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	/// <summary>
	/// How many entries of Host.SceneLog, Host.Events and Host.Urls have been printed already; Run
	/// moves these on, so each entry is printed once across all calls.
	/// </summary>
	static int shownScenes, shownEvents, shownUrls;

	/// <summary>
	/// Makes a named game object, parents it when a parent is given, and returns the new component,
	/// which the builders below store straight into script fields.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject obj = new GameObject(name);
		if (parent != null)
			obj.transform.SetParent(parent);
		return obj.AddComponent<T>();
	}

	/// <summary>
	/// Created inactive, so the dialog starts hidden until a script activates it.
	/// </summary>
	static GameObject Dialog(string name)
	{
		GameObject dialog = new GameObject(name);
		dialog.SetActive(false);
		return dialog;
	}

	/// <summary>
	/// The menu stays inactive while its script's fields are filled and is activated last, so the
	/// script already has them set when it becomes active.
	/// </summary>
	static void BuildMainMenu()
	{
		GameObject menu = new GameObject("Menu");
		menu.SetActive(false);
		MainMenuScript script = menu.AddComponent<MainMenuScript>();
		script.bg = Add<Image>("Bg");
		script.sfxBtn = Add<Image>("SfxButton");
		script.mfxBtn = Add<Image>("MfxButton");
		script.rateDialog = Dialog("RateDialog");
		script.exitDialog = Dialog("ExitDialog");
		script.buttonSound = Add<AudioSource>("ButtonSound");
		menu.SetActive(true);
	}

	static void BuildLevelSelection()
	{
		GameObject screen = new GameObject("LevelSelection");
		screen.SetActive(false);
		LevelSelectionScript script = screen.AddComponent<LevelSelectionScript>();
		script.levels = new GameObject("Levels").transform;
		// Ten entries, Level1 to Level10, each with a Number child, a Tile holding Stars with
		// three hidden Star objects, and a disabled child.
		for (int i = 1; i <= 10; i++)
		{
			Transform level = new GameObject("Level" + i).transform;
			level.SetParent(script.levels);
			new GameObject("Number").transform.SetParent(level);
			Transform tile = new GameObject("Tile").transform;
			tile.SetParent(level);
			Transform stars = new GameObject("Stars").transform;
			stars.SetParent(tile);
			for (int j = 0; j < 3; j++)
				Dialog("Star").transform.SetParent(stars);
			new GameObject("disabled").transform.SetParent(level);
		}
		script.rateDialog = Dialog("RateDialog");
		script.buttonSound = Add<AudioSource>("ButtonSound");
		screen.SetActive(true);
	}

	/// <summary>
	/// Steps the host in 0.1-second frames for about the given time, and after each frame prints
	/// the scene, event and URL entries added since the last print.
	/// </summary>
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds; t += 0.1f)
		{
			Host.Step(0.1f);
			for (; shownScenes < Host.SceneLog.Count; shownScenes++)
				Console.WriteLine("Scene:  " + Host.SceneLog[shownScenes]);
			for (; shownEvents < Host.Events.Count; shownEvents++)
				Console.WriteLine("Event:  " + Host.Events[shownEvents].Key);
			for (; shownUrls < Host.Urls.Count; shownUrls++)
				Console.WriteLine("URL:    " + Host.Urls[shownUrls]);
		}
	}

	static void Main()
	{
		Host.Reset();
		Host.RegisterScene("Splash", () => Add<MainLoadingScene>("SplashScreen"));
		Host.RegisterScene("MainMenu", BuildMainMenu);
		Host.RegisterScene("LevelSelection", BuildLevelSelection);
		Host.RegisterScene("LoadingScene", () => Add<LoadingScript>("Loading"));
		// Host.LoadScene loads the splash scene and takes one step; Run then gives it 3.5 seconds
		// before Play is pressed.
		Host.LoadScene("Splash");
		Run(3.5f);

		Console.WriteLine("Pressing Play");
		// Find sees only active objects in the scene, so the MainMenu scene must be loaded by now;
		// otherwise Find gives null and this line throws.
		GameObject.Find("Menu").GetComponent<MainMenuScript>().PlayClicked(null);
		Run(0.5f);

		Console.WriteLine("Picking level 1");
		// The LevelSelection scene must be loaded by now for the same reason; 1 is passed as the
		// picked level.
		GameObject.Find("LevelSelection").GetComponent<LevelSelectionScript>().LevelClicked(1);
		Run(4.5f);
		Console.WriteLine("Loading screen asked for: " + Constansts.SceneToLoad);
	}
}
