/*
 * Runs the garage screen: cars under one parent form a carousel that iTween slides, with buttons
 * to buy, equip, or earn coins by watching an ad. Ownership is stored as PlayerPrefs Car<index>
 * flags, the equipped car as SelectedCar, and the balance as Coins. Each move shows the sheet
 * until the tween's oncomplete calls ActiveateButtons to spin the new car, and CheckCarStatus
 * refreshes the price, unlock and equip controls.
 */
using UnityEngine;
using UnityEngine.UI;

public class GarageScript : MonoBehaviour {

	public Text coinsText, priceText, equipText;
	public GameObject  priceTag, unlockButton, sheet, cars, 
						   leftButton, rightButton, dialog;
	public Image equipButton;
	private int selectedCarNum;
	Vector3 carOrigionalRotation;
	public AudioSource buttonSound;

	/// <summary>
	/// LeftClicked moves the parent to x = offSet * index; for example, index 1 gives -9.44.
	/// </summary>
	private float offSet = -9.44f;
	/// <summary>
	/// Price for each car index; car 0 is free and is marked owned in Start.
	/// </summary>
	private int[] priceArray = {0, 30000};
	public float buttonOpacity;
	private AdsManager adsManager;
	void Start () {
		PlayerPrefs.SetInt ("Car0", 1);
		cars.transform.GetChild(selectedCarNum).SendMessage("RotateCar", true);
		int coins = PlayerPrefs.GetInt ("Coins", 0);
		coinsText.text = string.Format ("{0:#,##0}", coins);

		ShowSelectedCar ();


		adsManager = GameObject.Find ("AdsManager").GetComponent<AdsManager> ();
		adsManager.LogEvent ("GarageScene");
	}

	void ShowSelectedCar()
	{
		selectedCarNum =	PlayerPrefs.GetInt ("SelectedCar", 0);
		equipText.gameObject.SetActive (true);
		carOrigionalRotation = cars.transform.GetChild(0).localEulerAngles;

		// Steps back one so that LeftClicked, which advances by one, lands on the saved car with
		// the usual tween and status refresh. Example: a saved 1 becomes 0, then 1 again.
		selectedCarNum --;
		LeftClicked ();

	}

	public void LeftClicked()
	{
		// Already at the highest index, so there is no further car in this direction.
		if (selectedCarNum == cars.transform.childCount - 1) {
			return;
		}
		if(PlayerPrefs.GetInt("Sfx", 0) == 0){
			buttonSound.Play();
		}
			// Skipped when ShowSelectedCar starts from -1 (saved car 0), because no previous car
			// is spinning.
			if(selectedCarNum >=0){
				cars.transform.GetChild(selectedCarNum).SendMessage("RotateCar", false);
			}
		selectedCarNum ++;
		iTween.MoveTo (cars, iTween.Hash ("time", 0.75f, "position", new Vector3 (offSet * selectedCarNum, -0.064f, 7.5f),
		                                  "easetype", iTween.EaseType.easeOutExpo,
		                                  "islocal", true, "oncomplete", "ActiveateButtons",
		                                  "oncompletetarget", gameObject));
		sheet.SetActive (true);
		cars.transform.GetChild (selectedCarNum).localEulerAngles = carOrigionalRotation;
			
		if (selectedCarNum == cars.transform.childCount - 1) {
			leftButton.GetComponent<Image>().color = new Color(1, 1, 1, buttonOpacity);
		}
		if (selectedCarNum == 1) {
			rightButton.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
		}
		CheckCarStatus();
	}

