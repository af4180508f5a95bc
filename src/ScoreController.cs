/*
 * Writes a score into the first Text on this object or its children.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreController : MonoBehaviour {
	public void updateScore (int score){
		transform.GetComponentInChildren<Text> ().text = score.ToString();
	}
}
