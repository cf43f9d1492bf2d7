/*
 * Shows one tutorial Text per level. On each PlayerStart it fades in the entry at GameMaster's
 * currentLevel, and on NewLevel it fades out every enabled entry. The subscriptions last only
 * while the component is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour
{
    public Text[] myTutorials;
    private Text curText;

    private void NewTut() {
        // Out-of-range levels and empty slots are skipped, and so is an entry that is already
        // enabled, so a repeated PlayerStart in the same level does not restart its fade.
        if(GameMaster.gameMaster.currentLevel < myTutorials.Length && GameMaster.gameMaster.currentLevel >= 0 && myTutorials[GameMaster.gameMaster.currentLevel] && !myTutorials[GameMaster.gameMaster.currentLevel].enabled) {
            StopCoroutine("TextStyle");
            curText = myTutorials[GameMaster.gameMaster.currentLevel];
            curText.enabled = true;
            StartCoroutine("TextStyle");
        }
    }

    private void ClearTut() {
        foreach(Text t in myTutorials) {
            if(t && t.enabled)
                StartCoroutine("TextFade", t);
        }
    }

    private IEnumerator TextStyle() {
        curText.color = new Color(curText.color.r, curText.color.g, curText.color.b, 0);

        Color temp = curText.color;

        while(curText.color.a < 1) {
            // Adding 0.025 per frame reaches full alpha after 40 frames, so the fade-in time
            // depends on the frame rate.
            temp = new Color(temp.r,temp.g,temp.b,temp.a+.025f);
            curText.color = temp;
            yield return null;
        }
        curText.color = new Color(curText.color.r, curText.color.g, curText.color.b, 1);

    }

    private IEnumerator TextFade(Text incoming) {
        incoming.color = new Color(incoming.color.r, incoming.color.g, incoming.color.b, 1);

        Color temp = incoming.color;
        
        while(incoming.color.a > 0) {
            // Subtracting 0.1 per frame fades the text out in about 10 frames, after which it is
            // disabled.
            temp = new Color(temp.r, temp.g, temp.b, temp.a - .1f);
            incoming.color = temp;
            yield return null;
        }
        incoming.color = new Color(incoming.color.r,incoming.color.g,incoming.color.b,0);
        incoming.enabled = false;
    }

    private void OnEnable() {
        GameMaster.PlayerStart += NewTut;
        GameMaster.NewLevel += ClearTut;
    }

    private void OnDisable() {
        GameMaster.PlayerStart -= NewTut;
        GameMaster.NewLevel -= ClearTut;
    }
}