	public void RightClicked()
	{
		if (selectedCarNum == 0) {
			return;
		}
		if(PlayerPrefs.GetInt("Sfx", 0) == 0){
			buttonSound.Play();
		}
		cars.transform.GetChild(selectedCarNum).SendMessage("RotateCar", false);
		selectedCarNum--;
		// Tweens to x = 0, which is what LeftClicked's formula gives for index 0.
		iTween.MoveTo (cars, iTween.Hash ("time", 0.75f, "position", new Vector3 (0f, -0.064f, 7.5f),
		                                  "easetype", iTween.EaseType.easeOutExpo,
		                                  "islocal", true, "oncomplete", "ActiveateButtons",
		                                  "oncompletetarget", gameObject));
		sheet.SetActive (true);
		cars.transform.GetChild (selectedCarNum).localEulerAngles = carOrigionalRotation;
			
		if (selectedCarNum == 0) {
			rightButton.GetComponent<Image>().color = new Color(1, 1, 1, buttonOpacity);
		}
		// The left button returns to full opacity one step before the last car and stays dimmed at
		// the last.
		if (selectedCarNum == cars.transform.childCount - 2) {
			leftButton.GetComponent<Image>().color = new Color(1, 1, 1, 1f);
		}else if(selectedCarNum == cars.transform.childCount - 1){
			leftButton.GetComponent<Image>().color = new Color(1, 1, 1, buttonOpacity);
		}
		CheckCarStatus();
	}

	void ActiveateButtons()
	{
		cars.transform.GetChild(selectedCarNum).SendMessage("RotateCar", true);
		sheet.SetActive (false);

	}
	void CheckCarStatus()
	{
		// An unowned car (Car<index> unset or 0) shows its price from priceArray and a faded equip
		// button.
		if (PlayerPrefs.GetInt ("Car" + selectedCarNum, 0) == 0) {
			unlockButton.SetActive (true);
			equipButton.color = new Color (1, 1, 1, 0.275f);
			priceText.text = string.Format ("{0:#,##0}", priceArray[selectedCarNum]);
			priceTag.SetActive (true);
			equipText.gameObject.SetActive (false);
		} else {
			unlockButton.SetActive (false);
			equipButton.color = Color.white;
			priceTag.SetActive (false);

		}
		// Runs after the ownership branch, so the equip label depends only on whether this index
		// is the saved SelectedCar.
		if (selectedCarNum == PlayerPrefs.GetInt ("SelectedCar", 0)) {
			equipText.gameObject.SetActive (true);
		} else {
			equipText.gameObject.SetActive (false);
		}
	}

	public void SelectClicked()
	{
		if(PlayerPrefs.GetInt("Sfx", 0) == 0){
			buttonSound.Play();
		}
		PlayerPrefs.SetInt ("SelectedCar", selectedCarNum);
		equipText.gameObject.SetActive (true);
	}

	public void UnlockClicked()
	{
		if(PlayerPrefs.GetInt("Sfx", 0) == 0){
			buttonSound.Play();
		}
		int coins = PlayerPrefs.GetInt ("Coins", 0);
		// Example: 35,000 coins buys car 1 for 30,000, leaving 5,000. With fewer coins, the dialog
		// opens instead.
		if (coins >= priceArray[selectedCarNum]) {
			coins -= priceArray[selectedCarNum];
			PlayerPrefs.SetInt ("Coins", coins);
			coinsText.text = string.Format ("{0:#,##0}", coins);
			unlockButton.SetActive (false);
			equipButton.color = Color.white;
			priceTag.SetActive (false);
			PlayerPrefs.SetInt ("Car" + selectedCarNum, 1);
			adsManager.LogEvent("Car Unlocked");
		} else {
			dialog.SetActive(true);
		}
	}

	public void CancelClicked()
	{
		if(PlayerPrefs.GetInt("Sfx", 0) == 0){
			buttonSound.Play();
		}
		dialog.SetActive (false);
	}

	public void WatchAdClicked()
	{
		if(PlayerPrefs.GetInt("Sfx", 0) == 0){
			buttonSound.Play();
		}
		adsManager.LogEvent("GarageScene WatchAd");
		dialog.SetActive (false);
		adsManager.ShowUnityAd (gameObject, true);
	}

	public void BackClicked()
	{
		if(PlayerPrefs.GetInt("Sfx", 0) == 0){
			buttonSound.Play();
		}
		Application.LoadLevel ("MainMenu");
	}
	/// <summary>
	/// A true result adds 500 coins to the saved balance and the label.
	/// </summary>
	public void CallBackMethod(bool isSuccess)
	{
		if (isSuccess) {
			int coins = PlayerPrefs.GetInt ("Coins", 0)+500;
			PlayerPrefs.SetInt("Coins", coins);
			coinsText.text = string.Format ("{0:#,##0}", coins);
		}
	}
}
