/*
 * Health that subtracts Armor from each hit and accepts at most one hit between Update calls,
 * because a hit sets invincible and the next Update clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RENSARIO.Combat;

public class CarHealth : HealthBase
{
    public float Armor;
    public bool invincible;

    public override void DoDamage(Damage damage)
    {
        if (!invincible)
        {
            invincible = true;
            
            damage.damage -= Armor;
            base.DoDamage(damage);
        }
    }

    public void Update()
    {
        if (invincible)
        {
            invincible = false;
        }
    }
}
