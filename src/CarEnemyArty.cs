/*
 * Artillery enemy that holds a distance band around the player's target. Inside targetDistance it
 * turns its rear toward the target and uses speed 2, beyond three times that distance it turns its
 * nose back toward the target at speed 1, and in between it keeps its last steering at speed 1.
 */
using UnityEngine;

public class CarEnemyArty : CarEnemy
{
    public Animator animator;
    public float targetDistance = 10f;

    private bool hasTarget;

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
            if(distance < targetDistance)
            {
                
                // Measuring from -forward makes zero mean the rear faces the target, and angle/180
                // maps ±180° to ±1, so 90° steers at 0.5.
                float angle = Vector3.SignedAngle(-transform.forward, direction, Vector3.up);

                carControl.SetSteering(angle/180);
                carControl.SetSpeed(2);

                // hasTarget is never cleared in this class, so the "arty" animation and clip fire
                // only on the first approach.
                if (!hasTarget)
                {
                    hasTarget = true;
                    animator.Play("arty");
                    if (!source.isPlaying) {
                        source.PlayOneShot(clip[Random.Range(0, clip.Length)]);
                    }
                }
            }
            else if(distance > targetDistance * 3)
            {
                float angle = Vector3.SignedAngle(transform.forward, direction, Vector3.up);
                carControl.SetSteering(angle/180);
                carControl.SetSpeed(1);
            }
            else
            {
                carControl.SetSpeed(1);
            }
        }
    }
}
