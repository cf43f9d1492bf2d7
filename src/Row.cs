/*
 * One horizontal line of tiles that the player can shift left or right, with each tile's contents
 * wrapping around at the ends. Input is read only while the row is selected, it is the player's
 * turn and the game is not ending. A shift first checks every tile, then moves every tile's
 * contents, then plays a sound and ends the player's turn through GameMaster.
 */
using System.Collections.Generic;
using UnityEngine;

public class Row : MonoBehaviour
{
    public Transform myTransform;
    public List<Tile> myTiles;

    public bool selected;

    public AudioClip[] rockSlideClips;
    public AudioSource myAudioSource;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    private bool press;
    // Update is called once per frame
    void Update()
    {

        // The Grid's row selector handles up and down input, and this check means only its chosen
        // row reacts to left and right input.
        if (!selected || !GameMaster.gameMaster.playerTurn || EndGame.endGame.ending)
            return;

        // The press flag allows one shift per push of the axis; it resets only when the axis
        // returns to 0.
        if (Input.GetAxisRaw("Horizontal") > 0  && !press)
        {
            press = true;
            ShiftRight();

            Grid.grid.rowSelector.myAnimator.ResetTrigger("SelectRight");
            Grid.grid.rowSelector.myAnimator.SetTrigger("SelectRight");
        }
            
        else if (Input.GetAxisRaw("Horizontal") < 0 && !press)
        {
            press = true;
            ShiftLeft();

            Grid.grid.rowSelector.myAnimator.ResetTrigger("SelectLeft");
            Grid.grid.rowSelector.myAnimator.SetTrigger("SelectLeft");
        }
        else
        {
            if(Input.GetAxisRaw("Horizontal") == 0 && press)
            {
                press = false;
            }
        }
    }


    private void ShiftLeft()
    {

        int check = 0;
        foreach(var tile in myTiles)
        {
            foreach(var chunk in tile.myChunks)
            {
                // A row with no moveable chunk does not shift, and the player's turn is not used
                // up.
                if (chunk.moveable)
                    check = 1;
            }
        }

        if (check == 0)
            return;
        // Each tile targets the index to its left, and tile 0 wraps to the last index; with 4
        // tiles, 3→2, 2→1, 1→0 and 0→3.
        for(int j = myTiles.Count - 1; j >= 0; j--)
        {
            int plus = j;
            if (plus == 0)
                plus = myTiles.Count;
            myTiles[j].CheckSolids(plus -1);
        }
        // Every tile's CheckSolids runs before any contents move to their temporary slots.
        for(int i = myTiles.Count - 1; i >= 0; i--)
        {
            int plus = i;
            if (plus == 0)
                plus = myTiles.Count;

            myTiles[i].ShiftContentsToTemp(plus - 1);
        }

        PlaySound();

        GameMaster.gameMaster.StopCoroutine("TimeSpeed");
        Time.timeScale = 1.0f;
        GameMaster.gameMaster.PlayerDone();

    }

    private void ShiftRight()
    {

        int check = 0;
        foreach (var tile in myTiles)
        {
            foreach (var chunk in tile.myChunks)
            {
                if (chunk.moveable)
                    check = 1;
            }
        }

        if (check == 0)
            return;


        // Each tile targets the index to its right, and the last tile wraps to index 0; with 4
        // tiles, 0→1, 1→2, 2→3 and 3→0.
        for (int j = 0; j < myTiles.Count; j++)
        {
            int plus = j;
            if (plus == myTiles.Count - 1)
                plus = -1;
            myTiles[j].CheckSolids(plus + 1);
        }
        for (int i = 0; i < myTiles.Count; i++)
        {

            int plus = i;
            if (plus == myTiles.Count - 1)
                plus = -1;
            myTiles[i].ShiftContentsToTemp(plus + 1);
        }
        GameMaster.gameMaster.StopCoroutine("TimeSpeed");
        Time.timeScale = 1.0f;
        GameMaster.gameMaster.PlayerDone();

        PlaySound();
    }

    public void GetSelected()
    {
        foreach (var tile in myTiles)
        {
            foreach (var chunk in tile.myChunks)
            {
                // Only moveable chunks are highlighted, but GetUnselected clears the highlight on
                // every chunk.
                if (chunk.moveable)
                {
                    chunk.mySelectorRenderer.enabled = true;
                }
            }
        }
    }

    public void GetUnselected()
    {
        foreach (var tile in myTiles)
        {
            foreach (var chunk in tile.myChunks)
            {
                chunk.mySelectorRenderer.enabled = false;
            }
        }
    }

    public void DestroyRow()
    {
        selected = false;
        // The tiles are not destroyed here; Grid.ClearGrid destroys them through its dictionary,
        // and this row only goes back to the Bucket pool.
        myTiles = new List<Tile>();

        Bucket.bucket.ReturnRow(this);
    }

    private void PlaySound()
    {
        // The integer form of Random.Range excludes its upper bound, so the index is always a
        // valid clip index.
        myAudioSource.clip = rockSlideClips[Random.Range(0, rockSlideClips.Length)];
        myAudioSource.pitch = Random.Range(0.9f, 1.1f);
        myAudioSource.Play();
    }
}
