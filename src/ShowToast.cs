using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Short message on the "Toast" object: the Text under it is shown for a while, then hidden again.
/// The Toast object itself stays active so GameObject.Find can reach it.
/// </summary>
public class ShowToast : MonoBehaviour
{
	public Text toastText;
	public float duration = 2f;

	public void showToastOnUiThread(string message)
	{
		if (toastText == null)
			toastText = FindText(transform);
		toastText.text = message;
		toastText.gameObject.SetActive(true);
		// A new message restarts the time, so it is shown for the whole duration.
		StopAllCoroutines();
		StartCoroutine(HideToast());
	}

	IEnumerator HideToast()
	{
		yield return new WaitForSeconds(duration);
		toastText.gameObject.SetActive(false);
	}

	/// <summary>
	/// First Text below parent, depth first, active or not.
	/// </summary>
	Text FindText(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			Text text = child.GetComponent<Text>();
			if (text == null)
				text = FindText(child);
			if (text != null)
				return text;
		}
		return null;
	}
}
