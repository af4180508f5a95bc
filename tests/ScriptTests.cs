/*
 * Tests two scripts on bare GameObjects outside the game scene: the frame-rate counter and the
 * score writer. Parallel runs are disabled for the whole assembly, since every test shares the
 * static Engine and Time state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests
{
    [Fact]
    public void FrameRateAveragesTheFramesAndAPausedGameAddsZero()
    {
        Engine.Reset();
        var fps = new GameObject("fps").AddComponent<framespersecond>();
        for (int i = 0; i < 60; i++)
            Engine.RunFrame(1 / 60f);
        Assert.Equal(60, fps.getAverageFrameRate(), 3);
        Time.timeScale = 0;
        for (int i = 0; i < 60; i++)
            Engine.RunFrame(1 / 60f);
        // The 60 frames run with timeScale at 0 pull the average from 60 down to 15.
        Assert.Equal(15, fps.getAverageFrameRate(), 3);
    }

    [Fact]
    public void ScoreGoesIntoTheFirstTextOnTheObjectOrBelow()
    {
        Engine.Reset();
        var board = new GameObject("board");
        var frame = new GameObject("frame");
        frame.transform.SetParent(board.transform);
        new GameObject("first").transform.SetParent(frame.transform);
        Text first = frame.transform.GetChild(0).gameObject.AddComponent<Text>();
        var second = new GameObject("second");
        second.transform.SetParent(board.transform);
        Text other = second.AddComponent<Text>();
        // The Text nested under the first child is filled, while the Text on the later child stays
        // empty.
        board.AddComponent<ScoreController>().updateScore(42);
        Assert.Equal("42", first.text);
        Assert.Equal("", other.text);
    }
}
