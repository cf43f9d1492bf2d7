/*
 * Keeps one rock wall alive across scene loads, like Particles_DDOL. Its animation falls during a
 * new level and stops when the player starts.
 */
using UnityEngine;

public class RockWallController : MonoBehaviour
{
    public static RockWallController rockWallController;

    public GameObject myGameObject;

    public Animator myAnimator;

    private void Awake()
    {
        // A later duplicate destroys its own object, leaving the first instance as the one held in
        // rockWallController.
        if (rockWallController == null)
        {
            rockWallController = this;

            DontDestroyOnLoad(myGameObject);
        }
        else
        {
            Destroy(myGameObject);
        }
    }

    public void StartFalling()
    {
        myAnimator.SetBool("Stopped", false);
    }
    public void StopFalling()
    {
        myAnimator.SetBool("Stopped", true);
    }

    private void OnEnable()
    {
        GameMaster.NewLevel += StartFalling;
        GameMaster.PlayerStart += StopFalling;
    }

    private void OnDisable()
    {
        GameMaster.NewLevel -= StartFalling;
        GameMaster.PlayerStart -= StopFalling;
    }

}
