using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the example's scenes through the stand-in's player loop with a fixed step and no waiting.
/// </summary>
internal static class Play
{
    private const float step = 1 / 60f;

    public static void Begin(int scene, int savedLevel = 0)
    {
        Scenes.Register();
        PlayerPrefs.SetInt("CurrentLevel", savedLevel);
        PlayerLoop.Begin(scene);
    }

    /// <summary>
    /// Builds the game with this level, followed by a copy so that a win shows, instead of the
    /// files, and waits for the first turn.
    /// </summary>
    public static void Game(string level)
    {
        Begin(1);
        GameMaster.gameMaster.myLevels = new List<TextAsset> { new TextAsset(level), new TextAsset(level) };
        Wait(9);
    }

    public static void Wait(float seconds)
    {
        for (float t = 0; t < seconds; t += step)
        {
            PlayerLoop.Step(step);
        }
    }

    public static void Tap(KeyCode key, float settle = 0.5f)
    {
        PlayerLoop.Press(key);
        Wait(settle);
    }

    public static int Scene
    {
        get { return SceneManager.GetActiveScene().buildIndex; }
    }

    public static T Get<T>(string objectName) where T : Component
    {
        return GameObject.Find(objectName).GetComponent<T>();
    }

    public static IEnumerable<Chunk> Chunks
    {
        get { return Grid.grid.tileDictionary.Values.SelectMany(t => t.myChunks.Concat(t.myTempChunks)); }
    }

    public static Chunk Wizard
    {
        get { return Chunks.Single(c => c.wizard); }
    }

    public static Vector2 At(Chunk chunk)
    {
        return chunk.myTransform.position;
    }
}
