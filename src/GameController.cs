/*
 * Runs the memory game. BlinkerCoroutine repeats rounds: it disables the grid, blinks blinkCount
 * random fruits one after another, re-enables the grid and waits for the player to repeat the
 * sequence. Buttons report clicks through registerInput, which leaves a pending index for the
 * coroutine to consume; a correct click scores a point and a wrong one ends the game. Each round
 * also sets the streak, grows the sequence by one and checks whether every fruit has blinked. At
 * game over it updates the stored high score and passes the result to the game-over panel;
 * startGame resets this state and stopGame cancels it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public GameObject fruitGrid;
    public HUDController hudController;    
    /// <summary>
    /// One flag per fruit, set when that fruit blinks; checkSixerPattern reads and clears the
    /// flags.
    /// </summary>
    private bool[] fruitTracker;
    private int blinkCount = 1;
    public int level =1, elementsCount = 6;
    public int[] blinkIndex;
    public float blinkSpan = 1f, blinkDelay = 0.50f;
    bool isGameInProgress;
    /// <summary>
    /// userInput and hasUpdates act as a one-slot mailbox between button clicks and the coroutine;
    /// a second click made before the coroutine reads the first overwrites it.
    /// </summary>
    int userInput;
    bool hasUpdates;
    bool isGamePaused;
    public Image blurFilter;
    public GameObject pausePanel;
    public GameObject gameOverPanel;
    public bool isSixerPattern;
    public int streak, score;
    void Start()
    {
        fruitTracker = new bool[elementsCount];
    }

    public void togglePause()
    {        
        isGamePaused = (!isGamePaused);

        if (isGamePaused)
        {
            pausePanel.SetActive(true);
            blurFilter.gameObject.SetActive(true);
            // A timeScale of 0 also freezes the WaitForSeconds steps in BlinkerCoroutine, so the
            // blink sequence halts with the pause.
            Time.timeScale = 0;

        }
        else
        {
            pausePanel.SetActive(false);
            Time.timeScale = 1;
            blurFilter.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            // During play Escape pauses or resumes; once the game is over it returns to the main
            // menu.
            if (isGameInProgress)
                togglePause();
            else
                gameObject.GetComponentInParent<GUIManager>().showMainMenu();
        }
    }

    public void stopGame()
    {
        // Stopping by name works because startGame starts the coroutine with the same string.
        StopCoroutine("BlinkerCoroutine");
        isGameInProgress = false;
        hasUpdates = false;
        gameOverPanel.SetActive(false);
        gameObject.SetActive(false);
        blurFilter.gameObject.SetActive(false);
    }

    public void registerInput(int index)
    {        
        hasUpdates = true;
        userInput = index;
    }

    public void startGame()
    {
        gameOverPanel.SetActive(false);
        isSixerPattern = false;
        fruitTracker = new bool[elementsCount];
        isGameInProgress = false;

        blinkCount = 1;
        score = 0;
        userInput = 0;
        hasUpdates = false;
        blurFilter.gameObject.SetActive(false);
        isGamePaused = false;
        hudController.refreshHUD();

        // A timeScale left at 0 by a pause would otherwise freeze the WaitForSeconds steps of the
        // new game.
        Time.timeScale = 1;
        StartCoroutine("BlinkerCoroutine");
    }

    void checkSixerPattern()
    {
        // Walks the fruits in order, clearing flags until the first one that has not blinked.
        // Example with 6 fruits: if all six flags are true, all are cleared and isSixerPattern is
        // set; with flags T,T,F,… only the first two are cleared and the rest stay for later
        // rounds.
        for (int x = 0; x < elementsCount; x++)
        {
            if (!fruitTracker[x])
                break;
            fruitTracker[x] = false;
            if (x == elementsCount-1 )
                isSixerPattern = true;
        }
    }

    IEnumerator BlinkerCoroutine()
    {
        isGameInProgress = true;

        while (true)
        {

            
            fruitGrid.GetComponent<ButtonController>().disableAll();
            yield return new WaitForSeconds(blinkDelay);
            blinkIndex = new int[blinkCount];

            for (int i = 0; i < blinkCount; i++)
            {
                // The integer overload of Random.Range excludes its upper bound, so indices run
                // from 0 to Length-1; picks are independent, so a fruit can repeat within a round.
                int randNum = Random.Range(0, fruitTracker.Length);
                blinkIndex[i] = randNum;
                fruitTracker[randNum] = true;
                fruitGrid.transform.GetChild(randNum).GetComponent<BlinkController>().Blink();
                hudController.updateLeft(i+1);
                yield return new WaitForSeconds(blinkSpan);
            }
            fruitGrid.GetComponent<ButtonController>().enableAll();
            for (int i = 0; i < blinkCount; i++)
            {
                // Only a wrong click clears isGameInProgress here, so after a mistake the
                // remaining steps of the sequence are skipped.
                if (isGameInProgress == false)
                    break;
                hudController.updateLeft(blinkCount - i);
                // Checks once per frame until a click arrives, then compares it with the fruit
                // blinked at this step.
                while (true)
                {                    
                    if (hasUpdates)
                    {
                        hasUpdates = false;
                        Debug.Log("Clicked on " + userInput);
                        if (blinkIndex[i] == userInput)
                        {
                            score++;
                            hudController.updateScore(score);
                            break;
                        }
                        else
                        {
                            isGameInProgress = false;
                            break;  // break to gameOverState
                        }
                    }
                    yield return null;

                }
            }
            hudController.updateLeft(0);

            // A round that ends in a mistake counts one less. Example: with blinkCount 4, a clean
            // round gives streak 4 and a round with a mistake gives 3.
            streak = isGameInProgress ? blinkCount : blinkCount - 1;
            hudController.updateStreak(streak);
            blinkCount++;
            // Runs every round, so the all-fruits pattern can build up across several rounds
            // rather than within one.
            checkSixerPattern();



            if (!isGameInProgress)
            {
                // A missing key reads as 0, so the first game passes firstHighScore as true to the
                // game-over panel; isHighScore is still false if the score is 0.
                int currentHighScore = PlayerPrefs.GetInt("highscore");
                Debug.Log("About to set panel active");
                gameOverPanel.SetActive(true);
                Debug.Log(" panel set active");
               
                if (currentHighScore < score)
                {
                    PlayerPrefs.SetInt("highscore", score);                   
                    gameOverPanel.GetComponent<GameOverController>().updateScore(score,true,isSixerPattern,streak, currentHighScore==0);


                }
                else
                {
                    gameOverPanel.GetComponent<GameOverController>().updateScore(score, false, isSixerPattern, streak, currentHighScore == 0);                    
                }
                Debug.Log("GameController: passed on request");
                blurFilter.gameObject.SetActive(true);
        
                StopCoroutine("BlinkerCoroutine");
                break;        //then game over state 
            }

        }       


    }

    /// <summary>
    /// The checks leave an already paused or finished game as it is instead of letting togglePause
    /// flip it.
    /// </summary>
    private void OnApplicationPause()
    {
        if (!isGamePaused)
            if (isGameInProgress)
                togglePause();
    }

}
