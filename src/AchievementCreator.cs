/*
 * Shows the achievement medals earned in a finished game and records each one in PlayerPrefs so
 * that it is awarded only once. checkAllAchievements clears the layout, adds a label, then runs
 * each check in a fixed order. A check returns at once if its PlayerPrefs key is already 1.
 * Otherwise, when its condition holds, it sets the key, adds a medal with its sprite to the layout
 * and shows the layout, so the layout stays hidden when no medal is added. The two add methods set
 * their key and add a medal without reading the key first.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementCreator : MonoBehaviour
{
    public Sprite newHighScore, streakOf3, allSix, streakOf5, scoreOf30, scoreOf50, scoreOf100,streakOf10,worldLeader;
    public HorizontalLayoutGroup achievmentLayout;
    public GameObject achievementMedal;
    public GameObject achievementLabel;
    public void checkAllAchievements(int score, int streak, bool isAllSixer, bool firstHighScore)
    {
        // Hidden first so that a game with no new medal shows nothing; only a check that adds a
        // medal turns the layout back on.
        achievmentLayout.gameObject.SetActive(false);

        // Destroy is deferred to the end of the frame, so childCount stays fixed during this loop
        // and every old child, including the previous label, is removed.
        for (int x = 0; x < achievmentLayout.transform.childCount; x++)
        {
            Destroy(achievmentLayout.transform.GetChild(x).gameObject);
        }

        GameObject achLabel = Instantiate(achievementLabel);
        achLabel.transform.parent = achievmentLayout.transform;

        // This order sets the left-to-right order of the medals in the horizontal layout. Example:
        // a first game with a new high score, streak 5 and score 35 adds the streak 3, high score,
        // streak 5 and score 30 medals, in that order.
        checkStreak(streak, 3, streakOf3);
        checkFirstHighScore(firstHighScore, newHighScore);
        checkAllSixers(isAllSixer, allSix);
        checkStreak(streak, 5, streakOf5);
        checkScore(score, 30, scoreOf30);
        checkScore(score, 50, scoreOf50);
        checkScore(score, 100, scoreOf100);
        checkStreak(streak,10, streakOf10);
    }

    void checkStreak(int streakCount, int milestone, Sprite sprite)
    {
        Debug.Log("Test " + streakCount + " " + milestone);
        // The key is built from the milestone, e.g. "streakOf5"; 1 means already awarded, and a
        // missing key reads as 0.
        if (PlayerPrefs.GetInt("streakOf" + milestone) == 1)
            return;
        // Because the test is >=, one long streak can award several milestones in the same call:
        // streak 10 passes the 3, 5 and 10 checks if none was awarded before.
        if (streakCount >= milestone)
        {
            PlayerPrefs.SetInt("streakOf" + milestone, 1);
            Debug.Log("streakOf" + milestone);
            GameObject achievement = Instantiate(achievementMedal);
            achievement.GetComponent<Image>().sprite = sprite;
            achievement.transform.SetParent(achievmentLayout.transform);
            achievmentLayout.gameObject.SetActive(true);

        }

    }

    void checkScore(int score, int milestone, Sprite sprite)
    {
        Debug.Log("Test " + score + " " + milestone);
        // Same pattern as checkStreak, with keys such as "scoreOf50".
        if (PlayerPrefs.GetInt("scoreOf" + milestone) == 1)
            return;
        if (score >= milestone)
        {
            PlayerPrefs.SetInt("scoreOf" + milestone, 1);
            Debug.Log("scoreOf" + milestone);
            GameObject achievement = Instantiate(achievementMedal);
            achievement.GetComponent<Image>().sprite = sprite;
            achievement.transform.parent = (achievmentLayout.transform);
            achievmentLayout.gameObject.SetActive(true);

        }

    }

    void checkFirstHighScore(bool isNewHighScore, Sprite sprite)
    {
        Debug.Log("Test " + isNewHighScore);
        // This key is shared with addNewHighScoreAch, so once either sets it, this check never
        // adds the high-score medal again.
        if (PlayerPrefs.GetInt("newHighScore") == 1)
            return;
        if (isNewHighScore)
        {
            PlayerPrefs.SetInt("newHighScore", 1);
            Debug.Log("newHighScore");
            GameObject achievement = Instantiate(achievementMedal);
            achievement.GetComponent<Image>().sprite = sprite;
            achievement.transform.parent = (achievmentLayout.transform);
            achievmentLayout.gameObject.SetActive(true);

        }
    }

    void checkAllSixers(bool isAllSixer, Sprite sprite)
    {
        Debug.Log("Test " + isAllSixer);
        if (PlayerPrefs.GetInt("all_six") == 1)
            return;
        if (isAllSixer)
        {
            PlayerPrefs.SetInt("all_six",1);
            Debug.Log("all_six");
            GameObject achievement = Instantiate(achievementMedal);
            achievement.GetComponent<Image>().sprite = sprite;
            achievement.transform.parent = (achievmentLayout.transform);
            achievmentLayout.gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// Adds the high-score medal without clearing the layout or reading the key, so each call adds
    /// another medal.
    /// </summary>
    public void addNewHighScoreAch()
    {
        PlayerPrefs.SetInt("newHighScore", 1);

        GameObject achievement = Instantiate(achievementMedal);
        achievement.GetComponent<Image>().sprite = newHighScore;
        achievement.transform.parent = (achievmentLayout.transform);

        achievmentLayout.gameObject.SetActive(true);

    }

    /// <summary>
    /// Sets "WorldLeader" to 1 without reading it first, so each call, such as one per matching
    /// ranking row, adds another medal.
    /// </summary>
    public void addWorldLeaderAch()
    {
        PlayerPrefs.SetInt("WorldLeader", 1);

        GameObject achievement = Instantiate(achievementMedal);
        achievement.GetComponent<Image>().sprite = worldLeader;
        achievement.transform.parent = (achievmentLayout.transform);

        achievmentLayout.gameObject.SetActive(true);

    }
}
