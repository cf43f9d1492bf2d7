/*
 * Turns a level text asset into a jagged array of tile codes, indexed first by line and then by
 * space-separated token.
 */
using System.Text.RegularExpressions;
using UnityEngine;

public class ReadTextAsset : MonoBehaviour
{
    public static ReadTextAsset readTextAsset;

    private void Awake()
    {
        readTextAsset = this;
    }
    public string[][] GetStringFromTextAsset(TextAsset ft)
    {
        // With text "a b\nc d", the result is [["a","b"],["c","d"]]; two spaces in a row produce
        // an empty token.
        string[] rowStrings = Regex.Split(ft.text, "\n");
        string[][] tileStrings = new string[rowStrings.Length][];

        for (int j = 0; j < tileStrings.Length; j++)
        {
            tileStrings[j] = Regex.Split(rowStrings[j], " ");
        }

        return tileStrings;
    }}
