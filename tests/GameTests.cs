/*
 * Plays the game through the example's own Session, scene and loop. Bat runs Program.Play on
 * scripted input and returns the captured console output. Bowl starts a computer-batting session
 * and takes one step, and Pitch steps until a new ball replaces the one in play. The tests then
 * check scores, balls left, board text, messages and camera switches.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in's scene and GameManager are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game played through the example's own scene and loop.</summary>
public class GameTests
{
    /// <summary>
    /// Each swipe is x1 y1 x2 y2 seconds, as ReadSwipe reads it: HomeRun moves straight up by 400,
    /// Field also drifts 40 to the right, and Sideways moves only along x.
    /// </summary>
    private const string HomeRun = "300 300 300 700 0.2", Field = "300 300 340 700 0.2", Sideways = "300 300 700 300 0.2";

    private static GameManager Game => GameManager.Instance;

    private static Controller Board => GameObject.FindWithTag("GameController").GetComponent<Controller>();

    private static string Bat(string input, params string[] args)
    {
        Assert.True(Program.Session(args));
        Program.BuildScene();
        StringWriter shown = new StringWriter();
        Console.SetOut(shown);
        Program.Play(new StringReader(input));
        return shown.ToString();
    }

    private static void Bowl(params string[] args)
    {
        Assert.True(Program.Session(args));
        Program.BuildScene();
        // This one step runs Controller.Start, which pitches the first ball, so Pitch finds it in
        // play.
        Engine.Step();
    }

    /// <summary>Plays the ball just pitched, with the computer's hit set, until the next is pitched.</summary>
    private static void Pitch(int aiStrike)
    {
        GameObject ball = Program.PitchedBall();
        // This overrides the random value ResetPositions drew for this pitch, so the computer's
        // outcome is fixed.
        Game.BallAiStrike = aiStrike;
        while (Program.PitchedBall() == ball)
            Engine.Step();
    }

    [Fact]
    public void PlayerBatsASessionOnSwipes()
    {
        // The first pitch is let go; the last case of the theory below expects that ball to come
        // back, so three swipes are still played.
        string shown = Bat("\n" + HomeRun + "\n" + Field + "\n" + Sideways + "\n", "batting", "3", "inning");

        // The bounds add the theory's ranges: 100 + 16 + 0 = 116 and 100 + 99 + 0 = 199.
        Assert.InRange(Game.MyScore, 116, 199);
        Assert.Equal(Game.MyScore, Game.MyInningScore);
        Assert.Equal("Game over", Board.MessageText.text);
        Assert.Equal("You " + Game.MyScore + "  Computer 0  Balls left 0", Board.ScoreText.text);
        string[] cameras = shown.Split('\n').Where(l => l.StartsWith("[camera]")).Select(l => l.Substring(9).Trim()).ToArray();
        // Cameras print only when they change, so the let-go first pitch leaves one MainCamera,
        // followed by a FollowCam and MainCamera pair for each struck ball.
        Assert.Equal(new[] { "MainCamera", "FollowCam", "MainCamera", "FollowCam", "MainCamera", "FollowCam", "MainCamera" }, cameras);
    }

    [Theory]
    [InlineData(HomeRun, 100, 100, 0, "Home run!")]
    [InlineData(Field, 16, 99, 0, null)]
    [InlineData(Sideways, 0, 0, 0, "Foul!")]
    [InlineData("", 0, 0, 1, "The keeper took the ball you let go.")]
    public void EachBattingOutcomeScoresByItsRule(string swipe, int least, int most, int ballsLeft, string message)
    {
        // Two balls let the second be pitched before the input ends, so the outcome's message is
        // not replaced by "Game over", and a struck ball leaves 2 − 1 − 1 = 0.
        Bat(swipe + "\n", "batting", "2");

        Assert.InRange(Game.MyScore, least, most);
        Assert.Equal(ballsLeft, Game.BallLeft);
        Assert.Equal(message, Board.MessageText.text);
    }

    [Fact]
    public void ComputerBatsASession()
    {
        Bowl("bowling", "2", "inning");

        Pitch(4);
        Assert.Equal(1, Game.BallLeft);
        Assert.Equal(0, Game.OtherScore);
        Assert.Equal("The batter missed.", Board.MessageText.text);

        Pitch(0);
        Assert.InRange(Game.OtherScore, 16, 100);
        Assert.Equal(Game.OtherScore, Game.OtherInningScore);
        Assert.Equal("You 0  Computer " + Game.OtherScore + "  Balls left 1", Board.ScoreText.text);
    }

    [Fact]
    public void ASwingThatMeetsNoBallDoesNotCarryIntoTheNextPitch()
    {
        // The release comes 150 steps (3 / 0.02) after the press, and the empty line lets the next
        // ball go by; nothing may count as played.
        Bat("300 300 300 700 3\n\n", "batting", "3");
        Assert.Equal(0, Game.TotalBallPlayed);

        Bowl("bowling", "1");
        // Two misses follow each other; the second would count if the first swing's CheckHit were
        // still set.
        Pitch(4);
        Pitch(4);
        Assert.Equal(0, Game.TotalBallPlayed);
    }

    [Fact]
    public void TheExampleRefusesWhatItCannotRead()
    {
        Assert.NotEqual(0, Program.Main(new[] { "pitching" }));
        Assert.NotEqual(0, Program.Main(new[] { "batting", "many" }));

        // "3 4" gets the five-numbers message and the next line is read, so the home run still
        // scores 100.
        string shown = Bat("3 4\n" + HomeRun + "\n", "batting", "1");
        Assert.Contains("A swipe is five numbers", shown);
        Assert.Equal(100, Game.MyScore);
    }
}
