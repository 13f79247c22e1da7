/*
 * Checks each job against the shared GameScene with xUnit. Each test aims arrows with Aim and
 * AttachArrow, moves time with Wait or Popup, then asserts on the log's flags, the slot renderers,
 * Host.objects, and the state of the ad and Play Games stubs. The constructor runs before every
 * test and restores the stub switches a test may flip, so no test depends on what the one before
 * it switched.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// <summary>
/// One scene for the whole run, as LogControl.onHitApple and the popup's reward handler are
/// static; each test starts a new spinning round once the last test's bursts are gone.
/// </summary>
public class JobTests : IClassFixture<GameScene> {
    GameScene scene;
    LogControl log;

    public JobTests(GameScene scene)
    {
        this.scene = scene;
        log = scene.log;
        scene.Wait(1.1f);
        // Some tests set these to make no video ready, close a video early or decline sign-in;
        // they are put back before each test.
        BannerManager.Instance.loaded = true;
        BannerManager.Instance.watchToEnd = true;
        PlayGamesPlatform.playerDeclines = false;
        log.Reset(90f, 1);
        log.Run();
    }
    static long Leaderboard()
    {
        PlayGamesPlatform platform = Social.Active as PlayGamesPlatform;
        // Gives 0 until a test has activated Play Games, so a first test compares against 0.
        return platform == null ? 0 : platform.scores.GetValueOrDefault(GPGSIds.leaderboard_leaderboard);
    }

    [Fact]
    public void RoundFillsDistinctSlotsAndClearsLastRoundsArrows()
    {
        ArrowControl old = scene.Aim(30f);
        // The arrow is stuck in the old round; Reset must clear it, and one frame must run before
        // it leaves Host.objects.
        log.AttachArrow(old);
        log.Reset(90f, 2);
        scene.Wait(GameScene.FRAME);
        // Each round shows one to three obstacles and one to three apples, never both in one slot,
        // with each renderer matching its flag.
        Assert.InRange(log.obstaclesFlag.Count(f => f), 1, 3);
        Assert.InRange(log.applesFlag.Count(f => f), 1, 3);
        for (int i = 0; i < 6; i++)
        {
            Assert.False(log.obstaclesFlag[i] && log.applesFlag[i]);
            Assert.Equal(log.obstaclesFlag[i], log.obstacles[i].GetComponent<SpriteRenderer>().enabled);
            Assert.Equal(log.applesFlag[i], log.apples[i].GetComponent<SpriteRenderer>().enabled);
        }
        Assert.True(log.renderer.enabled);
        Assert.DoesNotContain(old.gameObject, Host.objects);
    }

    [Fact]
    public void SpinTurnsAtSpinSpeedAndStopHidesTheLog()
    {
        // Cleared first so that the assertion after Stop proves Stop itself started the particles.
        log.particles[0].isPlaying = false;
        scene.Wait(0.5f);
        Assert.InRange(log.transform.localEulerAngles.z, 44f, 47f);
        log.Stop(true);
        Assert.Equal(0f, log.transform.localEulerAngles.z);
        Assert.True(log.particles[0].isPlaying);
        Assert.True(log.renderer.enabled);
        scene.Wait(0.2f);
        Assert.False(log.renderer.enabled);
    }

    [Fact]
    public void ShotLandsOrFailsAndDropLastArrowBreaksBoth()
    {
        // Two shots 5 degrees apart: the first lands and the second is expected to fail.
        ArrowControl a0 = scene.Aim(30f);
        Assert.True(log.AttachArrow(a0));
        ArrowControl a1 = scene.Aim(35f);
        Assert.False(log.AttachArrow(a1));
        log.DropLastArrow();
        Assert.False(a0.gameObject.activeSelf);
        Assert.False(a1.gameObject.activeSelf);
        Assert.Equal(2, GameScene.Count("BrokenParticle(Clone)"));
        scene.Wait(1.1f);
        Assert.Equal(0, GameScene.Count("BrokenParticle(Clone)"));
        int obstacle = log.obstaclesFlag.IndexOf(true);
        // Aims 5 degrees past the first obstacle's slot angle, for slot 2 at 65 degrees.
        Assert.False(log.AttachArrow(scene.Aim(GameScene.SlotAngle(obstacle) + 5f)));
    }

    [Fact]
    public void ShotFailsAcrossZeroDegrees()
    {
        while (log.obstaclesFlag[3]) log.Reset(90f, 1);
        log.Run();
        Assert.True(log.AttachArrow(scene.Aim(358f)));
        Assert.False(log.AttachArrow(scene.Aim(2f)));
        while (!log.obstaclesFlag[3]) log.Reset(90f, 1);
        log.Run();
        Assert.False(log.AttachArrow(scene.Aim(355f)));
    }

    [Fact]
    public void DropLastArrowBreaksTheArrowStruckAfterAnEarlierFailure()
    {
        log.AttachArrow(scene.Aim(30f));
        log.AttachArrow(scene.Aim(35f));
        log.DropLastArrow();
        // After a failure and DropLastArrow, a new landed shot followed by a miss must break this
        // newer arrow.
        ArrowControl a2 = scene.Aim(90f);
        Assert.True(log.AttachArrow(a2));
        Assert.False(log.AttachArrow(scene.Aim(95f)));
        log.DropLastArrow();
        Assert.False(a2.gameObject.activeSelf);
    }

    [Fact]
    public void ShotNearAnAppleBurstsIt()
    {
        int apple = log.applesFlag.IndexOf(true);
        AudioSource audio = BoardControl.Instance.GetComponent<AudioSource>();
        audio.lastPlayed = null;
        // Cleared so that Single and lastPlayed reflect only this shot.
        scene.applesHit.Clear();
        Assert.True(log.AttachArrow(scene.Aim(GameScene.SlotAngle(apple) + 5f)));
        Assert.Same(log.apples[apple], Assert.Single(scene.applesHit));
        Assert.Equal("crunch", audio.lastPlayed.name);
        Assert.False(log.apples[apple].GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(1, GameScene.Count("appleParticle(Clone)"));
        scene.Wait(1.1f);
        Assert.Equal(0, GameScene.Count("appleParticle(Clone)"));
    }

    [Fact]
    public void BreakLogsHidesTheSlotsAndDropsTheArrows()
    {
        ArrowControl arrow = scene.Aim(30f);
        log.AttachArrow(arrow);
        bool calledBack = false;
        log.BreakLogs(() => calledBack = true);
        Assert.True(calledBack);
        Assert.DoesNotContain(log.apples.Concat(log.obstacles), slot => slot.GetComponent<SpriteRenderer>().enabled);
        Assert.Null(arrow.transform.parent);
        float y = arrow.transform.position.y;
        // A dropped arrow falls, so after 0.2 s its world y must be lower.
        scene.Wait(0.2f);
        Assert.True(arrow.transform.position.y < y);
        Assert.False(log.renderer.enabled);
    }

    [Fact]
    public void FloatingNumberRisesFadesAndGoes()
    {
        TextAppear number = scene.ShowNumber(7);
        TextMesh text = number.GetComponent<TextMesh>();
        scene.Wait(0.5f);
        Assert.Equal("7", text.text);
        // Half a second in, the number has risen and is about half faded.
        Assert.InRange(number.transform.localPosition.y, 4.3f, 5f);
        Assert.InRange(text.color.a, 0.4f, 0.6f);
        scene.Wait(0.6f);
        Assert.DoesNotContain(number.gameObject, Host.objects);
    }

    [Fact]
    public void ClearPopupSlidesThroughWithoutButtons()
    {
        // A clear popup ends with onDone(false) and shows neither button.
        Assert.False(scene.Popup("Stage 1 Clear"));
        Assert.False(scene.popup.buttons[0].activeSelf || scene.popup.buttons[1].activeSelf);
        Assert.False(RibbonPopup.iShow);
    }

    [Fact]
    public void MenuWaitsThroughAMissAndReportsBestOnLeaderboardButton()
    {
        GameObject[] buttons = scene.popup.buttons;
        // One above the stored score, so a report to the leaderboard shows up as a change.
        BoardControl.Instance.Best = (int)Leaderboard() + 1;
        // The null click hits no collider; the popup must keep waiting until btnGP and then
        // btnPlay are clicked.
        Assert.False(scene.Popup("Best", null, buttons[1], buttons[0]));
        Assert.Equal(BoardControl.Instance.Best, Leaderboard());
    }

    [Fact]
    public void DeclinedSignInReportsNothingAndLeavesLeaderboardButtonUsable()
    {
        GameObject[] buttons = scene.popup.buttons;
        long before = Leaderboard();
        BoardControl.Instance.Best = (int)before + 1;
        // Sign-in fails, so no score may reach the leaderboard, and btnGP's collider must stay on.
        PlayGamesPlatform.playerDeclines = true;
        Assert.False(scene.Popup("Best", buttons[1], buttons[0]));
        Assert.Equal(before, Leaderboard());
        Assert.True(buttons[1].GetComponent<BoxCollider>().enabled);
    }

    [Fact]
    public void GameOverWithVideoContinuesWhenWatched()
    {
        // With a video ready and watched to the end, clicking the reward object continues the game
        // with onDone(true).
        Assert.True(scene.Popup("Game Over!", scene.popup.rewardObj));
        Assert.Equal("Game Over!\n< click to continue >", scene.popup.text.text);
        Assert.False(scene.popup.buttons[0].activeSelf);
    }

    [Fact]
    public void GameOverEndsWhenVideoClosedEarlyOrRibbonClicked()
    {
        // The video is closed early, so the reward object ends the game just as clicking the
        // ribbon does.
        BannerManager.Instance.watchToEnd = false;
        Assert.False(scene.Popup("Game Over!", scene.popup.rewardObj));
        Assert.False(scene.Popup("Game Over!", scene.popup.gameObject));
    }

    [Fact]
    public void GameOverWaitsForAClickThatHitsACollider()
    {
        // A click on nothing must not end the popup; the following click on the reward object
        // still continues the game.
        Assert.True(scene.Popup("Game Over!", null, scene.popup.rewardObj));
    }

    [Fact]
    public void GameOverWithoutVideoShowsTheMenu()
    {
        // No video is ready, so Game Over shows the menu buttons instead of the reward prompt.
        BannerManager.Instance.loaded = false;
        Assert.False(scene.Popup("Game Over!", scene.popup.buttons[0]));
        Assert.Equal("Game Over!", scene.popup.text.text);
        Assert.True(scene.popup.buttons[1].activeSelf);
    }
}
