using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message popup with an OK button. OKClicked hides it and raises OnOKClicked; the listeners belong
/// to that one showing (callers add theirs each time they open it), so the event is cleared as it is
/// raised.
/// </summary>
public class PopupDialogScript : MonoBehaviour
{
	public Text messageText;

	public delegate void ClickAction();
	public static event ClickAction OnOKClicked;

	public void ShowPopupDialog(string message)
	{
		messageText.text = message;
		gameObject.SetActive(true);
	}

	public void OKClicked()
	{
		gameObject.SetActive(false);
		ClickAction listeners = OnOKClicked;
		OnOKClicked = null;
		if (listeners != null)
			listeners();
	}
}
