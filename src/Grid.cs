/*
 * Builds a level from a text asset into a grid of pooled tiles, grouping the inner lines into
 * shiftable rows that the row selector cycles through. NewLevel runs WaitToGenerate, which pauses
 * the game's speed-up, slides the board out, clears it, parses the new asset, slides it back in,
 * regenerates and hands control back to GameMaster. FinishGame does the same teardown without
 * building anything. Other scripts reach it through the static grid field, which is set in Awake.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class Grid : MonoBehaviour
{
    public static Grid grid;

    [SerializeField] private Transform myTransform;

    public Selector rowSelector;

    public int width;
    public int height;
    /// <summary>
    /// Maps each tile's integer position (column, row counted from the bottom) to its pooled Tile;
    /// GenerateWorld fills it and ClearGrid empties it.
    /// </summary>
    public Dictionary<Vector2, Tile> tileDictionary = new Dictionary<Vector2, Tile>();

    public GameObject tileObject;

    public GameObject rowObject;

    public TextAsset currLevel_TextAsset;
    public string[][] currLevel_Strings;

    public Animator myAnimator;
    public Animator wizardAnimator;

    public bool buildingLevel = false;

    private void Awake()
    {
        grid = this;
    }

    private void GenerateWorld()
    {
        tileDictionary = new Dictionary<Vector2, Tile>();

        for (int j = 0; j < currLevel_Strings.Length; j++)
        {
            Row myRow = null;
            // Lines are read from last to first, so the final text line sits at y = 0 and the
            // first line at the top.
            var tileArray = currLevel_Strings[currLevel_Strings.Length - 1 - j];  
            // The bottom line and the top two lines get no Row, so their tiles are parented to the
            // grid itself and cannot be shifted; with 6 lines, only j = 1, 2 and 3 become
            // selectable rows.
            if(j != 0 && j != currLevel_Strings.Length - 2 && j != currLevel_Strings.Length - 1)
            {
                myRow = Bucket.bucket.GetRow();
                myRow.myTransform.position = new Vector2(2, j);
                myRow.myTransform.parent = myTransform;
                rowSelector.myRows.Add(myRow);
            }
            for (int i = 0; i < tileArray.Length; i++)
            {
                var pos = new Vector2(i, j);
                var tile = Bucket.bucket.GetTile();
                tile.myTransform.position = pos;
                tileDictionary.Add(pos, tile);

                
                if(myRow != null)
                {
                    tile.myTransform.parent = myRow.myTransform;
                    myRow.myTiles.Add(tile);
                    tile.myRow = myRow;
                }
                else
                {
                    tile.myTransform.parent = myTransform;
                }
                tile.Populate(tileArray[i]);              

            }
        }

        // Rows were added bottom-up, so the last index selects the topmost shiftable row.
        rowSelector.currentSelection = rowSelector.myRows.Count - 1;

    }

    public void NewLevel(TextAsset newAsset)
    {
        StartCoroutine("WaitToGenerate", newAsset);
    }

    private void ClearGrid()
    {
        // The keys are copied first because removing entries from a Dictionary while enumerating
        // it throws.
        var tileList = new List<Vector2>(tileDictionary.Keys);
        foreach (var tile in tileList)
        {           

            tileDictionary[tile].DestroyTile();
            tileDictionary.Remove(tile);
        }
        tileDictionary = new Dictionary<Vector2, Tile>();

        var rowList = new List<Row>(rowSelector.myRows);
        foreach(var row in rowList)
        {
            rowSelector.myRows.Remove(row);
            row.DestroyRow();
        }
        rowSelector.myRows = new List<Row>();

    }

    IEnumerator WaitToGenerate(TextAsset newAsset)
    {
        buildingLevel = true;
        GameMaster.gameMaster.StopCoroutine("TimeSpeed");
        Time.timeScale = 1.0f;
        myAnimator.ResetTrigger("SlideOut");
        myAnimator.SetTrigger("SlideOut");

        // The wizard falls only when switching to a different asset, not when the same level is
        // reloaded.
        if(wizardAnimator && currLevel_TextAsset != newAsset)
        {
            wizardAnimator.ResetTrigger("Fall");
            wizardAnimator.SetTrigger("Fall");
        }

        rowSelector.myGameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        // WaitForSeconds counts scaled time, so the scale is forced back to 1 before the longer
        // waits that follow.
        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(0.7f);

        ClearGrid();
        while(tileDictionary.Count > 0 || rowSelector.myRows.Count > 0)
        {
            yield return null;
        }

 

        yield return new WaitForSeconds(0.5f);

        currLevel_TextAsset = newAsset;

        // The asset must be parsed here, before GenerateWorld reads currLevel_Strings.
        currLevel_Strings = ReadTextAsset.readTextAsset.GetStringFromTextAsset(currLevel_TextAsset);

        myAnimator.ResetTrigger("SlideIn");
        myAnimator.SetTrigger("SlideIn");

        GenerateWorld();

        yield return new WaitForSeconds(1.0f);

        rowSelector.myGameObject.SetActive(true);
        // UpdateSelection indexes myRows[currentSelection], so it relies on GenerateWorld having
        // created at least one row.
        rowSelector.UpdateSelection();


        buildingLevel = false;
        EndGame.endGame.ending = false;

        GameMaster.gameMaster.ComputerDone();
    }

    public void FinishGame()
    {
        StartCoroutine("ActuallyFinishGame");
    }

    IEnumerator ActuallyFinishGame()
    {
        GameMaster.gameMaster.StopCoroutine("TimeSpeed");
        Time.timeScale = 1.0f;
        myAnimator.ResetTrigger("SlideOut");
        myAnimator.SetTrigger("SlideOut");

        wizardAnimator.ResetTrigger("Fall");
        wizardAnimator.SetTrigger("Fall");


        rowSelector.myGameObject.SetActive(false);

        yield return new WaitForSeconds(0.2f);
        Time.timeScale = 1.0f;
        yield return new WaitForSeconds(0.7f);

        ClearGrid();
        while (tileDictionary.Count > 0 || rowSelector.myRows.Count > 0)
        {
            yield return null;
        }


        yield return new WaitForSeconds(0.5f);
    }
}
