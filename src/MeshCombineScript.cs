/*
 * Merges the meshes of this object and its children into one mesh on this object's filter at
 * start. It then hides the source objects, draws the result with one material and marks the object
 * static.
 */
using UnityEngine;

[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombineScript : MonoBehaviour {

	public Material _material;

	// Use this for initialization
	void Start () {

		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		CombineInstance[] combine = new CombineInstance[meshFilters.Length];
		
		for(int i = 0; i < meshFilters.Length; i++){
			combine[i].mesh = meshFilters[i].sharedMesh;
			// The child matrices map to world space, so the merged mesh lines up only if this
			// object sits at the origin without rotation or scale.
			combine[i].transform = meshFilters[i].transform.localToWorldMatrix;
			
			// GetComponentsInChildren includes this object's own filter, so it is deactivated too
			// and switched back on below.
			meshFilters[i].gameObject.active = false;
		}
		
		transform.GetComponent<MeshFilter>().mesh = new Mesh();
		transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combine);
		transform.gameObject.active = true;
		
		transform.GetComponent<MeshRenderer>().material = _material;
		gameObject.isStatic = true;
		
	}
}
