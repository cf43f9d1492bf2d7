/*
 * Holds a chunk's hit points. Changes go through UpdateHealth, HealCompletely or KillCompletely.
 * At zero, the wizard starts a loss through EndGame and any other chunk returns to the pool. The
 * wizard's health is mirrored in a HealthMeter found by the name "Health", which keeps the value
 * while this component is disabled. The wizard heals fully on GameMaster.GameReset and on
 * HealingSpell.Heal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chunk_Health : MonoBehaviour
{
    #region References

    public Chunk myChunk;

    public HealthMeter myHealthMeter;

    #endregion

    #region Published

    public int totalHealth;

    public int currentHealth;

    public bool invincible;

    #endregion

    #region Class Setup

    /// <summary>
    /// Positive values heal and negative values damage, and the result is clamped to
    /// 0..totalHealth. Damage is ignored during the brief invincibility after a full heal. Example:
    /// total 3, current 1 and incoming -2 gives -1, which is clamped to 0 and ends the chunk.
    /// </summary>
    public void UpdateHealth(int incoming)
    {
        if (incoming < 0 && invincible)
        {
            return;
        }

        currentHealth += incoming;

        if (currentHealth > totalHealth)
        {
            currentHealth = totalHealth;
        }
        else if (currentHealth < 0)
        {
            currentHealth = 0;
        }

        if (myHealthMeter)
        {
            myHealthMeter.UpdateHealth(false);
        }

        if (currentHealth == 0)
        {
            if (myChunk.wizard)
            {
                EndGame.endGame.Lose();
            }
            else
            {
                myChunk.DestroyChunk();
            }
        }
    }

    /// <summary>
    /// Once EndGame is ending, only the meter is refreshed. Otherwise the wizard's pending loss is
    /// cancelled and its burning stopped, then a 0.1 s invincibility window starts.
    /// </summary>
    public void HealCompletely()
    {
        currentHealth = totalHealth;

        if (myHealthMeter)
        {
            myHealthMeter.UpdateHealth(!EndGame.endGame.ending);
        }

        if (EndGame.endGame.ending)
        {
            return;
        }

        if (myChunk.wizard)
        {
            EndGame.endGame.CancelLose();
            myChunk.burningParticles.Stop();
        }

        // Unity's boolean check is false for a destroyed component, so no coroutine starts on one.
        if (!this)
        {
            return;
        }
        StopCoroutine("Invincible");
        StartCoroutine("Invincible");
    }

    public void KillCompletely()
    {
        currentHealth = 0;

        if (myHealthMeter)
        {
            myHealthMeter.UpdateHealth(false);
        }

        if (myChunk.wizard)
        {
            EndGame.endGame.Lose();
        }
        else
        {
            myChunk.DestroyChunk();
        }
    }

    #endregion

    #region IEnumerators And IEnumerator Functions

    private IEnumerator Invincible()
    {
        invincible = true;
        yield return new WaitForSeconds(0.1f);
        invincible = false;
    }

    #endregion

    #region Conditions

    /// <summary>
    /// myChunk.wizard is read here, so the chunk must be populated before this component is enabled
    /// for the wizard setup to run. The wizard then takes its health from the meter, overriding the
    /// full value set just above.
    /// </summary>
    private void OnEnable()
    {
        myChunk.myHealth = this;
        currentHealth = totalHealth;

        if (myChunk.wizard)
        {
            GameMaster.GameReset += HealCompletely;
            myHealthMeter = GameObject.Find("Health").GetComponent<HealthMeter>();
            myHealthMeter.NewHealth(this);
            currentHealth = myHealthMeter.playerCurrentHealth;

            HealingSpell.Heal += HealCompletely;
        }
    }

    /// <summary>
    /// The wizard writes its health back to the meter before the value is reset, so it survives a
    /// disable and re-enable.
    /// </summary>
    private void OnDisable()
    {
        if (myChunk.myHealth == this)
        {
            myChunk.myHealth = null;
        }

        if (myChunk.wizard)
        {
            myHealthMeter.playerCurrentHealth = currentHealth;
        }

        currentHealth = totalHealth;
        myHealthMeter = null;

        if (myChunk.wizard)
        {
            GameMaster.GameReset -= HealCompletely;
            HealingSpell.Heal -= HealCompletely;
        }
    }

    #endregion
}
