/*
 * Holds best times, coin rewards and objective texts for ten levels, and on Awake activates the
 * child matching the current level.
 */
using UnityEngine;

public class LevelsData : MonoBehaviour {
	private int totalLevels;
	/// <summary>
	/// Entries are in level order, so index 0 belongs to level 1.
	/// </summary>
	private float[] levelBestTimeArray = new float[] {15, 36, 48, 45, 20, 20, 82, 82, 97, 13}; // 1-10
	private int[] levelCoinsArray = new int[] {500, 500, 400, 500, 600, 700, 800, 900, 900, 1000}; // 1-10
	private string[] levelObjectivesArray = new string[] {"Take the bus to Police Station",
		"Pick more prisoners",
		"Police has busted a gang, pick them and take them to Police Station",
		"There's a shortage of Ammo at Police Station. Get Ammo from Arm n Ammunition Depot",
		"A robbery is being under going at Bank. Police need an immediate backup. Pick the cops and drop them at the scene before its too late",
		"Bus is running low fuel. Get a refill before you run out of Fuel",
		"A bomb's been planted at the bridge, cross that bridge before its too late!",
		"Pick the officers from location and drop them at Police Station",
		"Reach at Police Station. Beware of animals, don't hit them!",
		"Some gangsters are creating anarchy and destroying the peace of City. Kill them all!!!"};

	void Start () {
	}

	void Awake()
	{
		transform.GetChild (Constansts.levelNum - 1).gameObject.SetActive (true);
	}

	/// <summary>
	/// Takes a zero-based index; the level-complete screen passes levelNum - 1.
	/// </summary>
	public float GetLevelBestTime(int levelNum)
	{
		return levelBestTimeArray [levelNum];
	}

	public int GetLevelCoins(int levelNum)
	{
		return levelCoinsArray [levelNum];
	}

	/// <summary>
	/// Takes the one-based level number, unlike the two getters above.
	/// </summary>
	public string GetLevelObjective(int levelNum)
	{
		return levelObjectivesArray [levelNum - 1];
	}
}
