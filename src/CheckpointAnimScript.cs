using UnityEngine;

public class CheckpointAnimScript : MonoBehaviour {

	private Renderer m_renderer;
	private Vector2 offset = Vector2.zero;

	float speed = 0.5f;

	// Use this for initialization
	void Start () {
		m_renderer = this.gameObject.GetComponent<Renderer> ();
	}

	// Update is called once per frame
	void Update () {
		// Scrolls half the texture per second, wrapping at 1: 0.9 + 0.5 × 0.4 s = 1.1, which
		// becomes 0.1.
		offset.x = (offset.x + speed * Time.deltaTime) % 1;

		m_renderer.material.mainTextureOffset = offset;


	}
}
