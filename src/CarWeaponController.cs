using System.Collections.Generic;
using RENSARIO.Combat;
using UnityEngine;

/// <summary>
/// Mounts weapons on a car's slots, one weapon a slot.
/// </summary>
public class CarWeaponController : MonoBehaviour
{
    public ITargetable fromTarget;
    public List<Transform> slots;
    public List<CarWeaponBase> weapons;

    /// <summary>
    /// Returns false when every slot is taken.
    /// </summary>
    public bool TryToAddWeapon(CarWeaponBase prefab)
    {
        if (weapons.Count >= slots.Count)
        {
            return false;
        }

        CarWeaponBase weapon = Instantiate(prefab, slots[weapons.Count]);
        weapons.Add(weapon);
        StatsManager.Instance.AddWeapon(weapon);
        return true;
    }
}
