/*
 * Moves the selection marker between the grid's shiftable rows. Vertical input steps
 * currentSelection up or down, wrapping at both ends. UpdateSelection then marks exactly one row
 * as selected and glides the marker to that row.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Selector : MonoBehaviour
{
    [SerializeField] private Transform myTransform;

    public GameObject myGameObject;

    public List<Row> myRows;

    /// <summary>
    /// Because Grid adds rows bottom-up, a higher index means a row higher on the screen.
    /// </summary>
    public int currentSelection = 0;

    public Animator myAnimator;

    bool press;

    // Update is called once per frame
    void Update()
    {

        if (myRows.Count == 0 || EndGame.endGame.ending)
            return;

        if (Input.GetAxisRaw("Vertical") > 0  && !press)
        {
            press = true;
            currentSelection++;
            // Moving up from the top wraps to the bottom row; with 3 rows, index 2 goes to 0.
            if (currentSelection >= myRows.Count)
                currentSelection = 0;

            UpdateSelection();
        }
        else  if(Input.GetAxisRaw("Vertical") < 0  && !press)
        {
            press = true;
            currentSelection--;
            if (currentSelection < 0)
                currentSelection = myRows.Count - 1;

            UpdateSelection();
        }
        else
        {
            if(Input.GetAxisRaw("Vertical") == 0 && press)
            {
                press = false;
            }
        }
    }

    public void UpdateSelection()
    {
        foreach (var row in myRows)
        {
            row.selected = false;
            row.GetUnselected();
        }

        myRows[currentSelection].selected = true;
        myRows[currentSelection].GetSelected();

        // Restarting the coroutine makes the glide always start from the marker's current position
        // toward the newest target.
        StopCoroutine("MoveToRow");
        StartCoroutine("MoveToRow");
    }

    IEnumerator MoveToRow()
    {
        var counter = 0f;

        var startPos = myTransform.position;
        while(Vector2.Distance(myTransform.position, myRows[currentSelection].myTransform.position) > 0.1f)
        {
            counter += Time.deltaTime;
            // The Lerp factor reaches 1 after 0.05 seconds, and the loop stops within 0.1 units,
            // after which the marker snaps exactly onto the row.
            myTransform.position = Vector2.Lerp(startPos, myRows[currentSelection].myTransform.position, counter/0.05f);
            yield return null;
        }
        myTransform.position = myRows[currentSelection].myTransform.position;
    }
}
