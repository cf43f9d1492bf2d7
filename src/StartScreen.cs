/*
 * Runs the title menu: Start resets the time scale, reactivates the persistent background objects,
 * fades the screen in and sets the menu labels from the shared mute flags. Update treats the raw
 * Horizontal and Vertical axes as one-shot presses. Up and down move the selection with
 * wraparound, and pushing right acts on the current row. Each selection change restarts MoveToRow
 * to slide the selector. Starting a game runs WaitToStart, which fades the picture and music
 * before loading a scene by build index. While the credits or lore are open, every input except
 * Escape is ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StartScreen : MonoBehaviour {

    public List<Transform> menuItems;
    public Transform menuSelector;
    public Animator selectorAnim;
    public FadeScreen myFadeScreen;
    public AudioSourceController myAudioSourceController;
    public AudioSourceController mySoundFXController;
    public Text musicText;
    public Text soundfxText;
    public Text continueText;
    public Color inactiveColor;
    public GameObject creditsObj;
    public Animator creditsAnim;
    public NarrativeController myNarrativeController;

    private int currentSelection;
    /// <summary>
    /// Set by any axis press and cleared only when both axes read exactly zero, so holding a
    /// direction acts once rather than every frame.
    /// </summary>
    private bool press;
    public bool readingLore;
    private bool playingCredits;

    // Use this for initialization
    void Start () {
        // WaitForSeconds and Time.deltaTime in the coroutines below use scaled time, so a scale of
        // zero left over from elsewhere would stall the fades and the selector.
        Time.timeScale = 1f;
        if(Particles_DDOL.particles_DDOL)
            Particles_DDOL.particles_DDOL.myGameObject.SetActive(true);

        if(RockWallController.rockWallController) {
            RockWallController.rockWallController.myGameObject.SetActive(true);
            RockWallController.rockWallController.StartFalling();
        }

        myFadeScreen.StartFade(new Vector2(1f, 0f), 0.5f);
        if(AudioMasterContainer.audioMasterContainter.musicMuted)
            musicText.text = "Music Off";
        if(AudioMasterContainer.audioMasterContainter.soundFXMuted)
            soundfxText.text = "Sound FX Off";

        // GetInt returns 0 when the key is missing, so a fresh install also greys out Continue;
        // Update refuses to continue in the same case.
        if(PlayerPrefs.GetInt("CurrentLevel") == 0)
            continueText.color = inactiveColor;
    }
	
	// Update is called once per frame
	void Update () {

        if(playingCredits || readingLore) {
            // Escape closes both overlays whichever one is open and stops the credits timer.
            if(Input.GetKeyDown(KeyCode.Escape)) {
                creditsObj.SetActive(false);
                playingCredits = false;
                myNarrativeController.CloseLore();
                // Stopping by string name works only because the coroutine was started by the same
                // string.
                StopCoroutine("WaitForCredits");
            }
            return;
        }

        if(Input.GetAxisRaw("Horizontal")>0f && !press) {
            press = true;
            // Row 0 continues only with saved progress and loads build index 1; row 1 resets the
            // progress to 0 and loads index 2.
            if(currentSelection == 0 && PlayerPrefs.GetInt("CurrentLevel") != 0) {
                // Resetting first clears any unconsumed trigger, so the animation fires once per
                // press.
                selectorAnim.ResetTrigger("Select_Right");
                selectorAnim.SetTrigger("Select_Right");
                StartCoroutine("WaitToStart", 1);
            }
            else if(currentSelection == 1) {
                selectorAnim.ResetTrigger("Select_Right");
                selectorAnim.SetTrigger("Select_Right");
                PlayerPrefs.SetInt("CurrentLevel", 0);
                StartCoroutine("WaitToStart", 2);
            }
            else if(currentSelection == 2) {
                selectorAnim.ResetTrigger("Select_Right");
                selectorAnim.SetTrigger("Select_Right");

                // Display Lore

                readingLore = true;
                myNarrativeController.OpenLore();
            }
            else if(currentSelection == 3) {
                selectorAnim.ResetTrigger("Select_Right");
                selectorAnim.SetTrigger("Select_Right");
                // Each toggle updates the shared flag, the label and the controller together;
                // unmuting restores the controller's birthVol rather than full volume.
                if(!AudioMasterContainer.audioMasterContainter.musicMuted) {
                    AudioMasterContainer.audioMasterContainter.musicMuted = true;
                    musicText.text = "Music Off";
                    myAudioSourceController.muted = true;
                    myAudioSourceController.myAudioSource.volume = 0;
                }
                else {
                    AudioMasterContainer.audioMasterContainter.musicMuted = false;
                    musicText.text = "Music On";
                    myAudioSourceController.muted = false;
                    myAudioSourceController.myAudioSource.volume = myAudioSourceController.birthVol;
                }
            }
            else if(currentSelection == 4) {
                selectorAnim.ResetTrigger("Select_Right");
                selectorAnim.SetTrigger("Select_Right");
                if(!AudioMasterContainer.audioMasterContainter.soundFXMuted) {
                    AudioMasterContainer.audioMasterContainter.soundFXMuted = true;
                    soundfxText.text = "Sound FX Off";
                    mySoundFXController.muted = true;
                    mySoundFXController.myAudioSource.volume = 0;
                }
                else {
                    AudioMasterContainer.audioMasterContainter.soundFXMuted = false;
                    soundfxText.text = "Sound FX On";
                    mySoundFXController.muted = false;
                    mySoundFXController.myAudioSource.volume = mySoundFXController.birthVol;
                }
            }
            else if(currentSelection == 5) {
                selectorAnim.ResetTrigger("Select_Right");
                selectorAnim.SetTrigger("Select_Right");

                // Display Credits

                creditsObj.SetActive(true);
                creditsAnim.Play(0);
                playingCredits = true;
                // Hides the credits after a fixed 20.2 seconds unless Escape stops it first.
                StartCoroutine("WaitForCredits");

            }

            else if(currentSelection == 6) {
                selectorAnim.ResetTrigger("Select_Right");
                selectorAnim.SetTrigger("Select_Right");

                // Quit Game

                Application.Quit();
            }

        }

        else if(Input.GetAxisRaw("Horizontal") < 0f && !press) {
            // A left push only latches press and has no action.
            press = true;
        }

        else if(Input.GetAxisRaw("Vertical") < 0f && !press) {
            press = true;
            // Down moves to the next row and wraps, so with seven items row 6 goes to row 0.
            currentSelection++;
            if(currentSelection >= menuItems.Count) 
                currentSelection = 0;
            UpdateSelection();
        }

        else if(Input.GetAxisRaw("Vertical") > 0f && !press) {
            press = true;
            currentSelection--;
            if(currentSelection < 0)
                currentSelection = menuItems.Count - 1;
            UpdateSelection();
        }

        else if(Input.GetAxisRaw("Horizontal") == 0f && Input.GetAxisRaw("Vertical") == 0f && press)
            press = false;
    }

    public void UpdateSelection() {
        // Restarting stops an earlier slide from fighting the new one when selections change
        // quickly.
        StopCoroutine("MoveToRow");
        StartCoroutine("MoveToRow");
    }

    IEnumerator MoveToRow() {
        float counter = 0;
        // startPos stays fixed, so t = counter / 0.05 reaches 1 after about 0.05 seconds; Lerp
        // clamps any larger t to the target.
        Vector2 startPos = menuSelector.position;
        while(Vector2.Distance(menuSelector.position, menuItems[currentSelection].position) > 0.1f) {
            counter += Time.deltaTime;
            menuSelector.position = Vector2.Lerp(startPos, menuItems[currentSelection].position, counter / 0.05f);
            yield return null;
        }

        // The loop exits within 0.1 units of the target, so this snap removes the remaining gap.
        menuSelector.position = menuItems[currentSelection].position;
    }

    IEnumerator WaitToStart(int levelNum) {

        // The scene loads 0.5 seconds after this call, the same length as the screen fade, and the
        // music fades over the final 0.3 seconds.
        myFadeScreen.StartFade(new Vector2(0f, 1f), 0.5f);
        yield return new WaitForSeconds(0.2f);
        myAudioSourceController.StartFade(new Vector2(1f, 0f), 0.3f);
        yield return new WaitForSeconds(0.3f);

        SceneManager.LoadScene(levelNum);
    }

    IEnumerator WaitForCredits() {
        yield return new WaitForSeconds(20.2f);
        creditsObj.SetActive(false);
        playingCredits = false;
    }

}
