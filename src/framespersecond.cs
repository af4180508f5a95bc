using UnityEngine;

public class framespersecond : MonoBehaviour {
	private float updateInterval = 0.5f;
	private float accum ; // FPS accumulated over the interval
	private int frames  ; // Frames drawn over the interval
	private float timeleft; // Left time for current interval
	private float FPS;
	private GUIText FPS_Text_Ref;
	private float averageFPS;
	void  Start (){
		timeleft = updateInterval;
		averageFPS = 0;
	}
	
	void  Update (){
		// FPS computation and its average, that doesn't fluctuate much
		timeleft -= Time.deltaTime;
		// Adds this frame's rate, weighted by time scale, so a paused game adds zero.
		accum += Time.timeScale/Time.deltaTime;
		frames++;
		
		// Interval ended - update FPS variable
		if (timeleft <= 0.0) {
			// Mean of per-frame rates over about half a second, e.g. 30 frames summing 1800 gives
			// 60.
			FPS = accum/frames;
			timeleft = updateInterval;
			accum = 0.0f;
			frames = 0;
			// Instantaneous fps
			
			// Initialize average fps, if not done already
			if (averageFPS <= 0) {
				averageFPS = FPS;
			} else {
				// Calculate "average" FPS
				averageFPS = (averageFPS + FPS) / 2;
			}	
		}
	}
	public float getAverageFrameRate(){
		return averageFPS;
	}
}
