/*
 * Fires at the nearest opposing target. Update counts the cooldown down, and when it reaches zero
 * it asks TargetFinder for a target of the other team within Range. It then fires BulletAmount
 * pooled projectiles and restarts the cooldown at 1 / AttackSpeed. Each projectile calls
 * OnProjectileHit, which applies damage and knockback from this weapon's current stats.
 */
using System;
using RENSARIO.Combat;
using UnityEngine;

/// <summary>
/// Fires pooled projectiles at the nearest opposing target in range. The stats are set by
/// StatsManager.
/// </summary>
public class CarWeaponBase : MonoBehaviour
{
    public float Damage;
    public float AttackSpeed;
    public float Range;
    public float Knockback;
    public float AreaOfEffectRange;
    public float BulletSpeed;
    public float BulletAmount;
    public PlayerStats baseStats;
    public WeaponType weaponType;

    [SerializeField] private BaseProjectile projectilePrefab;
    [SerializeField] private float arcHeight = 1f;
    private CarWeaponController owner;
    private float cooldown;

    private void Start()
    {
        // The owner is looked up once, so the weapon must sit under a CarWeaponController by the
        // time Start runs.
        owner = GetComponentInParent<CarWeaponController>();
    }

    private void Update()
    {
        cooldown -= Time.deltaTime;
        if (cooldown > 0)
        {
            return;
        }

        Team opponent = owner.fromTarget.Team == Team.Player ? Team.Hostile : Team.Player;
        ITargetable target = TargetFinder.GetTarget(transform, opponent, Range);
        if (target == null)
        {
            // With no target the cooldown stays at or below zero, so the search repeats every
            // frame.
            return;
        }

        // AttackSpeed 2 gives a cooldown of 0.5 seconds.
        cooldown = 1 / AttackSpeed;
        // BulletAmount is a float; a value of 1.5 fires two projectiles, for i equal to 0 and 1.
        for (int i = 0; i < BulletAmount; i++)
        {
            BaseProjectile projectile = GameObjectPool.Instance.GetFromPool(projectilePrefab);
            projectile.moveSpeed = BulletSpeed;
            projectile.Fire(transform, target.Transform, arcHeight, transform.root, OnProjectileHit);
        }
    }

    /// <summary>
    /// Damages what was hit and, with an area of effect, everything near the hit; pushes the hit
    /// body along the flight.
    /// </summary>
    private void OnProjectileHit(Collider other, BaseProjectile projectile)
    {
        other.GetComponentInParent<IDamageble>()?.DoDamage(new Damage { damage = Damage, fromTarget = owner.fromTarget });
        if (AreaOfEffectRange > 0)
        {
            foreach (Collider near in Physics.OverlapSphere(projectile.transform.position, AreaOfEffectRange))
            {
                near.GetComponentInParent<IDamageble>()?.DoDamage(new Damage { damage = Damage, fromTarget = owner.fromTarget });
            }
        }

        Rigidbody body = other.attachedRigidbody;
        if (body)
        {
            // Knockback is an impulse along the projectile's forward direction, applied only when
            // the hit collider has a Rigidbody.
            body.AddForce(projectile.transform.forward * Knockback, ForceMode.Impulse);
        }
    }

    [Flags]
    public enum WeaponType
    {
        Default = 0
    }
}
