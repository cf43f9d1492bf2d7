/*
 * Keeps the first particle object alive across scene loads and destroys any later copy, so that
 * only one exists.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Particles_DDOL : MonoBehaviour
{
    public static Particles_DDOL particles_DDOL;

    public GameObject myGameObject;
    private void Awake()
    {
        if(particles_DDOL == null)
        {
            particles_DDOL = this;
            DontDestroyOnLoad(myGameObject);
        }
        else
        {
            Destroy(myGameObject);
        }
    }
}
