using UnityEngine;
using System.Collections;

public class PassengerSpawnerScript : MonoBehaviour {
	
	public GameObject[] passengers;
	public GameObject busDoor;
	public Material busGlass;
	
	ArrayList indexArray =  new ArrayList();
	
	// Use this for initialization
	void Start () {
	
	}
	
	/// <summary>
	/// Darkens the glass and opens the door before the first passenger appears a second later. Each
	/// call starts a fresh set, so every index can be drawn again.
	/// </summary>
	public void SpawnPassengers(){
		StopAllCoroutines();
		indexArray.Clear();
		busGlass.color = new Color(0f,0f,0f,1);
		iTween.RotateTo(busDoor, iTween.Hash("time" , 1, "y", 90, "easetype", iTween.EaseType.easeInOutSine, "islocal", true ));
		StartCoroutine(Spawn(1));
	}
	
	IEnumerator Spawn(float delay){
		yield return new WaitForSeconds(delay);
		int randomInt = GetRandomNum();
		indexArray.Add(randomInt);
		
		GameObject passenger = passengers[randomInt];
		passenger = (GameObject)Instantiate(passenger, this.transform.position, this.transform.rotation);
		passenger.transform.SetParent(this.transform);
		passenger.GetComponent<Animator>().SetBool("Walk",true);
		// Passengers walk to local z = 15 toward the door.
		iTween.MoveTo(passenger,iTween.Hash("speed" , 0.9f, "z", 15, "easetype", iTween.EaseType.easeInOutSine, "islocal", true));

		// Spawns one every 2 seconds until every array slot has been used once.
		if(indexArray.Count < passengers.Length)
			StartCoroutine(Spawn(2f));
	}
	
	/// <summary>
	/// Rerolls until it gets an index not used yet.
	/// </summary>
	int GetRandomNum(){
		int randomInt = Random.Range(0,passengers.Length);
		if(indexArray.Contains(randomInt))
			randomInt = GetRandomNum();
		return randomInt;
	}
	
}
