using System;

[Serializable]
public class WeaponStat : Stat
{
    public CarWeaponBase.WeaponType weaponType;

    /// <summary>
    /// Returns the total unchanged when weaponType is non-zero.
    /// </summary>
    public float GetStat(float stat, CarWeaponBase.WeaponType weaponType)
    {
        weaponType |= weaponType;
        if (weaponType != 0)
        {
            return stat;
        }
        return GetStat(stat);
    }
}
