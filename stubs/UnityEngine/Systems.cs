// Stands in for the Unity engine: time, input, saved preferences, scenes and the application,
// written from the calls in src/. Not Unity's code.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// timeScale scales deltaTime, time and WaitForSeconds; unscaledDeltaTime ignores it.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; internal set; }

        public static float time
        {
            get { return (float)PlayerLoop.scaledTime; }
        }
    }

    public enum KeyCode
    {
        None,
        Space,
        Escape,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    /// <summary>
    /// Reads the key that the player loop holds down in this frame.
    /// </summary>
    public static class Input
    {
        public static float GetAxisRaw(string axisName)
        {
            KeyCode key = PlayerLoop.held;
            if (axisName == "Horizontal")
            {
                return key == KeyCode.RightArrow ? 1 : key == KeyCode.LeftArrow ? -1 : 0;
            }
            return key == KeyCode.UpArrow ? 1 : key == KeyCode.DownArrow ? -1 : 0;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return PlayerLoop.held == key;
        }
    }

    /// <summary>
    /// Kept in a file in the working folder, one "key=value" line each, so values last between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        private const string fileName = "PlayerPrefs.txt";

        private static Dictionary<string, int> values;

        public static int GetInt(string key)
        {
            Load();
            return values.GetValueOrDefault(key);
        }

        public static void SetInt(string key, int value)
        {
            Load();
            values[key] = value;
            var lines = new List<string>();
            foreach (KeyValuePair<string, int> pair in values)
            {
                lines.Add(pair.Key + "=" + pair.Value);
            }
            File.WriteAllLines(fileName, lines);
        }

        private static void Load()
        {
            if (values != null)
            {
                return;
            }
            values = new Dictionary<string, int>();
            if (File.Exists(fileName))
            {
                foreach (string line in File.ReadAllLines(fileName))
                {
                    string[] pair = line.Split('=');
                    values[pair[0]] = int.Parse(pair[1]);
                }
            }
        }
    }

    public static class Application
    {
        /// <summary>
        /// Ends the player loop, and with it the program.
        /// </summary>
        public static void Quit()
        {
            PlayerLoop.quitting = true;
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;

        public static bool operator ==(Scene a, Scene b)
        {
            return a.buildIndex == b.buildIndex;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a.buildIndex != b.buildIndex;
        }

        public override bool Equals(object other)
        {
            return other is Scene scene && scene == this;
        }

        public override int GetHashCode()
        {
            return buildIndex;
        }
    }

    public static class SceneManager
    {
        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            PlayerLoop.pendingScene = sceneBuildIndex;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = PlayerLoop.activeScene };
        }

        public static Scene GetSceneByBuildIndex(int buildIndex)
        {
            return new Scene { buildIndex = buildIndex };
        }
    }
}

namespace UnityEngine.Events
{
    // GameMaster imports this namespace; nothing in src/ uses a type of it.
    public delegate void UnityAction();
}
