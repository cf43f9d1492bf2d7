/*
 * Represents one occupant of a grid tile: rock, lava, wizard, health pickup or falling rock,
 * chosen by a code string in Populate. Populate sets the behaviour flags and shows the matching
 * child visual. NewTile moves the chunk by taking it out of the old tile's lists, adding it to the
 * new tile's temporary list and gliding it there in MoveToTile. While gliding it is listed in
 * GameMaster.movingChunks, and on arrival CheckSurroundings resolves contact with the tile's other
 * chunks. DestroyChunk unlinks it from the tile and from GameMaster's lists, then hands it to the
 * Bucket pool, which calls ResetChunk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chunk : MonoBehaviour
{
    #region References

    public Transform myTransform;

    public GameObject myGameObject;

    public GameObject wizardObj;

    public GameObject rockObj;

    public GameObject lavaObj;

    public GameObject healthObj;

    public GameObject fallingObj;

    #endregion

    #region Published

    /// <summary>
    /// Chunk_Falling reads this flag: a falling chunk stops above any tile holding a solid chunk.
    /// </summary>
    public bool solid;

    public bool pain;

    public bool death;

    public bool heal;

    public bool air;

    public bool rock;

    public bool lava;

    public bool wizard;

    public bool health;

    public bool falling;

    public bool moveable;

    public Tile currentTile;

    /// <summary>
    /// Chunk_Health and Chunk_Falling set these references themselves when enabled and clear them
    /// when disabled.
    /// </summary>
    public Chunk_Health myHealth;

    public Chunk_Falling myFalling;

    public ParticleSystem burningParticles;

    public Animator myAnimator;

    public SpriteRenderer mySelectorRenderer;

    public AudioSource myAudioSource;

    public AudioClip burningClip;

    #endregion

    #region Conditions

    private void Start()
    {
    }

    #endregion

    #region Class Setup

    /// <summary>
    /// Coroutines stop first so an unfinished MoveToTile cannot run CheckSurroundings on a pooled
    /// chunk. Each removal is guarded, so lists that do not hold the chunk are skipped.
    /// </summary>
    public void DestroyChunk()
    {
        StopAllCoroutines();

        if (currentTile)
        {
            if (currentTile.myChunks.Contains(this))
            {
                currentTile.myChunks.Remove(this);
            }
            if (currentTile.myTempChunks.Contains(this))
            {
                currentTile.myTempChunks.Remove(this);
            }
        }

        if (GameMaster.gameMaster.movingChunks.Contains(this))
        {
            GameMaster.gameMaster.movingChunks.Remove(this);
        }
        if (GameMaster.gameMaster.fallingChunks.Contains(this))
        {
            GameMaster.gameMaster.fallingChunks.Remove(this);
        }


        Bucket.bucket.ReturnChunk(this);
    }

    /// <summary>
    /// Returns the chunk to a blank state: every type flag false, no visuals, selector hidden and
    /// no tile.
    /// </summary>
    public void ResetChunk()
    {
        if (myFalling)
        {
            myFalling = null;
        }

        rock = false;
        lava = false;
        wizard = false;
        health = false;
        falling = false;

        heal = false;
        solid = false;
        pain = false;

        moveable = false;

        rockObj.SetActive(false);
        lavaObj.SetActive(false);
        wizardObj.SetActive(false);
        healthObj.SetActive(false);
        fallingObj.SetActive(false);
        mySelectorRenderer.enabled = false;

        currentTile = null;
    }

    /// <summary>
    /// The codes are "1" rock, "2" lava, "3" wizard, "4" health and "5" falling rock. Any other
    /// string leaves every flag false. Flags are only ever set here, so this expects a chunk
    /// already cleared by ResetChunk.
    /// </summary>
    public void Populate(string i)
    {
        if (i == "1")
        {
            rock = true;
            solid = true;

            moveable = true;

            rockObj.SetActive(true);
        }
        else if (i == "2")
        {
            lava = true;
            pain = true;

            lavaObj.SetActive(true);

            // Only a nonzero volume is overwritten, so a source already at zero stays silent.
            if (myAudioSource.volume != 0)
            {
                myAudioSource.volume = 0.6f;
            }
        }
        else if (i == "3")
        {
            wizard = true;
            // The wizard chunk hands its animator to the grid.
            Grid.grid.wizardAnimator = myAnimator;

            wizardObj.SetActive(true);
            if (myAudioSource.volume != 0)
            {
                myAudioSource.volume = 1f;
            }
        }
        else if (i == "4")
        {
            health = true;
            heal = true;

            healthObj.SetActive(true);
        }
        else if (i == "5")
        {
            rock = true;
            solid = true;
            falling = true;

            moveable = true;

            fallingObj.SetActive(true);

            if (myAudioSource.volume != 0)
            {
                myAudioSource.volume = 0.6f;
            }
        }
    }

    /// <summary>
    /// Lava never moves. During the player's turn, the wizard and health pickups move only if their
    /// current tile has incomingSolid set; at other times they move freely. currentTile must
    /// already be set before this is called.
    /// </summary>
    public void NewTile(Tile newTile)
    {
        if (lava)
        {
            return;
        }

        if ((wizard || health) && GameMaster.gameMaster.playerTurn)
        {
            if (!currentTile.incomingSolid)
            {
                return;
            }
        }
        
        if (currentTile.myChunks.Contains(this))
        {
            currentTile.myChunks.Remove(this);
        }
        if (currentTile.myTempChunks.Contains(this))
        {
            currentTile.myTempChunks.Remove(this);
        }

        currentTile = newTile;
        // The chunk joins the destination's temporary list rather than myChunks. Moving on or
        // being destroyed removes it from whichever list holds it.
        currentTile.myTempChunks.Add(this);

        myTransform.parent = currentTile.myTransform;
        // Restarting the coroutine lets a move that interrupts a glide start from the chunk's
        // current position.
        StopCoroutine("MoveToTile");
        StartCoroutine("MoveToTile");
    }

    /// <summary>
    /// Resolves contact with every other settled chunk on the tile. A chunk with health that meets
    /// lava dies and makes the lava play its burning clip, and a wizard also shows fire particles.
    /// A chunk with health that meets a health pickup heals fully and consumes it. A chunk with
    /// health that meets the wizard heals the wizard and is destroyed itself. A falling rock kills
    /// any wizard or health pickup it shares a tile with.
    /// </summary>
    private void CheckSurroundings()
    {
        // Loops over a copy because DestroyChunk removes entries from currentTile.myChunks during
        // the loop.
        List<Chunk> tList = new List<Chunk>(currentTile.myChunks);

        foreach (Chunk i in tList)
        {
            if (i != this)
            {
                if (myHealth)
                {
                    if (i.lava)
                    {
                        myHealth.KillCompletely();

                        i.myAudioSource.clip = i.burningClip;
                        i.myAudioSource.Play();

                        if (wizard)
                        {
                            burningParticles.Play();
                        }
                    }
                    if (i.health)
                    {
                        myHealth.HealCompletely();
                        i.DestroyChunk();
                    }
                    if (i.wizard)
                    {
                        i.myHealth.HealCompletely();
                        DestroyChunk();
                    }
                }
                if (falling)
                {
                    if (i.wizard || i.health)
                    {
                        i.myHealth.KillCompletely();
                    }
                }
            }
        }
    }

    #endregion

    #region IEnumerators And IEnumerator Functions

    /// <summary>
    /// moveRate serves as both the glide time in seconds and the snap distance. The loop exits once
    /// the chunk is within 0.1 units, then the position is snapped exactly. Example: for one unit
    /// of travel at 60 fps, t grows by about 0.167 per frame, so the glide ends in about 6 frames.
    /// </summary>
    private IEnumerator MoveToTile()
    {
        if (!GameMaster.gameMaster.movingChunks.Contains(this))
        {
            GameMaster.gameMaster.movingChunks.Add(this);
        }

        float counter = 0;
        Vector2 startPos = myTransform.position;
        float moveRate = 0.1f;

        bool left = true;
        // Direction is taken before moving so the squish leans the right way. A purely vertical
        // move counts as left.
        if (currentTile.myTransform.position.x > myTransform.position.x)
        {
            left = false;
        }

        while (Vector2.Distance(myTransform.position, currentTile.myTransform.position) > moveRate)
        {
            counter += Time.deltaTime;
            myTransform.position = Vector2.Lerp(startPos, currentTile.myTransform.position, counter / moveRate);

            yield return null;
        }
        myTransform.position = currentTile.myTransform.position;

        // Contact is resolved only after arrival, and before the chunk leaves movingChunks.
        CheckSurroundings();

        if (GameMaster.gameMaster.movingChunks.Contains(this))
        {
            GameMaster.gameMaster.movingChunks.Remove(this);
        } 
         
        if (left)
        {
            myAnimator.ResetTrigger("SquishLeft");
            myAnimator.SetTrigger("SquishLeft");
        }
        else
        {
            myAnimator.ResetTrigger("SquishRight");
            myAnimator.SetTrigger("SquishRight");
        }
    }

    #endregion
}
