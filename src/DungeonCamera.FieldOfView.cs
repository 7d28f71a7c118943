/*
 * Applies the fieldOfView value to this object's Camera whenever the component is enabled.
 */
using UnityEngine;
[System.Serializable]
public partial class DungeonCamera : MonoBehaviour {
	void  OnEnable (){
		this.transform.GetComponent<Camera>().fieldOfView = fieldOfView;
	}
}
