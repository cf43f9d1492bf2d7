/*
 * Pages through lore screens on the start screen. OpenLore shows the background and page 0. Each
 * rightward press moves to the next page, and passing the last page closes the lore and clears the
 * start screen's readingLore flag, which stops input handling.
 */
using System.Collections;
using System.Collections.Generic; 
using UnityEngine;

public class NarrativeController : MonoBehaviour
{
    public static NarrativeController narrativeController;

    public GameObject[] pages;
    public int pageNum;

    public GameObject background;

    public StartScreen myStartScreen;

    private bool press;
    private bool coolingdown;
    private void Awake()
    {
        narrativeController = this;
    }
    private void Update()
    {
        // Input is ignored unless the start screen reports that lore is being read.
        if (!myStartScreen.readingLore)
            return;
        // The press flag allows one page turn per push of the axis, and the 0.25-second cooldown
        // stops a page turn right after a page opens.
        if(Input.GetAxisRaw("Horizontal") > 0 && !press && !coolingdown)
        {
            press = true;
            NextPage();
        }
        else if(Input.GetAxisRaw("Horizontal") == 0 && press)
        {
            press = false;
        }
    }

    public void OpenLore()
    {
        pageNum = 0;

        background.SetActive(true);

        OpenPage();
    }

    private void OpenPage()
    {
        foreach (var page in pages)
        {
            // Only the page whose array index equals pageNum stays active.
            if(System.Array.IndexOf(pages, page) != pageNum)
            {
                page.SetActive(false);
            }
            else
            {
                page.SetActive(true);
            }
        }
        StartCoroutine("Cooldown");
    }

    private void NextPage()
    {
        pageNum++;
        // Going past the last page closes the lore instead of opening a page.
        if(pageNum < pages.Length)
        {
            OpenPage();
        }
        else
        {
            CloseLore();
        }

        StartCoroutine("Cooldown");
    }

    public void CloseLore()
    {
        background.SetActive(false);

        foreach(var page in pages)
        {
            page.SetActive(false);
        }

        myStartScreen.readingLore = false;
    }

    IEnumerator Cooldown()
    {
        coolingdown = true;
        yield return new WaitForSeconds(0.25f);
        coolingdown = false;
    }
}
