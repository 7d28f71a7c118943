/*
 * Static game state read and written by other scripts: level number, fail message, level-outcome
 * and collision-ignore flags, and the star count.
 */
using UnityEngine;

public class Constansts : MonoBehaviour {

	public static int levelNum = 3;
	public static int gamePlayAdCount = 1;
	public static string levelObj, levelFailedText = string.Empty;
	public static bool isLevelComplete, isLevelFail;
	public static bool  ignoreCollision;
	public static string SceneToLoad;
	public static bool isFromGamePlay;
	public static bool shownOnStart;
	public static int adCount;
	public static bool isNeutral;
	public static int starCount;
	public static bool isRewinding;
}
