/*
 * Applies gravity to a chunk. CheckFall runs on every GameMaster.ComputerStart and looks at the
 * tile one unit below. If there is no tile, the fall ends, and a falling wizard wins the level. If
 * that tile holds a solid chunk, settled or still arriving, this chunk lands and takes one point
 * of damage if it has health. Otherwise it moves down through NewTile and checks again 0.1 s
 * later, staying listed in GameMaster.fallingChunks until the fall ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chunk_Falling : MonoBehaviour
{
    #region References

    public Chunk myChunk;

    public Animator wizardAnimator;

    public ParticleSystem impactParticles;

    public AudioSource myAudioSource;

    public AudioClip wizardFallClip;

    public AudioClip rockFallClip;

    #endregion

    #region Published
    /// <summary>
    /// Counts tiles dropped in the current fall. Falling-rock sounds and shake need a count above
    /// zero, so a rock that was already resting makes no noise. The count resets whenever a fall
    /// ends.
    /// </summary>
    private int fallCount;
    #endregion

    #region Class Setup
    private void CheckFall()
    {
        // Tiles are looked up by exact world position, so the chunk must sit exactly on tile
        // coordinates. MoveToTile snaps it there.
        if (!Grid.grid.tileDictionary.ContainsKey(new Vector2(myChunk.myTransform.position.x, myChunk.myTransform.position.y - 1)))
        {
            GameMaster.gameMaster.fallingChunks.Remove(myChunk);
            // Dropping the wizard off the bottom of the grid wins the level and also ends the
            // computer's turn.
            if (myChunk.wizard)
            {
                EndGame.endGame.Win();
                GameMaster.gameMaster.ComputerDone();
            }

            if (myChunk.falling && fallCount>0)
            {
                myAudioSource.clip = rockFallClip;
                myAudioSource.pitch = Random.Range(0.6f, 0.8f);
                myAudioSource.Play();
                ScreenShake.screenShake.TriggerShake();
            }

            myChunk.mySelectorRenderer.enabled = false;
            fallCount = 0;
            return;
        }

        Tile nextTile = Grid.grid.tileDictionary[new Vector2(myChunk.myTransform.position.x, myChunk.myTransform.position.y - 1)];

        if (!GameMaster.gameMaster.fallingChunks.Contains(myChunk))
        {
            GameMaster.gameMaster.fallingChunks.Add(myChunk);
        }
 
        // Landing on a settled solid chunk plays the full effects: impact particles, shake for the
        // wizard, rock sound and shake after a real drop, and damage with a squish and sound for
        // chunks that have health.
        foreach (Chunk i in nextTile.myChunks)
        {
            if (i.solid)
            {
                myChunk.currentTile.SettleContents();

                if (impactParticles)
                {
                    impactParticles.Play();
                }
                if (myChunk.wizard)
                {
                    ScreenShake.screenShake.TriggerShake();
                }
                if (myChunk.falling && fallCount > 0)
                {
                    myAudioSource.clip = rockFallClip;
                    myAudioSource.pitch = Random.Range(0.7f, 0.9f);
                    myAudioSource.Play();
                    ScreenShake.screenShake.TriggerShake();
                }
                if (myChunk.myHealth)
                {
                    // If this brings health to zero, UpdateHealth either starts a loss for the
                    // wizard or destroys the chunk.
                    myChunk.myHealth.UpdateHealth(-1);
                    if (wizardAnimator)
                    {
                        wizardAnimator.ResetTrigger("SquishDown");
                        wizardAnimator.SetTrigger("SquishDown");
                        myAudioSource.clip = wizardFallClip;
                        myAudioSource.pitch = 1.1f;
                        myAudioSource.Play();
                    }

                    if (myChunk.wizard)
                    {
                        // A wizard landing ends the computer's turn.
                        GameMaster.gameMaster.ComputerDone();
                    }
                }


                GameMaster.gameMaster.fallingChunks.Remove(myChunk);
                fallCount = 0;
                return;
            }
        }

        // Chunks still arriving count as ground too, so a chunk stacks on one that is still
        // gliding. This path plays no particles, shake or sound.
        foreach (Chunk i in nextTile.myTempChunks)
        {
            if (i.solid)
            {
                myChunk.currentTile.SettleContents();
                if (myChunk.myHealth)
                {
                    myChunk.myHealth.UpdateHealth(-1);
                    if (wizardAnimator)
                    {
                        wizardAnimator.ResetTrigger("SquishDown");
                        wizardAnimator.SetTrigger("SquishDown");
                    }
                    if (myChunk.wizard)
                    {
                        GameMaster.gameMaster.ComputerDone();
                    }
                }

                GameMaster.gameMaster.fallingChunks.Remove(myChunk);
                fallCount = 0;
                return;
            }
        }
        // Nothing solid is below, so the chunk drops one tile. NewTile can decline the move, as it
        // does for lava; the recheck still runs against the unchanged position.
        fallCount++;

        myChunk.NewTile(nextTile);

        StopCoroutine("CheckFallAgain");
        StartCoroutine("CheckFallAgain");
    }
    #endregion

    #region IEnumerators And IEnumerator Functions

    /// <summary>
    /// Waits the same 0.1 s that MoveToTile uses for a glide before checking the next tile.
    /// </summary>
    private IEnumerator CheckFallAgain()
    {
        yield return new WaitForSeconds(0.1f);
        CheckFall();
    }

    #endregion

    #region Conditions

    /// <summary>
    /// Subscribes so each ComputerStart triggers a gravity check, and registers on its chunk.
    /// OnDisable undoes both and stops any pending recheck.
    /// </summary>
    private void OnEnable()
    {
        GameMaster.ComputerStart += CheckFall;
        myChunk.myFalling = this;
    }

    private void OnDisable()
    {
        StopCoroutine("CheckFallAgain");
        GameMaster.ComputerStart -= CheckFall;
        if (myChunk.myFalling == this)
        {
            myChunk.myFalling = null;
        }
    }

    #endregion
}
