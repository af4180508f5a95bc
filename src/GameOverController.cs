/*
 * Fills the game-over panel with the score and a happy or sad image, chosen by whether the score
 * is a new high score. It then passes the result to the achievement check and the global ranking
 * request, in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverController : MonoBehaviour
{
    public Text scoreText, label;
    public Sprite sadMango, happyApple;
    public Image expressionImg;
    public GlobalRankingManager grm;
    public AchievementCreator achieveCreator;
    int userScore;

    public void updateScore(int score, bool isHighScore, bool isAllSixer, int streak, bool firstHighScore)
    {
        scoreText.text = score + "";
        Debug.Log(" updateScore Function called");
        if (isHighScore)
        {
            expressionImg.sprite = happyApple;
            label.text = "New \nHighscore";


        }
        else
        {
            expressionImg.sprite = sadMango;
            label.text = "Your Score";

        }

        userScore = score;
        // Achievements are checked first; the ranking request that follows can add a world-leader
        // medal to the same layout later.
        achieveCreator.checkAllAchievements(score, streak, isAllSixer, firstHighScore);
        Debug.Log("GameOverController: passed on request to achievmentManager");
        grm.getGlobalRankingData(userScore, isHighScore);
        Debug.Log("GameOverController: passed on request to grm");
    }
}
