/*
 * Digger enemy that always steers toward the player's target. Within targetDistance it switches to
 * speed 2 and starts its dig animation and a random clip each time it enters that range.
 */
using UnityEngine;

public class CarEnemyDigger : CarEnemy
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

            // The signed angle about the up axis is divided by 180 below, so 45° gives steering
            // 0.25.
            float angle = Vector3.SignedAngle(transform.forward, direction, Vector3.up);
            if(distance < targetDistance)
            {
                carControl.SetSteering(angle/180);
                carControl.SetSpeed(2);

                if (!hasTarget)
                {
                    hasTarget = true;
                    if(animator)
                        animator.Play("dig");

                    if (!source.isPlaying) {
                        source.PlayOneShot(clip[Random.Range(0, clip.Length)]);
                    }
                }
            }
            else
            {
                carControl.SetSteering(angle/180);
                carControl.SetSpeed(1);
                // Clearing the flag here lets the animation and clip play again on the next
                // approach.
                hasTarget = false;
            }


         
        }
    }
}
