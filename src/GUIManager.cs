/*
 * Switches between the splash screens, main menu, game, high-score view and achievements panel,
 * and tracks which one is showing in gameState. Start runs the first splash coroutine. After
 * splashTiming seconds, or on a skip call, it destroys that splash and starts the second, which
 * then destroys its own panel and opens the main menu. Opening a screen hides the main menu and
 * sets the state, while showMainMenu stops a running game and hides the high-score view. Escape
 * quits the app only in the main menu or splash state.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GUIManager : MonoBehaviour
{
    /// <summary>
    /// Stored as an int in gameState; its default of 0 is SplashScreen, so Escape quits while the
    /// splashes are showing.
    /// </summary>
    private enum GuiState : byte { SplashScreen, MainMenu, Game, HighScoreMenu,achievementsBoard }
    public RectTransform splashPanel, mainmenuPanel, gamePanel, achievementPanel,braviviaSplash;
    public Text usernameText;
    int gameState;
    string userName;
    string userID;
    public GameObject HighScoreView;
    public GameObject HighScoreViewPrefab;
    public float splashTiming = 3.0f;


    public void HighScoreViewNotification()
    {
        gameState = (int)GuiState.HighScoreMenu;
    }
    void Start()
    {
        StartCoroutine("showBraviviaSplash");
    }

    public void playButtonPressed()
    {
        gamePanel.gameObject.SetActive(true);
        gamePanel.GetComponent<GameController>().startGame();
        mainmenuPanel.gameObject.SetActive(false);
        gameState = (int)GuiState.Game;
    }

    public void showMainMenu()
    {
        if (gamePanel.gameObject.activeInHierarchy)
        {
            gamePanel.GetComponent<GameController>().stopGame();
        }

        if (HighScoreView.activeInHierarchy)
        {
            HighScoreView.SetActive(false);
        }
        mainmenuPanel.gameObject.SetActive(true);
        gameState = (int)GuiState.MainMenu;
    }

    public void showHighScorePanel()
    {
        if (HighScoreViewPrefab != null)
        {
            // When HighScoreView is the prefab asset itself it is kept; any earlier copy is
            // destroyed before a fresh one is made.
            if (HighScoreView != HighScoreViewPrefab)
                Destroy(HighScoreView);
            HighScoreView = Instantiate(HighScoreViewPrefab);
            HighScoreView.transform.parent = transform;
            // As the last sibling, the view draws on top of the other panels under this object.
            HighScoreView.GetComponent<RectTransform>().SetAsLastSibling();
            mainmenuPanel.gameObject.SetActive(false);
            gameState = (int)GuiState.HighScoreMenu;
            HighScoreView.SetActive(true);
            HighScoreView.GetComponent<HighScoreManager>().showGlobalRanking();
        }
    }

    public void showAchievements()
    {
        mainmenuPanel.gameObject.SetActive(false);
        gameState = (int)GuiState.achievementsBoard;
        achievementPanel.gameObject.SetActive(true);
        achievementPanel.GetComponent<AchievementsManager>().loadAchievements();
    }



    public void skipBraviviaSplash()
    {
        Destroy(braviviaSplash.gameObject);
        // Stopping the timer matters when a button skips early; otherwise the coroutine would call
        // this again after the splash is already destroyed.
        StopCoroutine("showBraviviaSplash");
        StartCoroutine("showFruitifySplash");
    }

    public void skipFruitifySplash()
    {
        Destroy(splashPanel.gameObject);
        StopCoroutine("showFruitifySplash");        
        showMainMenu();
    }

    IEnumerator showBraviviaSplash()
    {
        braviviaSplash.gameObject.SetActive(true);
        yield return new WaitForSeconds(splashTiming);
        skipBraviviaSplash();
           
    }
    IEnumerator showFruitifySplash()
    {
        splashPanel.gameObject.SetActive(true);
        yield return new WaitForSeconds(splashTiming);
        skipFruitifySplash();        
    }

    void Update()
    {
        // GetKey is true on every frame the key is held, unlike the GetKeyUp used elsewhere; the
        // cases compare the int state with the enum values cast to byte.
        if (Input.GetKey(KeyCode.Escape))
        {
            switch (gameState)
            {
                case ((byte)GuiState.MainMenu):
                    {
                        Application.Quit();
                        break;
                    }
                case ((byte)GuiState.SplashScreen):
                    {
                        Application.Quit();
                        break;
                    }
                default:
                    break;
            }

        }
    
    }
}
