/*
 * Decides how a level ends. Win and Lose both start WaitToFinish, which waits for the player's
 * turn while holding time at normal speed. It then either advances with NextLevel or restarts with
 * ResetGame. ending lets only the first outcome take effect, and losing marks an outcome still
 * waiting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EndGame : MonoBehaviour
{
    #region References

    public static EndGame endGame;

    #endregion

    #region Published

    public bool ending;

    public bool losing;

    #endregion

    #region Conditions

    private void Awake()
    {
        endGame = this;
    }
    #endregion

    #region Class Setup

    /// <summary>
    /// Ignored once an outcome is waiting or done, so a win cannot override a loss in progress.
    /// </summary>
    public void Win()
    {
        if (ending || losing)
        {
            return;
        }

        StartCoroutine("WaitToFinish", 1);
    }

    /// <summary>
    /// Not gated, so a loss can start while a win waits. Whichever coroutine reaches the player's
    /// turn first sets ending, and the other then does nothing.
    /// </summary>
    public void Lose()
    {
        StartCoroutine ("WaitToFinish", 0);
    }

    /// <summary>
    /// Stopping by name ends every WaitToFinish coroutine, which also cancels a waiting win.
    /// </summary>
    public void CancelLose()
    {
        StopCoroutine("WaitToFinish");
        losing = false;
    }

    private void ResetGame() 
    {
    }

    #endregion

    #region IEnumerators And IEnumerator Functions

    private IEnumerator WaitToFinish(int incoming)
    {
        losing = true;

        // While waiting, any time-scale change is undone and GameMaster's TimeSpeed coroutine is
        // stopped.
        while (!GameMaster.gameMaster.playerTurn)
        {
            if (Time.timeScale != 1)
            {
                GameMaster.gameMaster.StopCoroutine("TimeSpeed");
                Time.timeScale = 1;
            }
            yield return null;
        }

        // 0 means lose; any other value means win.
        if (incoming == 0)
        {
            ActuallyLose();
        }
        else
        {
            ActuallyWin();
        }
    }

    private void ActuallyWin()
    {
        if (ending)
        {
            return;
        }
        ending = true;
        losing = false;
        GameMaster.gameMaster.NextLevel();
    }

    private void ActuallyLose()
    {
        if (ending)
        {
            return;
        }
        ending = true;
        losing = false;
        GameMaster.gameMaster.ResetGame();
    }

    #endregion

    #region Conditions

    private void OnEnable()
    {
        GameMaster.NewLevel += ResetGame;
    }

    private void OnDisable()
    {
        GameMaster.NewLevel -= ResetGame;
    }
    #endregion
}
