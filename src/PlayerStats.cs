/*
 * Upgrade card asset whose Stat fields modify car movement and health and whose WeaponStat fields
 * modify weapon values; StatsManager folds these into each car and weapon. GetStats builds the
 * card's description from them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PlayerStats", menuName = "ScriptableObjects/PlayerStatsCard", order = 1)]
public class PlayerStats : BaseStats
{
    public Stat MoveSpeed;
    public Stat SteeringSpeed;
    public Stat Health;
    public Stat Armor;

    /// <summary>
    /// Weapon stats also carry a weaponType filter used when they are applied.
    /// </summary>
    public WeaponStat Damage;
    public WeaponStat AttackSpeed;
    public WeaponStat Range;
    public WeaponStat Knockback;
    public WeaponStat AreaOfEffectRange;
    public WeaponStat BulletSpeed;
    public WeaponStat BulletAmount;

    /// <summary>
    /// Lists one line per stat with a non-zero value, in the fixed order below, each ending with a
    /// newline; e.g. Move Speed Add 2 and Damage Multiply 1.5 give the lines Move Speed: + 2 and
    /// Damage: x 1.5, and a card with all zeros gives an empty string.
    /// </summary>
    public override string GetStats()
    {
        string text = "";
        if (MoveSpeed.GetStatString("Move Speed", out var moveSpeed))
        {
            text += moveSpeed + "\n";
        }

        if (SteeringSpeed.GetStatString("Steering Speed", out var steeringSpeed))
        {
            text += steeringSpeed + "\n";
        }

        if (Health.GetStatString("Health", out var health))
        {
            text += health + "\n";
        }

        if (Armor.GetStatString("Armor", out var armor))
        {
            text += armor + "\n";
        }

        if (Damage.GetStatString("Damage", out var damage))
        {
            text += damage + "\n";
        }

        if (AttackSpeed.GetStatString("Attack Speed", out var attackSpeed))
        {
            text += attackSpeed + "\n";
        }

        if (Range.GetStatString("Range", out var range))
        {
            text += range + "\n";
        }

        if (Knockback.GetStatString("Knockback", out var knockback))
        {
            text += knockback + "\n";
        }

        if (AreaOfEffectRange.GetStatString("Area of Effect Range", out var areaOfEffectRange))
        {
            text += areaOfEffectRange + "\n";
        }

        if (BulletSpeed.GetStatString("Bullet Speed", out var bulletSpeed))
        {
            text += bulletSpeed + "\n";
        }

        if (BulletAmount.GetStatString("Bullet Amount", out var bulletAmount))
        {
            text += bulletAmount + "\n";
        }

        return text;
    }
}
