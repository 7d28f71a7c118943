/*
 * Moves a controlled object along a series of spline paths as a cutscene, then shows the level
 * objective. Awake copies the first entry of paths into the SplineController, and Start wires the
 * skip button and launches the first path. Each later call to PathCompleted advances
 * currentPathNum, the index that all methods share, and then either loads and starts the next path
 * or ends the sequence. SetupProps must run before FollowSpline so the controller follows the
 * right path.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SplinePathManager : MonoBehaviour
{
    public SplineController target;
    public GameObject sheet;
    public LevelManagerScript levelManager;
    public CamSmoothFollowScript mainCamera;
    public GameObject skipButton;
    public float delayToShowObjective;
    public SplinePathProps[] paths;
    public GameObject[] thingsToHideOnComplete;

    private int currentPathNum;

    void Awake()
    {
        SetupProps();
    }

    void Start()
    {
        skipButton.GetComponent<Button>().onClick.AddListener(() => SkipButtonClicekd());
        StartCoroutine(StartCutScene());
    }

    void SetupProps()
    {
        // Reads paths at the current index, so paths must hold at least one entry when Awake runs
        // with the index at 0.
        SplinePathProps currentPath = paths[currentPathNum];
        target.SplineRoot = currentPath.SplineRoot;
        target.Duration = currentPath.Duration;
        target.OrientationMode = currentPath.OrientationMode;
        target.WrapMode = currentPath.WrapMode;
        target.AutoStart = currentPath.AutoStart;
        target.lookAtTarget = currentPath.lookAtTarget;
        target.target = currentPath.target;
    }

    IEnumerator StartCutScene()
    {
        
        yield return new WaitForSeconds(0.15f);
        target.FollowSpline();

        SplinePathProps currentPath = paths[currentPathNum];
        // The interpolator is read only after FollowSpline, so it belongs to the path that has
        // just started.
        currentPath.interp = target.mSplineInterp;

        yield return new WaitForSeconds(2.15f);
        // The skip button appears about 2.3 s after Start (0.15 + 2.15).
        skipButton.SetActive(true);
    }

    public void PathCompleted()
    {
        // With 3 paths, the first two calls load paths 1 and 2; the third reaches 3 ==
        // paths.Length and ends the sequence.
        currentPathNum++;
		if (currentPathNum < paths.Length)
        {
            sheet.SetActive(true);
            sheet.GetComponent<Image>().enabled = true;
            SetupProps();
            target.FollowSpline();

            SplinePathProps currentPath = paths[currentPathNum];
            currentPath.interp = target.mSplineInterp;
        }
        else {
            skipButton.SetActive(false);
            StartCoroutine(ShowObjective());
        }
    }

    public void SkipButtonClicekd()
    {
        skipButton.SetActive(false);
        levelManager.ShowObjective();
        mainCamera.EnableCamera(true);
        // Deactivating the parent object also stops any coroutines still running on this
        // component.
        transform.parent.gameObject.SetActive(false);
    }

    IEnumerator ShowObjective()
    {
        yield return new WaitForSeconds(delayToShowObjective);
        foreach (var thing in thingsToHideOnComplete)
        {
            thing.SetActive(false);
        }
        levelManager.ShowObjective();
    }
}
