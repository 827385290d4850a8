using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Per-bone weight, multiplied by the component's overall weight.
/// </summary>
[System.Serializable]
public class HumanBone
{
    public HumanBodyBones bone;
    [Range(0, 1)]
    public float weight = 1.0f;
}

/// <summary>
/// Rotates the listed bones so aimTransform's forward points at the target, blended by weight.
/// </summary>
[RequireComponent(typeof(Animator))]
public class AimKinametic : MonoBehaviour
{
    [SerializeField] private int iterations = 1;
    [SerializeField] private int blendSpeed = 3;
    [Range(0, 1)]
    [SerializeField] private float weight = 1.0f;
    [SerializeField] private float angleLimit = 90;
    [SerializeField] private float distanceLimit = 1.5f;
    [SerializeField] Transform targetTransform;
    [SerializeField] Transform aimTransform;
    [SerializeField] Vector3 aimPosition;
    [SerializeField] HumanBone[] humanBones;
    private Transform[] boneTransforms;
    private Vector3 offSet;

    private void Start()
    {
        var animator = GetComponent<Animator>();
        // Bones are applied in array order, and the gizmos link them as a chain.
        boneTransforms = new Transform[humanBones.Length];
        for (var i = 0; i < boneTransforms.Length; i++)
        {
            boneTransforms[i] = animator.GetBoneTransform(humanBones[i].bone);
        }
    }

    // Target, and what transform of it to aim
    public void SetAimTarget(Transform target, Transform aimTransform, Vector3 offSet)
    {
        targetTransform = target;
        this.aimTransform = aimTransform;
        this.offSet = offSet;
        // Stops the opposite blend so the two coroutines never fight over weight.
        StopAllCoroutines();
        StartCoroutine(BlendIn());
    }

    public void UnSetAimTarget()
    {
        StopAllCoroutines();
        StartCoroutine(BlendOut());
    }

    // used for overiding the weight on init
    public void OverideWeight(float value)
    {
        weight = value;
    }

    /// <summary>
    /// One-shot: GetTargetPosition resets it to zero, so it must be set every frame to hold.
    /// </summary>
    public void OverideAimTarget(Vector3 aimPosition)
    {
        this.aimPosition = aimPosition;
    }

    private IEnumerator BlendIn() {
        // Clamp01 lands exactly on 1, so the loop ends. With blendSpeed 3, going from 0 to 1 takes
        // about 1/3 s.
        while (weight != 1)
        {
            weight = Mathf.Clamp01(weight + Time.deltaTime * blendSpeed);
            yield return null;
        }


    }
    
    private IEnumerator BlendOut()
    {
        while (weight != 0)
        {
            weight = Mathf.Clamp01(weight - Time.deltaTime * blendSpeed);
            yield return null;
        }
        // make sure we set target to null after so we can disable the object
        targetTransform = null;
        aimTransform = null;
    }

    private void LateUpdate()
    {

        // make sure targets are set before updating
        if ((targetTransform == null && aimPosition == Vector3.zero) || aimTransform == null)
            return;

        Vector3 targetPosition = GetTargetPosition();
        // Each bone rotation moves aimTransform, so extra passes bring the aim closer.
        for (var i = 0; i < iterations; i++)
        {
            for(var j = 0; j < boneTransforms.Length; j++)
            {
                AimAtTarget(targetPosition, boneTransforms[j], humanBones[j].weight * weight);
            }

        }
    }

    private Vector3 GetTargetPosition()
    {
        // get the direction from the transform to the target position
        Vector3 targetDirection;
        if (targetTransform && aimPosition == Vector3.zero)
        {
            targetDirection = (targetTransform.position + offSet) - aimTransform.position;
        }
        else
        {
            targetDirection = aimPosition - aimTransform.position;
        }
        // Determine the direction we are currently 'looking at' or have selected as a direction
        var aimDirection = aimTransform.forward;
        float blendOut = 0f;
        // Calculate the angle from the targetDirection and the currently aimed at direction
        float targetAngle = Vector3.Angle(targetDirection, aimDirection);
        // Grows by 1 for every 50° past the limit. With a limit of 90°, a target at 115° adds 0.5.
        if (targetAngle > angleLimit)
        {
            // force blend out the closer we get to the angle limit
            blendOut += (targetAngle - angleLimit) / 50;
        }
        // get the distance to the target
        float targetDistance = targetDirection.magnitude;
        // With a limit of 1.5, a target at 1.0 adds 0.5. The sum may pass 1, but Slerp clamps it.
        if (targetDistance < distanceLimit)
        {
            // force blendout the closer we get to the target
            blendOut += distanceLimit - targetDistance;
        }
        // interpolate between the target direction position and the aim direction
        Vector3 direction = Vector3.Slerp(targetDirection, aimDirection, blendOut);
        // The override is used up here.
        aimPosition = Vector3.zero;
        return aimTransform.position + direction;
    }

    private void AimAtTarget(Vector3 targetPos, Transform bone, float weight)
    {
        Vector3 aimDirection = aimTransform.forward;
        Vector3 targetDirection = targetPos - aimTransform.position;
        // The world-space rotation taking the current aim onto the target is scaled by weight,
        // then applied before the bone's own rotation.
        Quaternion aimTowards = Quaternion.FromToRotation(aimDirection, targetDirection);
        Quaternion blendedAimTowards = Quaternion.Slerp(Quaternion.identity, aimTowards, weight);
        bone.rotation = blendedAimTowards * bone.rotation;
    }
    
    private void OnDrawGizmosSelected()
    {
        // only draw if the game is running
        if (boneTransforms != null)
        {
            for (var i = 0; i < boneTransforms.Length; i++)
            {
                // draw the positons of the bones
                Gizmos.color = Color.cyan;
                Gizmos.DrawCube(boneTransforms[i].position, Vector3.one * 0.1f);

                if(i < boneTransforms.Length - 1)
                {
                    // Link them with a line
                    Gizmos.DrawLine(boneTransforms[i].position, boneTransforms[i + 1].position);
                }

                if(i == boneTransforms.Length - 1 && aimTransform)
                {
                    Gizmos.DrawLine(boneTransforms[i].position, aimTransform.position);
                }
                
                
            }
            if(aimTransform)
            {
                Gizmos.DrawCube(aimTransform.position, Vector3.one * 0.1f);
                Vector3 targetDirection;
                if (targetTransform && aimPosition == Vector3.zero)
                {
                    targetDirection = targetTransform.position + offSet;	
                }
                else
                {
                    targetDirection = aimPosition;
                }
                Gizmos.DrawLine(aimTransform.position, targetDirection);
                Gizmos.DrawSphere(targetDirection, 0.1f);
            }
        }
    }

}
