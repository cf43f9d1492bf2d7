/*
 * Plays an intro video, then loads the scene at build index levelNum. While it plays, it hides the
 * persistent particle and rock wall objects if they exist. It fades in from dark when the active
 * scene is build index 2, and fades out to dark before loading when the active scene is build
 * index 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class IntroCutsceneController : MonoBehaviour
{
    public VideoPlayer myVideoPlayer;
    public int levelNum;

    public FadeScreen myFadeScreen_Dark;
    public FadeScreen myFadeScreen_Light;
    // Start is called before the first frame update
    void Start()
    {
        // loopPointReached fires when the video reaches its end.
        myVideoPlayer.loopPointReached += EndReached;
        if (Particles_DDOL.particles_DDOL)
        {
            Particles_DDOL.particles_DDOL.myGameObject.SetActive(false);
        }

        if (RockWallController.rockWallController)
        {
            RockWallController.rockWallController.myGameObject.SetActive(false);

        }

        if(SceneManager.GetSceneByBuildIndex(2) == SceneManager.GetActiveScene())
        {
            myFadeScreen_Dark.StartFade(new Vector2(1.0f, 0.0f), 2.0f);
        }
    }

    private void EndReached(VideoPlayer vp)
    {
        // Unsubscribing makes the end handler run only once, even if the video loops.
        myVideoPlayer.loopPointReached -= EndReached;
        StartCoroutine("WaitToContinue");
    }

    IEnumerator WaitToContinue()
    {
        if (SceneManager.GetSceneByBuildIndex(3) == SceneManager.GetActiveScene())
        {
            myFadeScreen_Dark.StartFade(new Vector2(0.0f, 1.0f), 2.0f);
        }
        // This 2-second wait matches the length of the fade started just above.
        yield return new WaitForSeconds(2.0f);
        SceneManager.LoadScene(levelNum);
    }
}
