/*
 * Shows the score, streak and remaining count in three UI labels; each update method writes one
 * integer, and refreshHUD resets all three to zero.
 */
using UnityEngine;
using UnityEngine.UI;
public class HUDController : MonoBehaviour {
	public Text scoreText;
	public Text streakText;	
	public Text leftText;

	public void updateLeft (int left){
		leftText.text = left.ToString();
	}

	public void updateStreak (int streak){
		streakText.text = streak.ToString();
	}
		
	public void updateScore (int score){
		scoreText.text = score.ToString();
	}

	public void refreshHUD (){
		scoreText.text = "0";
		streakText.text = "0";
		leftText.text = "0";
	}
}
