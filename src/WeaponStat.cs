using System;

[Serializable]
public class WeaponStat : Stat
{
    public CarWeaponBase.WeaponType weaponType;

    /// <summary>
    /// Returns the total unchanged when the weapon's or this stat's weaponType is non-zero.
    /// </summary>
    public float GetStat(float stat, CarWeaponBase.WeaponType weaponType)
    {
        weaponType |= this.weaponType;
        if (weaponType != 0)
        {
            return stat;
        }
        return GetStat(stat);
    }
}
