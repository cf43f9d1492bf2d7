/*
 * Sets the outside lights from the saved level. On enable and on each PlayerStart event, it groups
 * the CurrentLevel PlayerPrefs value into blocks of five. The first four groups use the top light,
 * switching lights 0 to 3 off from index 0 one at a time. The next four groups use the bottom
 * light, switching lights 4 to 7 on one at a time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OutsideLightController : MonoBehaviour
{
    public static OutsideLightController outsideLightController;

    public GameObject topLight;
    public GameObject bottomLight;

    public SpriteRenderer[] lights;

    private void Awake()
    {
        outsideLightController = this;
    }


    private void DetermineLights()
    {

        // Integer division truncates before rounding, so levels 0 to 4 give 0, levels 5 to 9 give
        // 1, and level 37 gives 7; a missing key reads as 0.
        int currentLevel = Mathf.RoundToInt(PlayerPrefs.GetInt("CurrentLevel") / 5);
        print(currentLevel);
        // Groups outside 0 to 7 leave every light unchanged.
        if (currentLevel == 0)
        {
            topLight.SetActive(true);
            bottomLight.SetActive(false);

            // Groups 0 to 3 set only lights 0 to 3, and groups 4 to 7 set only lights 4 to 7, so
            // the array needs at least 8 entries once the group reaches 4.
            lights[0].enabled = true;
            lights[1].enabled = true;
            lights[2].enabled = true; 
            lights[3].enabled = true;
        }
        else if(currentLevel == 1)
        {
            topLight.SetActive(true);
            bottomLight.SetActive(false);

            lights[0].enabled = false;

            lights[1].enabled = true;
            lights[2].enabled = true;
            lights[3].enabled = true;
        }
        else if (currentLevel == 2)
        {
            topLight.SetActive(true);
            bottomLight.SetActive(false);

            lights[0].enabled = false;
            lights[1].enabled = false;


            lights[2].enabled = true;
            lights[3].enabled = true;
        }
        else if (currentLevel == 3)
        {
            topLight.SetActive(true);
            bottomLight.SetActive(false);

            lights[0].enabled = false;
            lights[1].enabled = false;
            lights[2].enabled = false;


            lights[3].enabled = true;
        }
        else if (currentLevel == 4)
        {
            // From group 4 on, the bottom light replaces the top one, and lights 4 to 7 switch on
            // one more per group.
            topLight.SetActive(false);
            bottomLight.SetActive(true);

            lights[4].enabled = true;

            lights[5].enabled = false;
            lights[6].enabled = false; 
            lights[7].enabled = false;
        }
        else if (currentLevel == 5)
        {
            topLight.SetActive(false);
            bottomLight.SetActive(true);

            lights[4].enabled = true;

            lights[5].enabled = true;
            lights[6].enabled = false;
            lights[7].enabled = false;
        }
        else if (currentLevel == 6)
        {
            topLight.SetActive(false);
            bottomLight.SetActive(true);

            lights[4].enabled = true;

            lights[5].enabled = true;
            lights[6].enabled = true;
            lights[7].enabled = false;
        }
        else if (currentLevel == 7)
        {
            topLight.SetActive(false);
            bottomLight.SetActive(true);

            lights[4].enabled = true;

            lights[5].enabled = true;
            lights[6].enabled = true;
            lights[7].enabled = true;
        }

    }

    private void OnEnable()
    {
        // Runs once immediately, so the lights are correct before the first PlayerStart event
        // fires.
        DetermineLights();

        GameMaster.PlayerStart += DetermineLights;
    }

    private void OnDisable()
    {
        GameMaster.PlayerStart -= DetermineLights;
    }
}
