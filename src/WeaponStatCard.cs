/*
 * Card whose addition spawns a trailer and adds WeaponPrefab; its description text shows only
 * Title.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerStats", menuName = "ScriptableObjects/WeaponStatCard", order = 1)]
public class WeaponStatCard : BaseStats
{
    public CarWeaponBase WeaponPrefab;

    public override string GetStats()
    {
        return "Adds a car with the weapon: " + Title;
    }
}
