/*
 * Loops background images behind the level intro. Each image pans across the screen in one of four
 * directions; when its tween ends, Fade fades it, gives the bottom sibling a fresh random image
 * and offset, and pans that one next. OnEnable resets the children and shows the level's saved
 * stars, so SetLevelNum must be called before the object is enabled.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class LevelIntroAnimationScript : MonoBehaviour
{
	public float positionXMovement;
	public float positionYMovement;
	public float speed;
	public Text levelNumText;
	public Transform stars;

	private int bgNum;
	private int animNum;
	private GameObject selectedBg;
	private int levelNum;

	private void OnEnable()
	{
		levelNumText.text = "Level " + levelNum;
		bgNum = 0;
		int starsCount = PlayerPrefs.GetInt ("Level" + levelNum + "Stars");
		for (int i = 0; i < 3; i++)
		{
			GameObject star = stars.GetChild (i).gameObject;
			if (i < starsCount)
			{
				star.SetActive (true);
			} else
			{
				star.SetActive (false);
			}
		}
		// Every background is reset to the centre with its fade cleared, and Bg2 is then sent to
		// the back as the first sibling.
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

	private IEnumerator AnimateBg(float delay)
	{
		yield return new WaitForSeconds (delay);
		// On the first run the last child, drawn on top, is shown and given an image. Later runs
		// pan child 0, which SetNextBg has just prepared.
		GameObject prevSelectedBg = null;
		if (selectedBg != null)
		{
			prevSelectedBg = selectedBg;
			selectedBg = transform.GetChild (0).gameObject;
		}
		else
		{
			selectedBg = transform.GetChild (transform.childCount - 1).gameObject;
			StartCoroutine (GetBg (selectedBg.GetComponent<RawImage> ()));
		}

		Vector3 position = GetTargetPosition();
		selectedBg.GetComponent<Animator> ().SetBool ("doFade", false);
		selectedBg.GetComponent<RawImage>().color = new Color(255,255,255,255);
		// Tweening by speed makes the duration depend on distance. On completion, Fade is called
		// on this object, which keeps the loop going.
		iTween.MoveTo(selectedBg, iTween.Hash("delay",0,"speed",speed,"position", position, "easetype", iTween.EaseType.linear, "islocal", true, "oncompletetarget", this.gameObject, "oncomplete", "Fade"));
		yield return new WaitForSeconds (0.5f);
		// Half a second later, the previous image goes to the back, so it becomes the child the
		// next SetNextBg prepares.
		if (prevSelectedBg != null)
		{
			RectTransform rt = prevSelectedBg.GetComponent<RectTransform>();
			rt.SetSiblingIndex (0);
			prevSelectedBg.GetComponent<Animator> ().SetBool ("doFade", false);
		}
	}

	private int GetAnimNum()
	{
		// Integer Range excludes the maximum, so this picks 1 to 4 and retries until the result
		// differs from the current direction.
		int _animNum = Random.Range (1, 5);
		while (_animNum == animNum) 
		{
			_animNum = GetAnimNum ();
		}
		return _animNum;
	}

	private Vector3 GetTargetPosition()
	{
		Vector3 position = Vector3.zero;
		// 1 pans left, 2 right, 3 down, and anything else up, including the 0 of the first run.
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
		// Starts the image on the opposite side so it crosses the centre. With animNum 2 and
		// positionXMovement 100, it moves from (-100,0) to (100,0).
		sprite.transform.localPosition = GetTargetPosition() * -1;
		StartCoroutine (GetBg (sprite.GetComponent<RawImage> ()));
	}

	private IEnumerator GetBg(RawImage sprite)
	{
		int num = GetBgNum();
		string filePath = Application.streamingAssetsPath + "/LevelIntroImages/Level" + levelNum + "-" + num + ".png";
		WWW linkstream = new WWW(filePath);
		// The load is polled each frame. On error it is logged and the image keeps its old
		// texture.
		while (!linkstream.isDone)
		{
			yield return null;
		}

		if (!string.IsNullOrEmpty(linkstream.error))
		{
			Debug.Log(linkstream.error);
			yield break;
		}

		sprite.texture = linkstream.texture;
	}

	private int GetBgNum()
	{
		// Picks 1 to 3, rerolling until the result differs from the last pick.
		int _bgNum = Random.Range (1, 4);
		if (_bgNum == bgNum)
		{
			_bgNum = GetBgNum ();
		}
		bgNum = _bgNum;
		return bgNum;
	}
}
