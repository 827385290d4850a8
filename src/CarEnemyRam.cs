/*
 * Ramming enemy that always steers toward the player's target at speed 1. It switches to speed 3
 * inside targetDistance and plays its ram animation and a random clip once each time it enters
 * that range.
 */
using UnityEngine;

public class CarEnemyRam : CarEnemy
{
    private bool hasTarget;
    public Animator animator;
    public float targetDistance = 10f;

    protected override void Start()
    {
        base.Start();
        carControl.SetSpeed(1);
    }

    protected override void Update()
    {
        base.Update();

        var target = PlayerCarController.Instance.GetTarget();
        if (target)
        {
            var direction = target.transform.position - transform.position;
            var distance = direction.magnitude;

            // Same steering mapping as the other enemies: angle/180 turns ±180° into ±1.
            float angle = Vector3.SignedAngle(transform.forward, direction, Vector3.up);
            if(distance < targetDistance)
            {
                carControl.SetSteering(angle/180);
                carControl.SetSpeed(3);

                if (!hasTarget)
                {
                    hasTarget = true;
                    
                    animator.Play("ramwagon");

                    if (!source.isPlaying) {
                        source.PlayOneShot(clip[Random.Range(0, clip.Length)]);
                    }
                }
            }
            else
            {
                carControl.SetSteering(angle/180);
                carControl.SetSpeed(1);
                // Reset so the next approach within range triggers the animation and sound again.
                hasTarget = false;
            }
        }
    }
}
