/*
 * Pools chunks, rows and tiles. Each list is filled from the children of its holder transform. The
 * Get methods hand out the first pooled item and enable it. The Return methods put an item back
 * under its holder at local origin and disable it. Returned chunks are also reset so they carry no
 * old type flags.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bucket : MonoBehaviour
{
    #region References

    public static Bucket bucket;

    public Transform chunkBucket;

    public Transform rowBucket;

    public Transform tileBucket;

    #endregion

    #region Published

    public List<Chunk> myChunks;

    public List<Row> myRows;

    public List<Tile> myTiles;

    #endregion

    #region Conditions

    /// <summary>
    /// The static reference is set in Awake, but the lists exist only after this component's Start
    /// has run.
    /// </summary>
    private void Awake()
    {
        bucket = this;
    }

    private void Start()
    {
        // GetComponentsInChildren with no argument skips inactive objects, so only active children
        // enter the pools.
        myChunks = new List<Chunk>(chunkBucket.GetComponentsInChildren<Chunk>());
        myRows = new List<Row>(rowBucket.GetComponentsInChildren<Row>());
        myTiles = new List<Tile>(tileBucket.GetComponentsInChildren<Tile>());
    }

    #endregion

    #region Class Setup

    /// <summary>
    /// Returns null on an empty pool instead of creating a new chunk, so callers must cope with
    /// running out. Taking from the front shifts the remaining list.
    /// </summary>
    public Chunk GetChunk()
    {
        if (myChunks.Count == 0)
        {
            return null;
        }

        Chunk tChunk = myChunks[0];
        myChunks.Remove(tChunk);
        tChunk.enabled = true;

        return tChunk;
    }

    public Row GetRow()
    {
        if (myRows.Count == 0)
        {
            return null;
        }

        Row tRow = myRows[0];
        myRows.Remove(tRow);
        tRow.enabled = true;

        return tRow;
    }

    public Tile GetTile()
    {
        if (myTiles.Count == 0)
        {
            return null;
        }

        Tile tTile = myTiles[0];
        myTiles.Remove(tTile);
        tTile.enabled = true;

        return tTile;
    }

    /// <summary>
    /// ResetChunk clears currentTile, so the chunk should already be out of its tile's lists.
    /// DestroyChunk does this before it calls here.
    /// </summary>
    public void ReturnChunk(Chunk returning)
    {
        myChunks.Add(returning);
        returning.myTransform.parent = chunkBucket;
        returning.myTransform.localPosition = Vector2.zero;
        returning.ResetChunk();

        returning.enabled = false;
    }

    /// <summary>
    /// Rows and tiles are only reparented and disabled, not reset.
    /// </summary>
    public void ReturnRow(Row returning)
    {
        myRows.Add(returning);
        returning.myTransform.parent = rowBucket;
        returning.myTransform.localPosition = Vector2.zero;

        returning.enabled = false;
    }

    public void ReturnTile(Tile returning)
    {
        myTiles.Add(returning);
        returning.myTransform.parent = tileBucket;
        returning.myTransform.localPosition = Vector2.zero;

        returning.enabled = false;
    }

    #endregion
}
