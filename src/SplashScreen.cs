using UnityEngine;

public class SplashScreen : MonoBehaviour {
	public RectTransform background;
	public RectTransform juiceSplash;
	public RectTransform oranges;
	public RectTransform board;
	public RectTransform font;

	public int timing = 10;
	bool isAnimating;
	
	void Start () {
		playAnimation ();
	}

	void playAnimation () {
		// Starts the scale easing in Update, which runs while this flag is true.
		isAnimating = true;
	}


	void Update () {
		if (isAnimating){
			// Eases the scale toward 1 by a frame-rate-scaled fraction each frame, e.g. timing 10
			// at 0.02 s moves a fifth of the gap.
			float newScale = Mathf.Lerp (juiceSplash.localScale.x, 1.0f, Time.deltaTime * timing);
			juiceSplash.localScale = new Vector3 (newScale, newScale, 1.0f);
		}
	}
}
