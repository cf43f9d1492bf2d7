/*
 * Holds the Chunks that occupy one grid cell. Populate takes a one-character code: any code
 * outside "0" to "5" removes the tile from its row and from Grid's dictionary and then destroys
 * it, "0" leaves it empty, and any other code takes a Chunk from Bucket and parents it here.
 * SettleContents is subscribed to both GameMaster turn-start events; it moves the chunks waiting
 * in myTempChunks into myChunks and clears incomingSolid.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tile : MonoBehaviour {

    public Transform myTransform;
    public Row myRow;

    public List<Chunk> myChunks;
    public List<Chunk> myTempChunks;
    public GameObject chunkObj;

    public int type = 10000;

    public bool incomingSolid;
    
	void Start () {
        
	}
    
    public void Populate(string i) {
        // Subscribing happens before the code check, so rejected tiles subscribe too;
        // WaitToDestroy removes both handlers.
        GameMaster.PlayerStart += SettleContents;
        GameMaster.ComputerStart += SettleContents;

        if(i != "0" && i != "1" && i != "2" && i != "3" && i != "4" && i != "5") {
            if(myRow)
                myRow.myTiles.Remove(this);
            Grid.grid.tileDictionary.Remove(myTransform.position);
            DestroyTile();
            return;
        }

        if(i == "0")
            return;

        Chunk temp = Bucket.bucket.GetChunk();
        temp.Populate(i);
        temp.currentTile = this;
        temp.myTransform.parent = myTransform;
        temp.myTransform.localPosition = Vector2.zero;
        myChunks.Add(temp);
    }

    public void CheckSolids(int newTile) {
        List<Chunk> tempChunks = new List<Chunk>(myChunks);
        foreach (Chunk c in tempChunks) {
            // newTile is an index into the row's myTiles and marks the destination as receiving a
            // solid chunk.
            if(c.solid)
                myRow.myTiles[newTile].incomingSolid = true;
        }
    }

    public void ShiftContentsToTemp(int newTile) {
        // Iterating over a copy lets NewTile change myChunks without breaking the loop.
        List<Chunk> tempChunks = new List<Chunk>(myChunks);
        foreach(Chunk c in tempChunks) 
            c.NewTile(myRow.myTiles[newTile]);
    }

    public void SettleContents() {
        foreach(Chunk c in  new List<Chunk>(myTempChunks)) {
            // A chunk already in myChunks is not added twice.
            if(myTempChunks.Contains(c) && !myChunks.Contains(c)) {
                myChunks.Add(c);
                myTempChunks.Remove(c);
            }
        }
        myTempChunks = new List<Chunk>();
        incomingSolid = false;
    }

    public void ClearChunks() {
        List<Chunk> tempChunks = new List<Chunk>(myTempChunks);
        foreach (Chunk c in tempChunks) {
            c.currentTile = null;
            myTempChunks.Remove(c);
            c.DestroyChunk();
        }

        tempChunks = new List<Chunk>(myChunks);
        foreach (Chunk c in tempChunks) {
            c.currentTile = null;
            myChunks.Remove(c);
            c.DestroyChunk();
        }

        myChunks = new List<Chunk>();
        myTempChunks = new List<Chunk>();
    }

    public void DestroyTile() {
        // Stopping first prevents a second DestroyTile call from running the teardown twice in
        // parallel.
        StopAllCoroutines();
        StartCoroutine("WaitToDestroy");
    }

    IEnumerator WaitToDestroy() {
        ClearChunks();
        while (myChunks.Count > 0 || myTempChunks.Count > 0)
            yield return null;
        GameMaster.PlayerStart -= SettleContents;
        GameMaster.ComputerStart -= SettleContents;
        Bucket.bucket.ReturnTile(this);
    }
}
