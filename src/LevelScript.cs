/*
 * Activates the child for the current level, so level 1 shows the first child.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour
{
    void Awake()
    {
		transform.GetChild (Constansts.levelNum - 1).gameObject.SetActive (true);
    }
}
