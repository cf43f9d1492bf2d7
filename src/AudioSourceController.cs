/*
 * Drives either an AudioSource or track 0 of a VideoPlayer. At start it mutes the source when its
 * category is muted in AudioMasterContainer. On request it fades the volume with a coroutine that
 * runs on unscaled time. When both references are set, only the AudioSource is ever touched.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

public class AudioSourceController : MonoBehaviour
{
    #region References

    public AudioSource myAudioSource;

    public VideoPlayer myVideoPlayer;

    #endregion

    #region Published

    /// <summary>
    /// Read in Start before any muting, so it keeps the authored volume.
    /// </summary>
    public float birthVol;

    public float startVol;

    public float targetVol;

    public float targetTime;

    public bool musicSource;

    public bool soundFXSource;

    public bool muted;

    public bool finished;

    #endregion

    #region Constructors

    /// <summary>
    /// The mute flags are read only here, so changing them later has no effect on sources that have
    /// already started.
    /// </summary>
    public void Start()
    {
        if (myAudioSource)
        {
            birthVol = myAudioSource.volume;
        }
        else if (myVideoPlayer)
        {
            birthVol = myVideoPlayer.GetDirectAudioVolume(0);
        }

        // With no master container, nothing is muted and fades run as normal.
        if (AudioMasterContainer.audioMasterContainter == null)
        {
            return;
        }

        if ((musicSource && AudioMasterContainer.audioMasterContainter.musicMuted) || 
            (soundFXSource && AudioMasterContainer.audioMasterContainter.soundFXMuted))
        {
            muted = true;
            if (myAudioSource)
            {
                myAudioSource.volume = 0;
            }
            else if (myVideoPlayer)
            {
                myVideoPlayer.SetDirectAudioVolume(0, 0);
            }
        }
    }

    #endregion

    #region Class Setup

    /// <summary>
    /// tAlpha.x is the starting volume, tAlpha.y the target and tTime the duration in seconds. A
    /// muted source ignores fades and stays at zero.
    /// </summary>
    public void StartFade(Vector2 tAlpha, float tTime)
    {
        if (muted)
        {
            return;
        }

        startVol = tAlpha.x;
        targetVol = tAlpha.y;
        targetTime = tTime;

        finished = false;
        StartCoroutine("Transition");
    }

    #endregion

    #region IEnumerators And IEnumerator Functions

    private IEnumerator Transition()
    {
        if (myAudioSource)
        {
            myAudioSource.volume = startVol;
        }
        else if (myVideoPlayer)
        {
            myVideoPlayer.SetDirectAudioVolume(0, startVol);
        }

        float curVol = startVol;
        float counter = 0;

        // Each step lerps from the current volume rather than the start, so the fade eases out. It
        // lands exactly on targetVol once counter reaches targetTime, because Lerp clamps t to 1.
        // Example: a fade from 0 to 1 over 2 s at 0.5 s per frame gives 0.25, 0.625, about 0.91,
        // then 1.
        while (curVol != targetVol)
        {
            // Unscaled time keeps fades moving while Time.timeScale is changed or zero.
            counter += Time.unscaledDeltaTime;
            curVol = Mathf.Lerp(curVol, targetVol, counter / targetTime);
            if (myAudioSource)
            {
                myAudioSource.volume = curVol;
            }
            else if (myVideoPlayer)
            {
                myVideoPlayer.SetDirectAudioVolume(0, curVol);
            }

            yield return null;
        }

        finished = true;
    }

    #endregion
}
