/*
 * Singleton that recomputes car and weapon values from the collected upgrade cards. Each recompute
 * zeros the target, folds every card in stats over it in list order, then adds the base values;
 * AddStat, AddWeapon and AddCar register input and trigger a recompute. Instance is set in Start,
 * so calls made earlier see null.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatsManager : MonoBehaviour
{
    public PlayerStats baseStats;
    public List<BaseStats> stats;
    public List<CarWeaponBase> weapons;
    public List<CarBase> cars;

    public static StatsManager Instance
    {
        get; private set;
    }

    public void Start()
    {
        Instance = this;
    }

    public void CalculateStats()
    {
        foreach (CarBase car in cars)
        {
            CalculateStats(car);
        }

        foreach (CarWeaponBase weapon in weapons)
        {
            CalculateStats(weapon);
        }
    }

    /// <summary>
    /// Cards fold from zero, so order matters: Add 2 then Multiply 1.5 gives 3, the reverse gives
    /// 2. Base values are added after all cards and are not multiplied.
    /// </summary>
    public void CalculateStats(CarBase car)
    {
        car.carControl.steeringRange = 0;
        car.carControl.maxSpeed = 0;
        car.carHealth.MaxHealth = 0;
        car.carHealth.Armor = 0;

        // Each entry is cast to PlayerStats; any other BaseStats type in the list throws
        // InvalidCastException.
        foreach (PlayerStats playerStats in stats)
        {
            car.carControl.steeringRange = playerStats.SteeringSpeed.GetStat(car.carControl.steeringRange);
            car.carControl.maxSpeed = playerStats.MoveSpeed.GetStat(car.carControl.maxSpeed);
            car.carHealth.MaxHealth = playerStats.Health.GetStat(car.carHealth.MaxHealth);
            car.carHealth.Armor = playerStats.Armor.GetStat(car.carHealth.Armor);
        }
        car.carControl.steeringRange += baseStats.SteeringSpeed.value;
        car.carControl.maxSpeed += baseStats.MoveSpeed.value;
        car.carHealth.MaxHealth += baseStats.Health.value;
        // Health is reset to the new maximum on every recompute.
        car.carHealth.Health = car.carHealth.MaxHealth;
        car.carHealth.Armor += baseStats.Armor.value;
    }

    public void CalculateStats(CarWeaponBase weapon)
    {
        weapon.Damage = 0;
        weapon.AttackSpeed = 0;
        weapon.Range = 0;
        weapon.Knockback = 0;
        weapon.AreaOfEffectRange = 0;
        weapon.BulletSpeed = 0;
        weapon.BulletAmount = 0;

        // WeaponStat.GetStat skips a card's value whenever the weapon's or the card's weaponType
        // is non-zero.
        foreach (PlayerStats playerStats in stats)
        {
            weapon.Damage = playerStats.Damage.GetStat(weapon.Damage, weapon.weaponType);
            weapon.AttackSpeed = playerStats.AttackSpeed.GetStat(weapon.AttackSpeed, weapon.weaponType);
            weapon.Range = playerStats.Range.GetStat(weapon.Range, weapon.weaponType);
            weapon.Knockback = playerStats.Knockback.GetStat(weapon.Knockback, weapon.weaponType);
            weapon.AreaOfEffectRange = playerStats.AreaOfEffectRange.GetStat(weapon.AreaOfEffectRange, weapon.weaponType);
            weapon.BulletSpeed = playerStats.BulletSpeed.GetStat(weapon.BulletSpeed, weapon.weaponType);
            weapon.BulletAmount = playerStats.BulletAmount.GetStat(weapon.BulletAmount, weapon.weaponType);
        }
        weapon.Damage += weapon.baseStats.Damage.value;
        weapon.AttackSpeed += weapon.baseStats.AttackSpeed.value;
        weapon.Range += weapon.baseStats.Range.value;
        weapon.Knockback += weapon.baseStats.Knockback.value;
        weapon.AreaOfEffectRange += weapon.baseStats.AreaOfEffectRange.value;
        weapon.BulletSpeed += weapon.baseStats.BulletSpeed.value;
        weapon.BulletAmount += weapon.baseStats.BulletAmount.value;
    }

    public void AddStat(BaseStats stat)
    {
        // Only the exact WeaponStatCard type takes this branch: it spawns a trailer, places the
        // weapon and is never stored in stats.
        if (stat.GetType() == typeof(WeaponStatCard))
        {
            PlayerCarController.Instance.SpawnTrailer();
            PlayerCarController.Instance.AddWeapon(((WeaponStatCard)stat).WeaponPrefab);
        }
        else
        {
            stats.Add(stat);
        }
        // Recomputes every registered car and weapon so the new card applies to all of them.
        CalculateStats();
    }
    
    public void AddWeapon(CarWeaponBase weapon)
    {
        weapons.Add(weapon);
        CalculateStats(weapon);
    }

    public void AddCar(CarBase car)
    {
        cars.Add(car);
        CalculateStats(car);
    }

    public string GetStats()
    {
        string text = "";

        foreach (BaseStats stat in stats)
        {
            // Uses each asset's object name, one per line.
            text += stat.name + "\n";
        }

        return text;
    }
}
