/*
 * Plays whole levels in the game scene through Play and checks the board, health, turns, saved
 * progress and scene changes. Each test starts scene 1, either with a shipped level file chosen by
 * the saved level or with a level string given to Play.Game, then waits about nine seconds for the
 * level to build and the first player turn. Each key tap is followed by a settle time, usually two
 * seconds for a shift and the turn after it, or six for a win and the build of the next level. A
 * level string lists rows top first, so its last row is y = 0 and its first column is x = 0.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void LevelBuildsFromItsFile()
    {
        // Saved level 2 makes the game build that level's file; its 24 tiles plus the gap at (2,0)
        // fill a 5 by 5 board, as the picture rows show.
        Play.Begin(1, 2);
        Play.Wait(9);
        Assert.Equal(24, Grid.grid.tileDictionary.Count);
        Assert.False(Grid.grid.tileDictionary.ContainsKey(new Vector2(2, 0)));
        Selector selector = Grid.grid.rowSelector;
        Assert.Equal(new[] { 1f, 2f }, selector.myRows.Select(r => r.myTransform.position.y));
        Assert.Equal(1, selector.currentSelection);
        Assert.True(selector.myRows[1].selected);
        // Picture rows 3 to 7 are y = 4 down to 0: the blank third cell of board[7] is the missing
        // (2,0), and the > on board[5] marks myRows[1], the selected row at y = 2.
        string[] board = PlayerLoop.Picture().Split('\n');
        Assert.Equal("    . . F . .", board[3]);
        Assert.Equal("    . W . . .", board[4]);
        Assert.Equal("  > R<R<. R<R<", board[5]);
        Assert.Equal("    R . R R R", board[6]);
        Assert.Equal("    R R   R R", board[7]);
    }

    [Fact]
    public void PlayerMoveSelectsWithWrapShiftsWithWrapAndPushesTheWizard()
    {
        // Four columns and five rows: the row "1 3 0 1" lies at y = 1 with the wizard at (1,1).
        // After a shift the computer's turn runs, and play returns to the player with time almost
        // stopped.
        Play.Game("0 0 0 0\n0 0 0 0\n0 0 0 0\n1 3 0 1\n1 1 1 1");
        Play.Tap(KeyCode.RightArrow, 2);
        Assert.True(GameMaster.gameMaster.playerTurn);
        Assert.True(Time.timeScale < 0.01f);
        Assert.Equal(new Vector2(1, 1), Play.At(Play.Wizard));

        Play.Tap(KeyCode.UpArrow);
        Assert.Equal(0, Grid.grid.rowSelector.currentSelection);
        Play.Tap(KeyCode.DownArrow);
        Assert.Equal(1, Grid.grid.rowSelector.currentSelection);
        // Down from selection 1 wraps to 0, the row at y = 1; shifting it right turns "1 3 0 1"
        // into "1 1 3 0", the last cell wrapping to the front, so the wizard moves to (2,1) and
        // rocks sit at x = 0 and 1.
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.RightArrow, 2);
        Assert.Equal(new Vector2(2, 1), Play.At(Play.Wizard));
        Assert.Equal(new[] { 0f, 1f }, Play.Chunks.Where(c => c.rock).Select(c => Play.At(c)).Where(p => p.y == 1).Select(p => p.x).OrderBy(x => x));
    }

    [Fact]
    public void ComputerTurnFallsLandsBurnsHealsAndCrushes()
    {
        // The wizard starts at (0,3) on a piece at (0,2); once the shift takes that piece away the
        // wizard falls to (0,1), onto the full bottom row, and loses one of its 4 health.
        Play.Game("0 0 0\n3 0 0\n1 0 0\n0 0 0\n1 1 1");
        Play.Tap(KeyCode.RightArrow, 2);
        Assert.Equal(new Vector2(0, 1), Play.At(Play.Wizard));
        Assert.Equal(3, Play.Wizard.myHealth.currentHealth);

        // A death ends the level as a lose: the level stays and nothing is saved.
        Play.Game("0 0 0\n3 0 0\n1 0 0\n2 0 0\n1 1 1");
        Play.Tap(KeyCode.RightArrow);
        Assert.True(EndGame.endGame.ending);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));

        // The gem heals on the way down, and the heal's invincibility covers the landing after it.
        Play.Game("0 0 0\n3 0 0\n1 0 1\n4 0 0\n1 1 1");
        Play.Tap(KeyCode.RightArrow, 2);
        Assert.Equal(3, Play.Wizard.myHealth.currentHealth);
        Play.Tap(KeyCode.RightArrow, 2);
        Assert.Equal(new Vector2(0, 1), Play.At(Play.Wizard));
        Assert.Equal(4, Play.Wizard.myHealth.currentHealth);
        Assert.DoesNotContain(Play.Chunks, c => c.health);

        // Here the piece at (0,3) falls after the shift and comes to rest on the wizard's cell
        // (0,1), which ends the level as a lose with nothing saved.
        Play.Game("0 0 0\n5 0 0\n1 0 0\n3 0 0\n1 1 1");
        Play.Tap(KeyCode.RightArrow);
        Assert.Equal(new Vector2(0, 1), Play.At(Play.Chunks.Single(c => c.falling)));
        Assert.True(EndGame.endGame.ending);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void WinningBuildsTheNextLevelSavesProgressAndMovesTheConstellation()
    {
        // With saved level 0 the first shipped level is built; one left shift and six seconds
        // cover the win, the save of level 1 and the build of its file.
        Play.Begin(1);
        Transform constellation = GameObject.Find("Constellation").transform;
        Play.Wait(9);
        Play.Tap(KeyCode.LeftArrow, 6);
        Assert.Equal(1, GameMaster.gameMaster.currentLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Same(GameMaster.gameMaster.myLevels[1], Grid.grid.currLevel_TextAsset);
        Assert.Equal(20.05f, constellation.position.y, 0.0001f);
    }

    [Fact]
    public void LosingAllHealthOrSpaceRestartsTheLevelAtFullHealth()
    {
        // Each turn in this level costs the wizard one of its 4 health, as the 3 after one more
        // turn shows; four turns spend it all, and the level restarts at full health with the rock
        // at (2,2), where the string puts it.
        Play.Game("0 0 0 0\n0 0 0 0\n0 0 1 0\n3 0 0 0\n1 1 1 1");
        for (int i = 0; i < 4; i++)
        {
            Play.Tap(KeyCode.RightArrow, 2);
        }
        Play.Wait(4);
        Assert.Equal(4, Play.Wizard.myHealth.currentHealth);
        Assert.Equal(new Vector2(2, 2), Play.At(Play.Chunks.Single(c => c.rock && Play.At(c).y > 0)));

        Play.Tap(KeyCode.RightArrow, 2);
        Assert.Equal(3, Play.Wizard.myHealth.currentHealth);
        // Space rebuilds the level within the five seconds: health and the rock are back as at the
        // start, and the level number stays 0.
        Play.Tap(KeyCode.Space, 5);
        Assert.Equal(4, Play.Wizard.myHealth.currentHealth);
        Assert.Equal(new Vector2(2, 2), Play.At(Play.Chunks.Single(c => c.rock && Play.At(c).y > 0)));
        Assert.Equal(0, GameMaster.gameMaster.currentLevel);
    }

    [Fact]
    public void WinningTheLastLevelResetsProgressAndTheOutroReturnsToTheTitle()
    {
        // The win from saved level 2 loads scene 3 and resets the save to 0; that scene returns to
        // the title, scene 0, within six seconds.
        Play.Begin(1, 2);
        Play.Wait(9);
        Play.Tap(KeyCode.LeftArrow, 2);
        Play.Tap(KeyCode.DownArrow);
        Play.Tap(KeyCode.RightArrow, 8);
        Assert.Equal(3, Play.Scene);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Play.Wait(6);
        Assert.Equal(0, Play.Scene);
    }

    [Fact]
    public void EscapeInTheGameLoadsTheTitle()
    {
        Play.Begin(1);
        Play.Wait(9);
        // Escape leaves the game for the title, scene 0, within 1.2 seconds.
        Play.Tap(KeyCode.Escape, 1.2f);
        Assert.Equal(0, Play.Scene);
    }

    [Fact]
    public void HealingSpellRechargesAndSpendsAnUnusedChargeAsAHeal()
    {
        // The two turns cost two health, leaving 2; after the win, with the spell's charge never
        // used, the wizard starts the next level at 4 and the spell is ready again.
        Play.Begin(1);
        Play.Wait(9);
        var spell = Play.Get<HealingSpell>("Spell");
        Assert.True(spell.spellAvailable);
        Assert.True(spell.spellImage.enabled);
        Play.Tap(KeyCode.RightArrow, 2);
        Play.Tap(KeyCode.LeftArrow, 2);
        Assert.Equal(2, Play.Wizard.myHealth.currentHealth);
        Play.Tap(KeyCode.LeftArrow, 6);
        Assert.Equal(1, GameMaster.gameMaster.currentLevel);
        Assert.Equal(4, Play.Wizard.myHealth.currentHealth);
        Assert.True(spell.spellAvailable);
    }
}
