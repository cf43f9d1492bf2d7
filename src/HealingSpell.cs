/*
 * Gives the player one heal per level. Each NewLevel event recharges the spell, and if the
 * previous charge was never used, it is spent first by raising Heal.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealingSpell : MonoBehaviour
{
    public delegate void SpellEvent();
    public static event SpellEvent Heal;
    public bool spellAvailable = false;

    public Image spellImage;



    void Update()
    {
    }


    private void UseSpell()
    {
        spellAvailable = false;
        spellImage.enabled = false;
        // The null-conditional call lets the spell run with no Heal subscribers.
        Heal?.Invoke();
    }

    private void RechargeSpell()
    {
        // An unused charge is fired before recharging, so it is never carried over into the next
        // level.
        if (spellAvailable)
            UseSpell();

        spellAvailable = true;
        spellImage.enabled = true;

    }

    private void OnEnable()
    {
        GameMaster.NewLevel += RechargeSpell;
    }

    private void OnDisable()
    {
        GameMaster.NewLevel -= RechargeSpell;
    }
}
