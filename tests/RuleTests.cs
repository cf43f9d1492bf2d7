/*
 * Checks single game rules: the level text reader, health limits and the heal's invincibility, a
 * lose and a possible win in one turn, the outside lights chosen from the saved level, and the
 * tutorial hint.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests
{
    [Fact]
    public void ReadTextAssetKeepsCarriageReturnsAndATrailingNewlineGivesALine()
    {
        Play.Begin(1);
        // Lines split only at '\n' and then at spaces, so "1 0\r\n0 1\n" gives ["1","0\r"],
        // ["0","1"] and a last line [""] after the final newline.
        string[][] lines = ReadTextAsset.readTextAsset.GetStringFromTextAsset(new TextAsset("1 0\r\n0 1\n"));
        Assert.Equal(3, lines.Length);
        Assert.Equal(new[] { "1", "0\r" }, lines[0]);
        Assert.Equal(new[] { "" }, lines[2]);
    }

    [Fact]
    public void HealthClampsAndAHealBrieflyBlocksDamage()
    {
        Play.Game("0 0 0 0\n0 0 0 0\n0 0 1 0\n3 0 0 0\n1 1 1 1");
        Chunk_Health health = Play.Wizard.myHealth;
        // From 4, -1 gives 3 and +5 clamps at 4; after another -1, a full heal makes the wizard
        // invincible, so the next -1 is ignored until a two-second turn has passed.
        health.UpdateHealth(-1);
        health.UpdateHealth(5);
        Assert.Equal(4, health.currentHealth);
        health.UpdateHealth(-1);
        health.HealCompletely();
        health.UpdateHealth(-1);
        Assert.Equal(4, health.currentHealth);
        Play.Tap(KeyCode.RightArrow, 2);
        Assert.False(health.invincible);
    }

    [Fact]
    public void WinIsIgnoredWhileALoseIsPending()
    {
        // Whatever else the turn brings, the pending lose wins: scene, level and save stay, and
        // the rebuilt level puts the wizard back at (0,3).
        Play.Game("0 0 0\n3 0 0\n1 0 0\n2 0 0\nx 1 1");
        Play.Tap(KeyCode.RightArrow, 6);
        Assert.Equal(1, Play.Scene);
        Assert.Equal(0, GameMaster.gameMaster.currentLevel);
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(new Vector2(0, 3), Play.At(Play.Wizard));
    }

    [Fact]
    public void OutsideLightsShowTheStageOfTheSavedLevel()
    {
        Play.Begin(1, 12);
        var lights = Play.Get<OutsideLightController>("Outside");
        Assert.True(lights.topLight.activeSelf);
        Assert.False(lights.lights[1].enabled);
        Assert.True(lights.lights[2].enabled);

        Play.Begin(1, 27);
        lights = Play.Get<OutsideLightController>("Outside");
        Assert.True(lights.bottomLight.activeSelf);
        Assert.False(lights.topLight.activeSelf);
        Assert.True(lights.lights[5].enabled);
        Assert.False(lights.lights[6].enabled);
    }

    [Fact]
    public void TutorialShowsTheHintOncePerLevel()
    {
        Play.Begin(1);
        Play.Wait(9);
        Text hint = Play.Get<TutorialController>("Tutorial").myTutorials[0];
        Assert.True(hint.enabled);
        float alphaAtTurn = -1;
        // Reads the hint's alpha when the next player turn starts; 1 means it is still fully shown
        // then.
        GameMaster.MasterEvent check = () => alphaAtTurn = hint.color.a;
        GameMaster.PlayerStart += check;
        Play.Tap(KeyCode.RightArrow, 2);
        GameMaster.PlayerStart -= check;
        Assert.Equal(1, alphaAtTurn);

        Play.Tap(KeyCode.LeftArrow);
        Play.Tap(KeyCode.LeftArrow, 6);
        Assert.Equal(1, GameMaster.gameMaster.currentLevel);
        Assert.False(hint.enabled);
    }
}
