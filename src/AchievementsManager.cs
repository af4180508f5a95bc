/*
 * Sets the achievement toggles from PlayerPrefs and closes the panel on Escape. loadAchievements
 * uses each child's GameObject name as a PlayerPrefs key, so the children must be named after keys
 * the achievement code writes, such as "streakOf3" or "all_six".
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementsManager : MonoBehaviour {
    public GameObject contentContainer;

    public void loadAchievements()
    {
        for (int x = 0; x < contentContainer.transform.childCount; x++)
        {
            // A missing key reads as 0, so unearned entries are switched off rather than left as
            // they were.
            if (PlayerPrefs.GetInt(contentContainer.transform.GetChild(x).gameObject.name)==1)
                contentContainer.transform.GetChild(x).GetComponentInChildren<Toggle>().isOn = true;
            else
                contentContainer.transform.GetChild(x).GetComponentInChildren<Toggle>().isOn = false;
        }
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            gameObject.SetActive(false);
            gameObject.GetComponentInParent<GUIManager>().showMainMenu();
        }

    }
}
