/*
 * Runs a looping intro for one level: it shows the title and the saved star count, then slides one
 * background child in a random direction and fades it, while the next child comes in from the
 * opposite side. Fade is the iTween completion callback, so each finished slide starts the next
 * cycle. Images come from levelImages, chosen by level number and a random pick from 1 to 3.
 * SetLevelNum must be called before the object is enabled, because OnEnable reads levelNum.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelIntroAnimationSpriteScript : MonoBehaviour
{
	public float positionXMovement;
	public float positionYMovement;
	public float speed;
	public Text levelNumText;
	public Transform stars;

	public Sprite[] levelImages;

	private int bgNum;
	private int animNum;
	private GameObject selectedBg;
	private int levelNum;

	/// <summary>
	/// Resets every child's position and fade flag and stops earlier cycles, then starts over with
	/// selectedBg null so that AnimateBg takes the first-run branch.
	/// </summary>
	private void OnEnable()
	{
		levelNumText.text = "Level " + levelNum;
		bgNum = 0;

		int starsCount = PlayerPrefs.GetInt ("Level" + levelNum + "Stars");
		for (int i = 0; i < 3; i++)
		{
			GameObject star = stars.GetChild (i).gameObject;
			star.SetActive (i < starsCount);
		}

		for (int i = 0; i < transform.childCount; i++)
		{
			GameObject go = transform.GetChild (i).gameObject;
			go.GetComponent<Animator> ().SetBool ("doFade", false);
			go.transform.localPosition = Vector2.zero;

			print (go.transform.localPosition);
		}

		bgNum = 0;
		animNum = 0;
		GameObject sprite = transform.Find ("Bg2").gameObject;
		RectTransform rt = sprite.GetComponent<RectTransform>();
		// Moving Bg2 to index 0 puts it first in line after the background chosen on the first
		// run.
		rt.SetSiblingIndex (0);
		sprite.GetComponent<Animator> ().SetBool ("doFade", false);

		StopAllCoroutines ();
		selectedBg = null;
		StartCoroutine (AnimateBg (0.0f));
	}

	public void SetLevelNum(int _levelNum)
	{
		levelNum = _levelNum;
	}

	public void Fade()
	{
		selectedBg.GetComponent<Animator> ().SetBool ("doFade", true);
		SetNextBg ();
		StartCoroutine (AnimateBg (0.5f));
	}

	/// <summary>
	/// The first run picks the last child and gives it an image; later runs take child 0, which
	/// SetNextBg has already placed and filled. After 0.5s the previous image goes back to index 0
	/// with its fade cleared.
	/// </summary>
	private IEnumerator AnimateBg(float delay)
	{
		yield return new WaitForSeconds (delay);
		GameObject prevSelectedBg = null;
		if (selectedBg != null)
		{
			prevSelectedBg = selectedBg;
			selectedBg = transform.GetChild (0).gameObject;
		}
		else
		{
			selectedBg = transform.GetChild (transform.childCount - 1).gameObject;
			GetBg (selectedBg.GetComponent<Image> ());
		}

		Vector3 position = GetTargetPosition();
		selectedBg.GetComponent<Animator> ().SetBool ("doFade", false);
		selectedBg.GetComponent<Image>().color = new Color(255,255,255,255);
		iTween.MoveTo(selectedBg, iTween.Hash("delay",0,"speed",speed,"position", position, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "Fade"));
		yield return new WaitForSeconds (0.5f);
		if (prevSelectedBg != null)
		{
			RectTransform rt = prevSelectedBg.GetComponent<RectTransform>();
			rt.SetSiblingIndex (0);
			prevSelectedBg.GetComponent<Animator> ().SetBool ("doFade", false);
		}
	}

	/// <summary>
	/// Returns 1 to 4, drawing again until the value differs from the current animNum.
	/// </summary>
	private int GetAnimNum()
	{
		int _animNum = Random.Range (1, 5);
		while (_animNum == animNum) 
		{
			_animNum = GetAnimNum ();
		}
		return _animNum;
	}

	/// <summary>
	/// 1 moves left, 2 right, 3 down and any other value up; on the first run animNum is 0, so the
	/// first slide goes up.
	/// </summary>
	private Vector3 GetTargetPosition()
	{
		Vector3 position = Vector3.zero;
		if (animNum == 1)
		{
			position = new Vector3(positionXMovement * -1, 0, 0);
		}
		else if (animNum == 2)
		{
			position = new Vector3(positionXMovement, 0, 0);
		}
		else if (animNum == 3)
		{
			position = new Vector3(0, positionYMovement * -1, 0);
		}
		else
		{
			position = new Vector3(0, positionYMovement, 0);
		}

		return position;
	}

	private void SetNextBg()
	{
		animNum = GetAnimNum ();
		GameObject sprite = transform.GetChild (0).gameObject;
		// A target of (-300, 0) starts the image at (300, 0).
		sprite.transform.localPosition = GetTargetPosition() * -1;
		GetBg (sprite.GetComponent<Image> ());
	}

	private void GetBg(Image image)
	{
		// For level 2 with n = 3, the index is (2 - 1) × 3 + 3 - 1 = 5.
		int n = GetBgNum ();
		if (image != null)
		{
			// Each level has three images in a row, so levelImages needs 3 × levelNum entries.
			image.sprite = levelImages[(levelNum - 1) * 3 + n - 1];
		}
	}

	/// <summary>
	/// Returns 1 to 3, never equal to the previous pick, and stores the result in bgNum.
	/// </summary>
	private int GetBgNum()
	{
		int _bgNum = Random.Range (1, 4);
		if (_bgNum == bgNum)
		{
			_bgNum = GetBgNum ();
		}
		bgNum = _bgNum;
		return bgNum;
	}
}
