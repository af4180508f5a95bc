/*
 * Exercises the online leaderboard against a local GameServer that Play.Server starts and seeds
 * with /new and /update requests. Tests set FB_USER_ID and FB_USER_NAME to control login, or
 * preset userID in PlayerPrefs. After a game over or on the high-scores board, they poll with
 * Play.Until until the table holds a header and two rows, then compare each row's rank, name and
 * score, a star marking the row whose Image is enabled. The last test runs first with no server,
 * then with an empty one, to check the error messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OnlineTests
{
    /// <summary>
    /// For each child, its first child is the row; its first three Text children are joined with
    /// spaces, e.g. "2 Ann 2", and " *" is added when the row has an enabled Image.
    /// </summary>
    static string[] Rows(VerticalLayoutGroup table) =>
        Enumerable.Range(0, table.transform.childCount).Select(x => table.transform.GetChild(x).GetChild(0))
            .Select(row => string.Join(" ", Enumerable.Range(0, 3).Select(x => row.GetChild(x).GetComponent<Text>().text))
                + (row.GetComponent<Image>()?.enabled == true ? " *" : "")).ToArray();

    /// <summary>
    /// Plays rounds minus one clean rounds and then one with a miss on the last tap: 1 round scores
    /// 0, 2 rounds score 2 (one point from round one, one from the first tap of round two).
    /// </summary>
    static GlobalRankingManager GameOver(GUIManager gui, int rounds)
    {
        GameController game = Play.NewGame(gui);
        for (int x = 1; x < rounds; x++)
            Play.Round(game, false);
        Play.Round(game, true);
        return game.gameOverPanel.GetComponent<GlobalRankingManager>();
    }

    [Fact]
    public void LoginWithAnAccountStoresTheUserAndRanksAgainAndWithoutOneFails()
    {
        using WebApplication server = Play.Server("/new?id=7&name=Ann", "/update?id=7&score=4", "/new?id=8&name=Bob", "/update?id=8&score=9");
        // With FB_USER_ID cleared, login fails and the error panel shows the Facebook message.
        Environment.SetEnvironmentVariable("FB_USER_ID", null);
        GlobalRankingManager ranking = GameOver(Play.Menu(), 1);
        Play.Until(() => ranking.fbLoginPanel.activeSelf);
        Player.Click("login");
        Assert.Equal("Failed to login\nwith FB", ranking.noInternetConnectionPanel.GetComponentInChildren<Text>().text);

        // With an account, login stores the id and name, takes the server's 4 as highscore
        // although this game scored 0, and the table shows FB_USER_NAME instead of the seeded
        // "Ann".
        Environment.SetEnvironmentVariable("FB_USER_ID", "7");
        Environment.SetEnvironmentVariable("FB_USER_NAME", "Ann Lee");
        ranking = GameOver(Play.Menu(), 1);
        Play.Until(() => ranking.fbLoginPanel.activeSelf);
        Player.Click("login");
        // Three children are the header plus Bob and Ann.
        Play.Until(() => ranking.tableContent.transform.childCount == 3);
        Assert.Equal("7", PlayerPrefs.GetString("userID"));
        Assert.Equal("Ann Lee", PlayerPrefs.GetString("userName"));
        Assert.Equal(4, PlayerPrefs.GetInt("highscore"));
        Assert.Equal("2", ranking.rankValue.text);
        Assert.Equal(new[] { "# Name Score", "1 Bob 9", "2 Ann Lee 4" }, Rows(ranking.tableContent));
    }

    [Fact]
    public void AfterAGameTheScoreIsRankedAndARaisedBestHighlightsTheRowAndWinsTheMedal()
    {
        using WebApplication server = Play.Server("/new?id=8&name=Bob", "/update?id=8&score=5", "/new?id=7&name=Ann");
        GUIManager gui = Play.Menu();
        PlayerPrefs.SetString("userID", "7");
        // Ann has no score on the server, so this game's 2 raises her best: her row is starred,
        // she ranks second behind Bob's 5, and WorldLeader is stored with its medal added last.
        GlobalRankingManager ranking = GameOver(gui, 2);
        Play.Until(() => ranking.tableContent.transform.childCount == 3);
        Assert.Equal("2", ranking.rankValue.text);
        Assert.Equal(new[] { "# Name Score", "1 Bob 5", "2 Ann 2 *" }, Rows(ranking.tableContent));
        Assert.Equal(1, PlayerPrefs.GetInt("WorldLeader"));
        Transform medals = ranking.achievementCreator.transform;
        Assert.Equal("worldLeader", medals.GetChild(medals.childCount - 1).GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void TheHighScoresBoardShowsTheStoredScoreThenTheServersRankAndTable()
    {
        using WebApplication server = Play.Server("/new?id=8&name=Bob", "/update?id=8&score=5", "/new?id=7&name=Ann", "/update?id=7&score=6");
        GUIManager gui = Play.Menu();
        PlayerPrefs.SetString("userID", "7");
        PlayerPrefs.SetInt("highscore", 3);
        Player.Click("highscores");
        var board = gui.HighScoreView.GetComponent<HighScoreManager>();
        // The board first shows the stored 3 with the happy face, then the server's 6 and rank 1
        // once the table loads.
        Assert.Equal("3", board.highScoreValue.text);
        Assert.Equal("happyApple", board.expressionImg.sprite.name);
        Play.Until(() => board.tableContent.transform.childCount == 3);
        Assert.Equal("1", board.rankValue.text);
        Assert.Equal("6", board.highScoreValue.text);
        Assert.Equal(new[] { "# Name Score", "1 Ann 6 *", "2 Bob 5" }, Rows(board.tableContent));
        Play.Back();
        Assert.False(board.gameObject.activeSelf);
        Assert.True(gui.mainmenuPanel.gameObject.activeSelf);
        Assert.False(Engine.hasQuit);
    }

    [Fact]
    public void WithoutTheServerOrWithAnUnknownUserTheBoardsSayWhatWentWrong()
    {
        // No server listens on the proxy port Play chose, so requests fail and the board shows the
        // sad face and the no-connection message.
        GUIManager gui = Play.Menu();
        Player.Click("highscores");
        var board = gui.HighScoreView.GetComponent<HighScoreManager>();
        Assert.Equal("sadMango", board.expressionImg.sprite.name);
        Play.Until(() => board.noInternetConnectionPanel.activeSelf);
        Assert.Equal("No Internet\nconnection", board.noInternetConnectionPanel.GetComponentInChildren<Text>().text);
        Environment.SetEnvironmentVariable("FB_USER_ID", null);
        var statuses = new List<int>();
        // The callback receives a single status, 404, when FB_USER_ID is unset.
        gui.GetComponent<FacebookManager>().logInWithFacebook(statuses.Add);
        Assert.Equal(new[] { 404 }, statuses);

        using WebApplication server = Play.Server();
        gui = Play.Menu();
        PlayerPrefs.SetString("userID", "7");
        GlobalRankingManager ranking = GameOver(gui, 1);
        Play.Until(() => ranking.noInternetConnectionPanel.activeSelf);
        Assert.Equal("Something went wrong in the server", ranking.noInternetConnectionPanel.transform.GetChild(1).GetComponent<Text>().text);
    }
}
