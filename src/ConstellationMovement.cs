/*
 * Nudges this transform up 0.05 units, eased over one second, each time GameMaster raises
 * Progression.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConstellationMovement : MonoBehaviour
{
    [SerializeField]
    private Transform myTransform;

    #region Class Setup

    /// <summary>
    /// Restarting takes the current position as the new start. An interrupted nudge therefore ends
    /// 0.05 above wherever it had reached, not above its old target.
    /// </summary>
    private void Move()
    {
        StopCoroutine("ActuallyMove");
        StartCoroutine("ActuallyMove");
    }

    #endregion

    #region IEnumerators And IEnumerator Functions

    private IEnumerator ActuallyMove()
    {
        float counter = 0;
        Vector2 startPos = myTransform.position;
        Vector2 endPos = new Vector2(myTransform.position.x, myTransform.position.y + 0.05f);

        // The lerp is linear over one second (counter / 1). The loop exits within 0.001 units, and
        // the position is then snapped.
        while (Vector2.Distance(myTransform.position, endPos) > 0.001f)
        {
            counter += Time.deltaTime;
            myTransform.position = Vector2.Lerp(startPos, endPos, counter / 1);

            yield return null;
        }
        myTransform.position = endPos;
    }

    #endregion

    #region Conditions

    private void OnEnable()
    {
        GameMaster.Progression += Move;
    }


    private void OnDisable()
    {
        GameMaster.Progression -= Move;
    }

    #endregion
}
