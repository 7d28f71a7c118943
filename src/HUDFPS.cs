/*
 * Shows the average frame rate on this object's TextMesh, refreshed every updateInterval seconds;
 * the component disables itself if no TextMesh is present.
 */
using UnityEngine;

public class HUDFPS : MonoBehaviour
{
   
	public float updateInterval = 0.5f;
   
	private float accum = 0; 
	private int frames = 0; 
	private float timeleft; 

	void Start(){
		if( !GetComponent<TextMesh>() ){
			Debug.Log("UtilityFramesPerSecond needs a GUIText component!");
			enabled = false;
			return;
		}
      
		timeleft = updateInterval;
   
	}

	void Update(){
		timeleft -= Time.deltaTime;
		// Adds each frame's rate scaled by timeScale, so frames at timeScale 0 add nothing but
		// still count toward the average.
		accum += Time.timeScale/Time.deltaTime;
		++frames;
      
		if( timeleft <= 0.0 ) {
				float fps = accum/frames;
				string format = System.String.Format("{0:F2} FPS",fps);
				GetComponent<TextMesh>().text = format;
         
					timeleft = updateInterval;
					accum = 0.0F;
					frames = 0;
		}
	}
}
