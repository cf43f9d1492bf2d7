/*
 * Keeps one audio settings holder alive across scene loads and exposes music and sound-effect mute
 * flags. AudioSourceController reads these flags when a source starts.
 */
using UnityEngine;

public class AudioMasterContainer : MonoBehaviour
{
    #region References

    public static AudioMasterContainer audioMasterContainter;

    public GameObject myGameObject;

    #endregion

    #region Published

    public bool musicMuted;

    public bool soundFXMuted;

    #endregion

    #region Conditions

    /// <summary>
    /// The first instance takes the static slot and survives scene changes. Any later copy, such as
    /// one placed in a reloaded scene, destroys its own object.
    /// </summary>
    private void Awake()
    {
        if (audioMasterContainter == null)
        {
            audioMasterContainter = this;
            DontDestroyOnLoad(myGameObject);
        }
        else
        {
            Destroy(myGameObject);
        }
    }

    #endregion
}
