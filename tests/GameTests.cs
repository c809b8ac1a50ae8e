using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps its scene in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// These are the three-key rows by set index: the starting labels show them in order 0 to 3,
    /// and after a band swap they follow mSetOrder.
    /// </summary>
    static readonly string[] Rows = { "QWE", "ASD", "UIO", "JKL" };
    /// <summary>
    /// xUnit makes a new instance for each test, so this buffer holds only the current test's
    /// output.
    /// </summary>
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        // The builders are registered again here because one test replaces Builders[1], and this
        // restores it for the tests that follow.
        Program.Register();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
            Engine.Frame();
    }

    // Loads scene 1 through the start's builder and runs its first frame.
    static GameManager Game()
    {
        SceneManager.LoadScene(1);
        // Two frames are needed: the load happens only at the end of the first frame, which still
        // runs whatever scene an earlier test left, and the second frame runs the game's Start and
        // first Update.
        Frames(2);
        return Object.FindObjectOfType<GameManager>();
    }

    static void Clear(GameManager game)
    {
        // Each letter of the current sequence becomes a frame with that key down, so a sequence of
        // 12 keys takes 12 frames, and one frame with no key follows.
        Program.Play(new string(game.Sequence));
        Engine.Frame();
    }

    static string Keys(GameManager game) => string.Concat(game.KeyTexts.Select(k => k.text));
    static string ScoreText(Player player) => player.mScore.GetComponent<Text>().text;
    static float BarWidth(Player player) => player.mBarScore.transform.localScale.x;
    static int Cheering(Player player) => player.mAudience.Count(a => a.GetComponent<MeshRenderer>().material == a.mILikeIt);

    /// <summary>
    /// An attempt counts as ended when every light is off, every musician's "Fried" flag has been
    /// set to false, nobody cheers and the timer shows 10 again; indexing bools["Fried"] throws if
    /// the flag was never set.
    /// </summary>
    static void AssertAttemptEnded(GameManager game)
    {
        var player = game.mPlayer;
        Assert.All(player.mLights, light => Assert.False(light.activeSelf));
        Assert.All(player.mBand, band => Assert.False(band.GetComponentInChildren<Animator>().bools["Fried"]));
        Assert.Equal(0, Cheering(player));
        Assert.Equal("Time: 10", game.TextTime.text);
    }

    [Fact]
    public void TitleBlinksAndAnyKeyLoadsTheGame()
    {
        SceneManager.LoadScene(0);
        // Counting the frame that builds the scene, the prompt is shown after 46 frames, hidden on
        // the 47th frame and shown again 45 frames after that.
        Frames(46);
        var title = Object.FindObjectOfType<Title>();
        Assert.True(title.press.enabled);
        Engine.Frame();
        Assert.False(title.press.enabled);
        Frames(45);
        Assert.True(title.press.enabled);
        // One frame with X down; the game scene loads at that frame's end, so the Title is gone at
        // once.
        Program.Play("x");
        Assert.Null(Object.FindObjectOfType<Title>());
        Assert.NotNull(Object.FindObjectOfType<GameManager>());
    }

    [Fact]
    public void GameStartShowsTheSequenceAndCountsDown()
    {
        var game = Game();
        Assert.Equal("QWEASDUIOJKL", Keys(game));
        Assert.Equal("Time: 10", game.TextTime.text);
        // 61 frames pass one second at 60 frames a second, and the countdown drops from 10 to 9.
        Frames(61);
        Assert.Equal("Time: 9", game.TextTime.text);
        Assert.Contains("play song", output.ToString());
    }

    [Fact]
    public void RightKeysScoreLightPlayAnimateAndCheer()
    {
        var game = Game();
        var player = game.mPlayer;
        // Four right keys at 1X give 40 points at 10 each, and a bar width of 40/12 ≈ 3.33.
        Program.Play("QWEA");
        Assert.Equal("40", ScoreText(player));
        Assert.Equal(40f / 12f, BarWidth(player), 4);
        Assert.Equal(new[] { true, true, false, false }, player.mLights.Select(l => l.activeSelf));
        Assert.EndsWith("play punk\nplay punk\nplay punk\nplay hendrix\n", output.ToString());
        Assert.True(player.mBand[1].GetComponentInChildren<Animator>().bools["Fried"]);
        Assert.Equal(4, Cheering(player));
        Program.Play("1");
        var crowd = Object.FindObjectOfType<CharAnimationTiming>().crowdAnimations;
        // Wave reaches only the crowd after index 160, which is the last four rows of 20.
        Assert.All(crowd.Skip(160), a => Assert.Equal(new[] { "Wave" }, a.triggers));
        Assert.All(crowd.Take(160), a => Assert.Empty(a.triggers));
    }

    [Fact]
    public void FullClearDoublesTheMultiplierAndEndsTheAttempt()
    {
        var game = Game();
        var first = game.Sequence;
        Frames(61);
        // A full clear of 12 keys at 1X gives 12 × 10 = 120.
        Clear(game);
        Assert.Equal("120", ScoreText(game.mPlayer));
        Assert.Equal("2X", game.mPlayer.mScore.mMyMultiplication.text);
        Assert.Equal(0f, BarWidth(game.mPlayer));
        AssertAttemptEnded(game);
        Assert.NotSame(first, game.Sequence);
    }

    [Fact]
    public void WrongKeyResetsBarAndMultiplierAndEndsTheAttempt()
    {
        var game = Game();
        Clear(game);
        Frames(61);
        // The test expects the multiplier to drop from 2X to 1X and the bar to empty after this
        // second key.
        Program.Play("QQ");
        Engine.Frame();
        Assert.Equal(0f, BarWidth(game.mPlayer));
        Assert.Equal("1X", game.mPlayer.mScore.mMyMultiplication.text);
        Assert.Contains("play mistake\nplay boo", output.ToString());
        AssertAttemptEnded(game);
    }

    [Fact]
    public void TimeoutMakesANewSequenceAndResets()
    {
        var game = Game();
        Clear(game);
        Program.Play("Q");
        var sequence = game.Sequence;
        // 660 frames are 11 seconds, which outlast the 10-second timer by about one second, so the
        // restarted timer shows 9.
        Program.Play("11");
        Assert.NotSame(sequence, game.Sequence);
        Assert.Equal(0f, BarWidth(game.mPlayer));
        Assert.Equal("1X", game.mPlayer.mScore.mMyMultiplication.text);
        Assert.Contains("play mistake\nplay boo", output.ToString());
        Assert.Equal("Time: 9", game.TextTime.text);
    }

    [Fact]
    public void EveryThirdFullClearSwapsTheBand()
    {
        var game = Game();
        var player = game.mPlayer;
        Clear(game);
        Clear(game);
        Clear(game);
        Assert.All(game.KeyTexts, k => Assert.False(k.gameObject.activeSelf));
        // After three clears the labels are hidden, and Q leaves the score at 120 + 240 + 480 =
        // 840.
        Program.Play("Q");
        Assert.Equal("840", ScoreText(player));
        // Six seconds let the band swap finish: each member stands in the slot that mSetOrder
        // gives it, and the labels come back in that order.
        Program.Play("6");
        var order = game.mSetOrder;
        for (int slot = 0; slot < 4; slot++)
            Assert.True(player.mBand[order[slot]].position == new Vector3(2f * slot - 3f, 0f, 0f));
        Assert.Equal(string.Concat(order.Select(i => Rows[i])), Keys(game));
        Assert.All(game.KeyTexts, k => Assert.True(k.gameObject.activeSelf));
        // The first key at 8X adds 80, so 840 becomes 920.
        Program.Play(game.Sequence[0].ToString());
        Assert.Equal("920", ScoreText(player));
    }

    [Fact]
    public void MultiplierStopsAtEightAndTheBarStopsGrowingThere()
    {
        var game = Game();
        var player = game.mPlayer;
        foreach (var multiplier in new[] { "2X", "4X", "8X" })
        {
            Clear(game);
            Assert.Equal(multiplier, player.mScore.mMyMultiplication.text);
        }
        // The three clears at 1X, 2X and 4X leave the bar at full width 10.
        Assert.Equal(10f, BarWidth(player), 4);
        Program.Play("6");
        // At 8X a full clear adds 12 × 80 = 960, so 840 becomes 1800, and the multiplier and bar
        // stay where they were.
        Clear(game);
        Assert.Equal("8X", player.mScore.mMyMultiplication.text);
        Assert.Equal("1800", ScoreText(player));
        Assert.Equal(10f, BarWidth(player), 4);
    }

    [Fact]
    public void SongEndsTheGameAfterItsThirdReplayAndANewGameWorks()
    {
        Game();
        // "91" is a whole number, so this runs 91 seconds of frames; against a 30-second song,
        // exactly three "play song" lines must come before the "end" line.
        Program.Play("91");
        var sounds = output.ToString();
        Assert.Equal(3, sounds[..sounds.IndexOf("end\n")].Split("play song").Length - 1);
        Assert.NotNull(Object.FindObjectOfType<Title>());
        // The buffer is emptied so that the later "play song" check sees only the new game's
        // output.
        output.GetStringBuilder().Clear();
        Program.Play("x");
        Program.Play("1");
        var game = Object.FindObjectOfType<GameManager>();
        Program.Play(game.Sequence[0].ToString());
        // A first right key scoring 10 shows that the new game starts again at 1X.
        Assert.Equal("10", ScoreText(game.mPlayer));
        Assert.Contains("play song", output.ToString());
    }

    [Fact]
    public void StageStartsStaggeredAndColoursTheCrowd()
    {
        Game();
        var timing = Object.FindObjectOfType<CharAnimationTiming>();
        // The four musicians get these start times in some order, and every crowd member gets one
        // of them.
        var times = new[] { 0f, 0.25f, 0.5f, 0.75f };
        Assert.Equal(times, timing.charAnimations.Select(a => a.normalizedTime).OrderBy(t => t));
        Assert.All(timing.charAnimations, a => Assert.Equal("prancha_floating", a.state));
        Assert.Equal(240, timing.crowdAnimations.Length);
        Assert.All(timing.crowdAnimations, a =>
        {
            Assert.Equal("people_idle", a.state);
            Assert.Contains(a.normalizedTime, times);
        });
        // Member i of each row is tinted grey i × 12/256, running from 0 up to 228/256.
        var greys = Enumerable.Range(0, 20).Select(i => new Color(i * 12 / 256f, i * 12 / 256f, i * 12 / 256f, 1f));
        Assert.All(timing.dummy, row => Assert.Equal(greys, row.audience.Select(s => s.color)));

        // A last row of 15 keeps its own block of 20, and the first hit waves it.
        SceneManager.Builders[1] = () =>
        {
            Program.BuildGame();
            var row = Object.FindObjectOfType<CharAnimationTiming>().dummy[11].transform;
            foreach (var member in Engine.Objects.Where(o => o.transform.parent == row).Take(5))
                member.SetActive(false);
        };
        var game = Game();
        Program.Play(game.Sequence[0].ToString());
        Program.Play("1");
        var crowd = Object.FindObjectOfType<CharAnimationTiming>().crowdAnimations;
        // Rows 0 to 10 fill slots 0 to 219; the 15 members of row 11 take slots 220 to 234, and
        // slots 235 to 239 stay null.
        Assert.All(crowd.Take(220), a => Assert.Equal("people_idle", a.state));
        Assert.All(crowd.Skip(220).Take(15), a => Assert.Equal(new[] { "Wave" }, a.triggers));
        Assert.All(crowd.Skip(235), Assert.Null);
    }

    [Fact]
    public void PublicCallsOfGameManagerAndAudioManager()
    {
        var game = Game();
        game.ShuffleKeyOrder();
        game.ShuffleSetOrder();
        // Each shuffle must leave a permutation of 0 to 3.
        Assert.Equal(new[] { 0, 1, 2, 3 }, game.mKeyOrder.OrderBy(i => i));
        Assert.Equal(new[] { 0, 1, 2, 3 }, game.mSetOrder.OrderBy(i => i));
        game.HideSequenceText();
        Assert.All(game.KeyTexts, k => Assert.False(k.gameObject.activeSelf));
        game.ShowSequenceText();
        Assert.All(game.KeyTexts, k => Assert.True(k.gameObject.activeSelf));
        Frames(61);
        // After one second has passed, ResetTimer shows 10 again.
        game.ResetTimer();
        Assert.Equal("Time: 10", game.TextTime.text);

        var audio = game.mPlayer.mAudioManager;
        var clips = Enumerable.Range(0, 5).Select(i => new AudioClip("clip" + i, 1f)).ToArray();
        foreach (var clip in clips)
            audio.PlaySFX(clip);
        // Five clips go round the four sources: the fifth overwrites source 0, and the next index
        // becomes 1.
        Assert.Equal(new[] { clips[4], clips[1], clips[2], clips[3] }, audio.SFXSource.Select(s => s.clip));
        Assert.Equal(1, audio.SFXSourceIndex);
        audio.PlaySFX("nobody");
        // A name that is not found plays nothing and prints the message shown here.
        Assert.Contains("play clip4\nobjeto não encontrado!\n", output.ToString());
    }

    [Fact]
    public void ShuffleKeepsEveryElementAndEveryRowWhole()
    {
        var array = Enumerable.Range(0, 10).ToArray();
        GameManager.Shuffle(ref array);
        Assert.Equal(Enumerable.Range(0, 10), array.OrderBy(i => i));
        var grid = new int[5, 3];
        for (int r = 0; r < 5; r++)
            for (int c = 0; c < 3; c++)
                grid[r, c] = 10 * r + c;
        // The two-dimensional Shuffle moves whole rows, so every row (10r, 10r+1, 10r+2) must
        // survive intact.
        GameManager.Shuffle(ref grid);
        var rows = Enumerable.Range(0, 5).Select(r => (grid[r, 0], grid[r, 1], grid[r, 2])).OrderBy(t => t);
        Assert.Equal(Enumerable.Range(0, 5).Select(r => (10 * r, 10 * r + 1, 10 * r + 2)), rows);
    }
}
