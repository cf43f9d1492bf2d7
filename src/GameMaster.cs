/*
 * Runs the turn cycle and level flow for the scene. One instance registers itself in Awake, and
 * other components follow the game through its static events: player turn, computer turn, reset,
 * new level and progression. PlayerDone and ComputerDone hand over the turn only once the shared
 * movingChunks and fallingChunks lists are empty, then ease Time.timeScale toward 1 for the
 * computer or 0 for the player. The saved "CurrentLevel" preference picks which TextAsset
 * Grid.grid builds. Passing the last level resets that value to 0 and plays the outro before
 * loading another scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameMaster : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so if several instances existed the last one to wake would win.
    /// </summary>
    public static GameMaster gameMaster;

    public bool playerTurn;

    /// <summary>
    /// WaitForMovingChunks polls both lists every frame and delays the turn switch until both are
    /// empty.
    /// </summary>
    public List<Chunk> movingChunks;
    public List<Chunk> fallingChunks;

    public List<TextAsset> myLevels;
    /// <summary>
    /// Holds -1 until ResetGame loads the saved index.
    /// </summary>
    public int currentLevel = -1;

    public FadeScreen myFadeScreen, myFadeScreen_Dark;
    public AudioSourceController myAudioSourceController;

    public GameObject selectorObj, backgroundObj;

    public Animator introOutro;

    public AudioSource myAudioSource;
    public AudioClip successClip;

    private void Awake()
    {
        gameMaster = this;
    }

    private void Start()
    {
        if (Particles_DDOL.particles_DDOL)
        {
            Particles_DDOL.particles_DDOL.myGameObject.SetActive(true);
        }
        if (RockWallController.rockWallController)
        {
            RockWallController.rockWallController.myGameObject.SetActive(true);
        }

        StartCoroutine("WaitToStart");
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine("PressedEscape");
        }
        else if (Input.GetKeyDown(KeyCode.Space))
        {
            EndGame.endGame.Lose();
        }
    }

    public static int slowTime;

    public delegate void MasterEvent();

    public static event MasterEvent PlayerStart;
    public static event MasterEvent ComputerStart;
    public static event MasterEvent NewLevel;
    public static event MasterEvent GameReset;
    public static event MasterEvent Progression;

    public void PlayerDone()
    {
        StartCoroutine("WaitForMovingChunks", "Computer");
    }

    public void ComputerDone()
    {
        StartCoroutine("WaitForMovingChunks", "Player");
    }

    /// <summary>
    /// The argument names whose turn starts next; any string other than "Computer" or "Player" just
    /// ends after the wait.
    /// </summary>
    IEnumerator WaitForMovingChunks(string i)
    {
        while (movingChunks.Count > 0 || fallingChunks.Count > 0)
        {
            yield return null;
        }

        if (i == "Computer")
        {
            playerTurn = false;

            // Stopping by name works because TimeSpeed is always started by name, and it keeps two
            // coroutines from writing Time.timeScale at once.
            StopCoroutine("TimeSpeed");
            StartCoroutine("TimeSpeed", 1f);

            if (ComputerStart != null)
            {
                ComputerStart();
            }
        }
        else if (i == "Player")
        {
            playerTurn = true;

            // Time is frozen for the player only during normal play; while the game is ending or a
            // level is building, the scale is left as it is.
            if (!EndGame.endGame.ending && !Grid.grid.buildingLevel)
            {
                StopCoroutine("TimeSpeed");
                StartCoroutine("TimeSpeed", 0f);
            }

            if (PlayerStart != null)
            {
                PlayerStart();
            }
        }
    }

    public void ResetGame()
    {
        StopCoroutine("TimeSpeed");
        Time.timeScale = 1;

        currentLevel = PlayerPrefs.GetInt("CurrentLevel");

        // Guards a saved index that is out of range, for example a stored 7 with five levels
        // becomes 4.
        currentLevel = Mathf.Clamp(currentLevel, 0, myLevels.Count - 1);

        Grid.grid.NewLevel(myLevels[currentLevel]);

        if (GameReset != null)
        {
            GameReset();
        }

        if (NewLevel != null)
        {
            NewLevel();
        }
    }

    public void NextLevel()
    {
        myAudioSource.clip = successClip;
        myAudioSource.Play();

        currentLevel++;
        PlayerPrefs.SetInt("CurrentLevel", currentLevel);

        // With three levels, finishing index 2 makes currentLevel 3, so the save resets to 0 and
        // the ending runs instead of building a level.
        if (currentLevel >= myLevels.Count)
        {
            PlayerPrefs.SetInt("CurrentLevel", 0);

            StartCoroutine("WaitToComplete", 3);
        }
        else
        {
            Grid.grid.NewLevel(myLevels[PlayerPrefs.GetInt("CurrentLevel")]);

            if (NewLevel != null)
            {
                NewLevel();
            }

            if (Progression != null)
            {
                Progression();
            }
        }
    }

    /// <summary>
    /// Interpolates from the current scale to newTime over 0.3 seconds of accumulated deltaTime.
    /// </summary>
    IEnumerator TimeSpeed(float newTime)
    {
        float counter = 0;
        float starttime = Time.timeScale;

        while (Mathf.Abs(Time.timeScale - newTime) > 0.001f)
        {
            counter += Time.deltaTime;

            Time.timeScale = Mathf.Lerp(starttime, newTime, counter / 0.3f);

            yield return null;
        }

        // Snaps to the exact target once the loop gets within 0.001 of it.
        Time.timeScale = newTime;
    }

    IEnumerator WaitToStart()
    {
        myFadeScreen.StartFade(new Vector2(0, 1), 0.5f);
        yield return new WaitForSeconds(0.5f);
        myFadeScreen.StartFade(new Vector2(1, 0), 2f);

        yield return new WaitForSeconds(5f);

        selectorObj.SetActive(true);
        // Runs only after the fades finish, and loads the saved level.
        ResetGame();
    }

    IEnumerator PressedEscape()
    {
        myFadeScreen_Dark.StartFade(new Vector2(0, 1), 1f);
        // Realtime waits let this finish even while the player's turn holds timeScale at 0.
        yield return new WaitForSecondsRealtime(0.7f);
        myAudioSourceController.StartFade(new Vector2(0.8f, 0f), 0.3f);
        yield return new WaitForSecondsRealtime(0.3f);
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// num is the scene build index loaded at the end; NextLevel passes 3.
    /// </summary>
    IEnumerator WaitToComplete(int num)
    {
        Grid.grid.FinishGame();
        yield return new WaitForSeconds(1.5f);   //wait a few moments for chunks to do their thing

        introOutro.Play(0);

        myAudioSourceController.StartFade(new Vector2(0.8f, 0f), 1f);
        yield return new WaitForSecondsRealtime(3f);

        myFadeScreen.StartFade(new Vector2(0f, 1f), 2f);
        yield return new WaitForSecondsRealtime(2f);

        SceneManager.LoadScene(num);
    }
}
