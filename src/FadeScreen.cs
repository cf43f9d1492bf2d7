/*
 * Fades an Image's alpha from one value to another over a set time, on unscaled time, and sets
 * finished once the target is reached.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FadeScreen : MonoBehaviour
{
    #region References
    public Image transitionImage;
    #endregion

    #region Published
    public float startAlpha;
    public float targetAlpha;

    public float targetTime;

    public bool finished;
    #endregion

    #region Class Setup

    /// <summary>
    /// tAlpha.x is the starting alpha, tAlpha.y the target and tTime the duration in seconds.
    /// </summary>
    public void StartFade(Vector2 tAlpha, float tTime)
    {
        startAlpha = tAlpha.x;
        targetAlpha = tAlpha.y;
        targetTime = tTime;

        finished = false;
        StartCoroutine("Transition");
    }

    #endregion

    #region IEnumerators And IEnumerator Functions

    private IEnumerator Transition()
    {
        transitionImage.color = new Color(transitionImage.color.r, transitionImage.color.g, transitionImage.color.b, startAlpha);

        Color curCol = transitionImage.color;
        float curAlpha = curCol.a;
        float counter = 0;

        // This lerps from the fixed start alpha, so the fade is linear. It lands exactly on the
        // target once counter reaches targetTime. Example: a fade from 0 to 1 over 0.5 s at 0.1 s
        // per frame steps 0.2, 0.4, 0.6, 0.8, 1.
        while (curCol.a != targetAlpha)
        {
            // Unscaled time lets the fade run while the game is paused or slowed.
            counter += Time.unscaledDeltaTime;
            curCol = new Color(curCol.r, curCol.g, curCol.b, Mathf.Lerp(curAlpha, targetAlpha, counter / targetTime));
            transitionImage.color = curCol;

            yield return null;
        }

        finished = true;
    }

    #endregion
}
