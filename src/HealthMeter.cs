/*
 * Shows a row of bobbing heart slots for a Chunk_Health. NewHealth adds slots until there are as
 * many as totalHealth, copies the player's stored health into the chunk, and reveals the slots one
 * by one. UpdateHealth redraws the slots from currentHealth and plays the kill or heal clip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HealthMeter : MonoBehaviour
{
    public Chunk_Health myHealth;
    public GameObject healthSlot;
    public Transform myTransform;
    public List<Image> slotImages;
    public List<Transform> slotTransforms;
    public List<Vector2> slotStartPos;
    public int playerCurrentHealth;
    public AudioSource myAudioSource;
    public AudioClip healClip;
    public AudioClip killClip;


    public void Start()
    {
        // The starting health that NewHealth copies into each incoming Chunk_Health.
        playerCurrentHealth = 4;
    }
    private void  Update()
    {
        foreach(Transform t in slotTransforms)
        {
            // Subtracting the slot's x from the time puts slots at different x positions out of
            // phase; the bob is 1/30 unit above or below the stored start height.
            t.position = new  Vector2(t.position.x, slotStartPos[slotTransforms.IndexOf(t)].y + Mathf.Sin((Time.time - t.position.x) * 1.5f) /30);
        }
    }
    public void NewHealth(Chunk_Health incoming)
    {
        myHealth = incoming;

        for(int j = 0; j < myHealth.totalHealth; j++)
        {
            // Existing slots are reused, so slots are only ever added here, never removed.
            if (j < slotImages.Count)
                continue;
           var slot = Instantiate(healthSlot, myTransform);
            slotImages.Add(slot.GetComponent<Image>());

            var trans = slot.transform;
            slotTransforms.Add(trans);
            slotStartPos.Add(trans.position);
        }

        StopCoroutine("EnableHealthSlots");
        StartCoroutine("EnableHealthSlots");

        myHealth.currentHealth = playerCurrentHealth;
    }

    public void  UpdateHealth(bool playSound)
    {

        foreach (var image in slotImages)
        {
            image.enabled = false;
        }

        // Shows the first currentHealth slots; with currentHealth 2, only slots 0 and 1 are
        // visible.
        for (int j = 0; j < myHealth.currentHealth; j++)
        {
            if (myHealth.currentHealth >= j)
            {
                slotImages[j].enabled = true;
            }
        }

        if (myHealth.currentHealth == 0)
        {
            myAudioSource.clip = killClip;
            myAudioSource.Play();
        }

        // The heal clip plays only when the redraw was asked for with sound and health has reached
        // its maximum.
        if(playSound && myHealth.currentHealth == myHealth.totalHealth)
        {
            myAudioSource.clip = healClip;
            myAudioSource.Play();
        }
    }

    IEnumerator EnableHealthSlots()
    {
        // Reveals one slot every 0.1 seconds, giving a filling-up effect.
        for(int j = 0; j < myHealth.currentHealth; j++)
        {
            if (myHealth.currentHealth >= j)
            {
                slotImages[j].enabled = true;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
}
