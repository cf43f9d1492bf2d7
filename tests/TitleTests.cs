/*
 * Drives the title scene, scene 0, through its menu: the marker, Continue, New Game with the intro
 * scene, the lore pages, the music and sound switches, the credits and Quit. Traced by the taps
 * with wrap, the menu order is Continue, New Game, lore, Music, Sound FX, credits, Quit, and the
 * marker starts on Continue. A right tap acts on the marked item, and Escape closes open lore
 * pages or credits.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests
{
    [Fact]
    public void MarkerMovesWithUpAndDownWrappingAndLeftDoesNothing()
    {
        Play.Begin(0);
        // A short wait lets the first frames draw the menu before the picture is read.
        Play.Wait(0.1f);
        Assert.Contains("> Continue", PlayerLoop.Picture());
        Play.Tap(KeyCode.UpArrow);
        Assert.Contains("> Quit", PlayerLoop.Picture());
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.DownArrow);
        Assert.Contains("> New Game", PlayerLoop.Picture());
        // Left is not a menu action: the marker stays and the scene does not change.
        Play.Tap(KeyCode.LeftArrow, 2);
        Assert.Contains("> New Game", PlayerLoop.Picture());
        Assert.Equal(0, Play.Scene);
    }

    [Fact]
    public void ContinueIsInertWithoutProgressAndResumesTheSavedLevel()
    {
        Play.Begin(0);
        // With saved level 0 Continue does nothing; with saved level 1 it loads the game at level
        // 1 from its file.
        Play.Tap(KeyCode.RightArrow, 2);
        Assert.Equal(0, Play.Scene);

        Play.Begin(0, 1);
        Play.Tap(KeyCode.RightArrow, 1);
        Assert.Equal(1, Play.Scene);
        Play.Wait(9);
        Assert.Equal(1, GameMaster.gameMaster.currentLevel);
        Assert.Same(GameMaster.gameMaster.myLevels[1], Grid.grid.currLevel_TextAsset);
    }

    [Fact]
    public void NewGameClearsProgressAndTheIntroLoadsTheGame()
    {
        // New Game from saved level 2 sets the save to 0 and loads the intro, scene 2, which moves
        // on to the game between 5 and 6.5 seconds after the tap.
        Play.Begin(0, 2);
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.RightArrow, 1);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(2, Play.Scene);
        Play.Wait(4);
        Assert.Equal(2, Play.Scene);
        Play.Wait(1.5f);
        Assert.Equal(1, Play.Scene);
        Play.Wait(9);
        Assert.Equal(0, GameMaster.gameMaster.currentLevel);
        // Level 0 shows the tutorial hint with the shifting instructions.
        Assert.Contains("Left/Right: shift it", PlayerLoop.Picture());
    }

    [Fact]
    public void LorePagesOnRightAndClosesAfterTheLastPageOrOnEscape()
    {
        Play.Begin(0);
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.RightArrow);
        Assert.Contains("page 1 of 3", PlayerLoop.Picture());
        Play.Tap(KeyCode.RightArrow);
        Play.Tap(KeyCode.RightArrow);
        Assert.Contains("page 3 of 3", PlayerLoop.Picture());
        Play.Tap(KeyCode.RightArrow);
        Assert.DoesNotContain("page", PlayerLoop.Picture());
        Assert.False(Play.Get<StartScreen>("StartScreen").readingLore);

        Play.Tap(KeyCode.RightArrow);
        // Escape closes the lore at page 1; the next Down lands on Music, so the marker stayed on
        // the lore item.
        Play.Tap(KeyCode.Escape);
        Assert.DoesNotContain("page", PlayerLoop.Picture());
        Play.Tap(KeyCode.DownArrow);
        Assert.Contains("> Music On", PlayerLoop.Picture());
    }

    [Fact]
    public void MusicAndSoundFXSwitchAndMuteTheirKindInLaterScenes()
    {
        Play.Begin(0);
        var startScreen = Play.Get<StartScreen>("StartScreen");
        for (int i = 0; i < 3; i++)
        {
            Play.Tap(KeyCode.DownArrow);
        }
        Play.Tap(KeyCode.RightArrow);
        Assert.Equal("Music Off", startScreen.musicText.text);
        Assert.Equal(0, startScreen.myAudioSourceController.myAudioSource.volume);
        Play.Tap(KeyCode.RightArrow);
        Assert.Equal("Music On", startScreen.musicText.text);
        Assert.False(startScreen.myAudioSourceController.muted);
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.RightArrow);
        Assert.Equal("Sound FX Off", startScreen.soundfxText.text);
        Assert.True(startScreen.mySoundFXController.muted);

        // Three Ups go from Sound FX back to New Game; fourteen seconds cover the intro and the
        // first game build, where the music plays at full volume but both sound sources stay
        // muted.
        for (int i = 0; i < 3; i++)
        {
            Play.Tap(KeyCode.UpArrow);
        }
        Play.Tap(KeyCode.RightArrow, 14);
        Assert.Equal(1, Play.Scene);
        Assert.Equal(1, GameMaster.gameMaster.myAudioSourceController.myAudioSource.volume);
        Assert.Equal(0, GameMaster.gameMaster.myAudioSource.volume);
        Assert.Equal(0, Play.Wizard.myAudioSource.volume);
    }

    [Fact]
    public void CreditsCloseAfterTwentySecondsOrOnEscape()
    {
        Play.Begin(0);
        var startScreen = Play.Get<StartScreen>("StartScreen");
        Play.Tap(KeyCode.UpArrow);
        Play.Tap(KeyCode.UpArrow);
        // The credits close twenty seconds after opening: still open at 19.5, closed by 20.5.
        Play.Tap(KeyCode.RightArrow, 19.5f);
        Assert.True(startScreen.creditsObj.activeSelf);
        Play.Wait(1);
        Assert.False(startScreen.creditsObj.activeSelf);

        Play.Tap(KeyCode.RightArrow);
        Assert.True(startScreen.creditsObj.activeSelf);
        Play.Tap(KeyCode.Escape);
        Assert.False(startScreen.creditsObj.activeSelf);
    }

    [Fact]
    public void QuitEndsTheLoop()
    {
        Play.Begin(0);
        Play.Tap(KeyCode.UpArrow);
        PlayerLoop.Press(KeyCode.RightArrow);
        // Step returns false once Quit has run in that frame, which ends the loop.
        Assert.False(PlayerLoop.Step(1 / 60f));
    }
}
