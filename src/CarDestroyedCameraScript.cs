using UnityEngine;
/// <summary>
/// Camera over the wrecked car: CarDamageScript sends Move, which eases it back and up from the car.
/// </summary>
[System.Serializable]
public class CarDestroyedCameraScript : MonoBehaviour {
	public float backDistance = 6f;
	public float height = 3f;
	public float time = 2f;

	public void Move (){
		Vector3 position = transform.position - transform.forward * backDistance + Vector3.up * height;
		iTween.MoveTo(gameObject, iTween.Hash("time", time, "position", position, "easetype", iTween.EaseType.easeOutExpo));
	}
}
