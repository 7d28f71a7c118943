using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Types a message into a Text one letter at a time and raises OnComplete after the last letter.
/// StopTyping ends it without raising OnComplete.
/// </summary>
public class AutoType : MonoBehaviour
{
	public float letterPause = 0.03f;

	public delegate void EventHandler();
	public event EventHandler OnComplete;

	public void TypeText(string message, Text textComp)
	{
		StopAllCoroutines();
		StartCoroutine(TypeLetters(message, textComp));
	}

	public void StopTyping()
	{
		StopAllCoroutines();
	}

	IEnumerator TypeLetters(string message, Text textComp)
	{
		textComp.text = string.Empty;
		for (int i = 1; i <= message.Length; i++)
		{
			yield return new WaitForSeconds(letterPause);
			textComp.text = message.Substring(0, i);
		}
		if (OnComplete != null)
			OnComplete();
	}
}
