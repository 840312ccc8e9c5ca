/*
 * Tests of the intro comics that open over the first level when a new player presses Play.
 * EnterFirstLevel starts a fresh player, clears the recorded AppMetrica events and presses Play.
 * Tap then clicks a button under Comics/ComicsCanvas and runs a given number of frames. The tests
 * read the dialog label, which buttons are shown, Time.timeScale and the sequence of events whose
 * names start with "comics".
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Player;

/// <summary>The intro comics over the first level.</summary>
public class ComicsTests
{
    static string[] Reported() { return AppMetrica.Instance.ReportedEvents.Where(e => e.StartsWith("comics")).ToArray(); }

    /// <summary>A new player's Play goes straight into the first level, where the comics come up.</summary>
    static void EnterFirstLevel()
    {
        Player.Start();
        // The event list is cleared before Play, so Reported holds only the events of this run.
        AppMetrica.Instance.ReportedEvents.Clear();
        Player.Run("call MainMenuCanvas MainMenuView.playButtonPressed");
        Player.Run("wait 5");
    }

    static void Tap(string button, int frames)
    {
        Player.Run("click Comics/ComicsCanvas/" + button);
        Player.Run("frames " + frames);
    }

    [Fact]
    public void NextReadsThePagesLineByLinePrevTurnsBackAndTheEndStartsTheLevel()
    {
        EnterFirstLevel();
        // Time.timeScale is 0 while the comics are up, so the level is paused under them.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Our district used to be quiet.", Player.Text("Comics/ComicsCanvas/DialogLabel"));
        Assert.False(Shown("Comics/ComicsCanvas/Prev"));

        Tap("Next", 2);
        Assert.Equal("Then the gangs came and took the streets.", Player.Text("Comics/ComicsCanvas/DialogLabel"));
        // Taps that only move to the next line get 2 frames. Taps that reach a new page get 60
        // frames, and these match the slide events expected at the end.
        Tap("Next", 60);
        Assert.Equal("Our neighbours were driven out of their homes.", Player.Text("Comics/ComicsCanvas/DialogLabel"));
        Tap("Prev", 60);
        Assert.Equal("Our district used to be quiet.", Player.Text("Comics/ComicsCanvas/DialogLabel"));
        Assert.False(Shown("Comics/ComicsCanvas/Prev"));

        // This tap sequence walks the lines to the last one, and the two 60-frame taps reach pages
        // 1 and 2 in turn.
        foreach (int frames in new[] { 2, 60, 2, 60, 2 })
            Tap("Next", frames);
        Assert.Equal("Street by street, I will take the district back.", Player.Text("Comics/ComicsCanvas/DialogLabel"));
        Assert.False(Shown("Comics/ComicsCanvas/Next"));

        // On the last page the level is started by the End button inside that page, since Next is
        // hidden there.
        Tap("ScrollView/Content/Page3/End", 2);
        Assert.False(Shown("Comics/ComicsCanvas"));
        Assert.Equal(1f, Time.timeScale);
        // Turning back to a page reports its slide again, so comics_slide_0 and comics_slide_1
        // each appear twice before comics_ended.
        Assert.Equal(new[] { "comics_slide_0", "comics_slide_1", "comics_slide_0", "comics_slide_1", "comics_slide_2", "comics_ended" }, Reported());
    }

    [Fact]
    public void SkipBeforeTheLastPageClosesTheComicsAsASkip()
    {
        EnterFirstLevel();
        Tap("Skip", 2);

        Assert.False(Shown("Comics/ComicsCanvas"));
        Assert.Equal(1f, Time.timeScale);
        // A skip reports comics_skip instead of comics_ended, and no other slide comes after the
        // first.
        Assert.Equal(new[] { "comics_slide_0", "comics_skip" }, Reported());
    }
}
