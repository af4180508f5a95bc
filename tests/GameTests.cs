/*
 * Plays the memory game end to end through the Play helpers, advancing simulated time in frames of
 * 1/30 second, clicking named buttons and pressing Escape. Each test boots the app or reaches the
 * menu, then checks which panels are active, the HUD and game-over texts, and values stored in
 * PlayerPrefs. Rounds are played by waiting for the blink sequence and tapping it back, and a miss
 * taps the next fruit index modulo 6 instead of the last expected one.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
    [Fact]
    public void SplashesShowInTurnThenTheMainMenuAndSkipEndsEachAtOnce()
    {
        GUIManager gui = Play.Start().GetComponent<GUIManager>();
        // A tenth of a second is about three frames: long enough for the first splash to appear,
        // too short for splashPanel.
        Play.Frames(0.1f);
        Assert.True(gui.braviviaSplash.gameObject.activeInHierarchy);
        Assert.False(gui.splashPanel.gameObject.activeInHierarchy);
        // Each splash lasts about three seconds, so six seconds reach the main menu; this is why
        // Menu waits 6.5 seconds.
        Play.Frames(3);
        Assert.False(gui.braviviaSplash.gameObject.activeInHierarchy);
        Assert.True(gui.splashPanel.gameObject.activeInHierarchy);
        Play.Frames(3);
        Assert.False(gui.splashPanel.gameObject.activeInHierarchy);
        Assert.True(gui.mainmenuPanel.gameObject.activeInHierarchy);

        gui = Play.Start().GetComponent<GUIManager>();
        Play.Frames(0.1f);
        // A skip on the first splash moves on at once to splashPanel, whose juice splash is
        // already scaled between 0.5 and 1; a second skip reaches the menu without the
        // three-second wait.
        Player.Click("skip");
        Play.Frames(0.1f);
        Assert.True(gui.splashPanel.gameObject.activeInHierarchy);
        Assert.InRange(gui.splashPanel.GetComponent<SplashScreen>().juiceSplash.localScale.x, 0.5f, 1f);
        Player.Click("skip");
        Play.Frames(0.1f);
        Assert.True(gui.mainmenuPanel.gameObject.activeInHierarchy);
    }

    [Fact]
    public void BlinkingDisablesTheGridRightTapsScoreAndAWrongTapEndsTheGame()
    {
        GameController game = Play.NewGame(Play.Menu());
        Play.Frames(1);
        // The tap lands while the sequence is still blinking, so the fruit stays disabled and the
        // score stays 0.
        Play.Tap(game.blinkIndex[0]);
        Assert.False(game.fruitGrid.transform.GetChild(game.blinkIndex[0]).GetComponent<Button>().interactable);
        Assert.Equal("0", game.hudController.scoreText.text);
        // One clean round scores 1 with a streak of 1; the next sequence holds two fruits, as
        // leftText shows, and each correct tap lowers that count and adds a point.
        Play.Round(game, false);
        Assert.Equal("1", game.hudController.scoreText.text);
        Assert.Equal("1", game.hudController.streakText.text);
        int[] sequence = Play.Blinked(game);
        Assert.Equal("2", game.hudController.leftText.text);
        Play.Tap(sequence[0]);
        Assert.Equal("1", game.hudController.leftText.text);
        Assert.Equal("2", game.hudController.scoreText.text);
        Assert.False(game.gameOverPanel.activeSelf);
        // Adding 1 modulo 6 always gives a fruit other than the expected one, e.g. 5 becomes 0;
        // the game ends and the wrong tap adds no point.
        Play.Tap((sequence[1] + 1) % 6);
        Assert.True(game.gameOverPanel.activeSelf);
        Assert.Equal("2", game.hudController.scoreText.text);
    }

    [Fact]
    public void BackPausesAndResumesTheGameAndGoingToTheBackgroundPausesIt()
    {
        GameController game = Play.NewGame(Play.Menu());
        Button fruit = game.fruitGrid.transform.GetChild(0).GetComponent<Button>();
        // At 0.6 seconds a blink is under way; while paused, five more seconds leave the fruit
        // disabled, and it becomes tappable only after resuming.
        Play.Frames(0.6f);
        Play.Back();
        Assert.True(game.pausePanel.activeSelf);
        Assert.True(game.blurFilter.gameObject.activeSelf);
        Play.Frames(5);
        Assert.False(fruit.interactable);
        Play.Back();
        Assert.False(game.pausePanel.activeSelf);
        Play.Frames(1.5f);
        Assert.True(fruit.interactable);
        // Going to the background pauses the game without any key press, opening the pause panel
        // and setting timeScale to 0.
        Engine.SendToBackground();
        Assert.True(game.pausePanel.activeSelf);
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void GameOverShowsTheScoreAndSavesOnlyANewHighScore()
    {
        GUIManager gui = Play.Menu();
        GameController game = Play.NewGame(gui);
        // The first game scores 1 for round one and 1 for the correct first tap of round two
        // before the miss, giving 2, which is saved with the happy face.
        Play.Round(game, false);
        Play.Round(game, true);
        var gameOver = game.gameOverPanel.GetComponent<GameOverController>();
        Assert.Equal("2", gameOver.scoreText.text);
        Assert.Equal("New \nHighscore", gameOver.label.text);
        Assert.Equal("happyApple", gameOver.expressionImg.sprite.name);
        Assert.Equal(2, PlayerPrefs.GetInt("highscore"));

        Play.Back();
        // A miss on the only tap scores 0, so the label, face and stored best of 2 stay unchanged.
        Play.Round(Play.NewGame(gui), true);
        Assert.Equal("0", gameOver.scoreText.text);
        Assert.Equal("Your Score", gameOver.label.text);
        Assert.Equal("sadMango", gameOver.expressionImg.sprite.name);
        Assert.Equal(2, PlayerPrefs.GetInt("highscore"));
    }

    [Fact]
    public void AStreakOfThreeWinsItsMedalAndAGameWithoutMedalsHidesTheRow()
    {
        GUIManager gui = Play.Menu();
        GameController game = Play.NewGame(gui);
        // Three clean rounds build a streak of 3, storing streakOf3 as 1 and adding a medal image
        // with that sprite name.
        Play.Round(game, false);
        Play.Round(game, false);
        Play.Round(game, false);
        Play.Round(game, true);
        AchievementCreator medals = game.gameOverPanel.GetComponent<GameOverController>().achieveCreator;
        Assert.True(medals.gameObject.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("streakOf3"));
        // The null-conditional lets medal-row children without an Image give null instead of
        // throwing.
        Assert.Contains("streakOf3", Enumerable.Range(0, medals.transform.childCount).Select(x => medals.transform.GetChild(x).GetComponent<Image>()?.sprite.name));

        Play.Back();
        Play.Round(Play.NewGame(gui), true);
        Assert.False(medals.gameObject.activeSelf);
    }

    [Fact]
    public void TheAchievementsBoardTogglesOnTheWonMedalsAndBackReturnsToTheMenu()
    {
        GUIManager gui = Play.Menu();
        // Medals count as won when their keys are 1 before the board opens; toggles must be on for
        // exactly these two, in child order.
        PlayerPrefs.SetInt("streakOf3", 1);
        PlayerPrefs.SetInt("WorldLeader", 1);
        Player.Click("achievements");
        Play.Frames(0.1f);
        Transform content = gui.achievementPanel.GetComponent<AchievementsManager>().contentContainer.transform;
        Assert.Equal(new[] { "streakOf3", "WorldLeader" }, Enumerable.Range(0, content.childCount).Select(content.GetChild)
            .Where(medal => medal.GetComponentInChildren<Toggle>().isOn).Select(medal => medal.gameObject.name));
        Play.Back();
        Assert.False(gui.achievementPanel.gameObject.activeSelf);
        Assert.True(gui.mainmenuPanel.gameObject.activeSelf);
        Assert.False(Engine.hasQuit);
    }

    [Fact]
    public void BackQuitsOnASplashAndOnTheMainMenuButLeavesAGameForTheMenu()
    {
        Play.Start();
        Play.Frames(0.1f);
        // Back on a splash quits the app at once.
        Play.Back();
        Assert.True(Engine.hasQuit);

        GUIManager gui = Play.Menu();
        Play.Round(Play.NewGame(gui), true);
        // Back from game over returns to the menu without quitting; a second Back on the menu
        // quits.
        Play.Back();
        Assert.True(gui.mainmenuPanel.gameObject.activeSelf);
        Assert.False(gui.gamePanel.gameObject.activeSelf);
        Assert.False(Engine.hasQuit);
        Play.Back();
        Assert.True(Engine.hasQuit);
    }

    [Fact]
    public void GridCellsAreSquaresOfHalfTheHeightLessTwentyFiveAndTheFrameRateRuns()
    {
        GUIManager gui = Play.Menu();
        GridLayoutGroup grid = Play.NewGame(gui).fruitGrid.GetComponent<GridLayoutGroup>();
        Assert.Equal(250, grid.cellSize.x);
        Assert.Equal(250, grid.cellSize.y);
        // The precision argument rounds both values to three decimals, matching the 30 frames per
        // second Play runs.
        Assert.Equal(30, gui.GetComponent<framespersecond>().getAverageFrameRate(), 3);
    }
}
