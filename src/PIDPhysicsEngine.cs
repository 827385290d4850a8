/*
 * Turns a PID output into a force vector along one axis, either to hold a raycast distance to a
 * surface or to reach a target velocity component. CalculateForce picks the mode from _type,
 * measures the current value, steps the embedded PID against the target _value with
 * Time.deltaTime, and scales the result by the axis vector and _forceMultiplier. The PID state
 * lives inside this struct, so the caller must keep and reuse one stored instance for the integral
 * and derivative to accumulate.
 */
using System;
using UnityEngine;

[Serializable]

public struct PIDPhysicsEngine
{

    public enum Direction
    {
        Right = 0,
        Up = 1,
        Forward = 2
    }

    public enum Space
    {
        World = 0,
        Local = 1
    }

    public enum Type
    {
        Distance = 0,
        Velocity = 1
    }

    [SerializeField] private Type _type;
    [SerializeField] private Direction _direction;
    [SerializeField] private Space _space;
    [SerializeField] private PID _pid;
    [SerializeField] private float _forceMultiplier;
    /// <summary>
    /// Target for the PID: a distance in Distance mode and a velocity component in Velocity mode;
    /// it also sets the raycast length.
    /// </summary>
    [SerializeField] private float _value;
    [SerializeField] private LayerMask _layerMask;
    
    public PIDPhysicsEngine(Type type, Direction direction, Space space, PID pid, float forceMultiplier, float value, LayerMask layerMask)
    {
        _type = type;
        _direction = direction;
        _space = space;
        _pid = pid;
        _forceMultiplier = forceMultiplier;
        _value = value;
        _layerMask = layerMask;
    }

    /// <summary>
    /// An unlisted _type value leaves the force at zero without stepping the PID.
    /// </summary>
    public Vector3 CalculateForce(Transform transform, Vector3 velocity)
    {
        Vector3 force = Vector3.zero;
        switch (_type)
        {
            case Type.Distance:
                force = ForceToDistance(transform);
                break;
            case Type.Velocity:
                force = ForceToVelocity(transform, velocity);
                break;
        }

        return force;
    }

    private Vector3 ForceToVelocity(Transform transform, Vector3 velocity)
    {
        var currentDistance = GetVelocityDirection(velocity);

        return GetForceDirection(transform) * _pid.calcPID(currentDistance, _value, Time.deltaTime) *
               _forceMultiplier;
    }

    private Vector3 ForceToDistance(Transform transform)
    {
        var currentDistance = GetDistance(transform);

        return GetForceDirection(transform) * _pid.calcPID(currentDistance, _value, Time.deltaTime) * _forceMultiplier;
    }

    /// <summary>
    /// Reads the component of velocity on the world x, y or z axis, whatever _space is set to.
    /// </summary>
    private float GetVelocityDirection(Vector3 velocity)
    {
        switch (_direction)
        {
            case Direction.Right:
                return velocity.x;
            case Direction.Up:
                return velocity.y;
            case Direction.Forward:
                return velocity.z;
        }

        return 0;
    }

    /// <summary>
    /// The ray length equals the target distance. When nothing is hit, the result is _value and the
    /// PID error is zero; only the integral term, if any, still acts.
    /// </summary>
    private float GetDistance(Transform transform)
    {
        var distance = _value;
        var direction = GetDirectionVector(transform);
        if (Physics.Raycast(transform.position, direction, out RaycastHit hitInfo, _value, _layerMask))
        {
            distance = Vector3.Distance(transform.position, hitInfo.point);
        }

        return distance;
    }

    /// <summary>
    /// World space uses the fixed axes; Local uses the transform's own axes.
    /// </summary>
    private Vector3 GetForceDirection(Transform transform)
    {
        switch (_direction)
        {
            case Direction.Right:
                return _space == Space.World ? Vector3.right : transform.right;
            case Direction.Up:
                return _space == Space.World ? Vector3.up : transform.up;
            case Direction.Forward:
                return _space == Space.World ? Vector3.forward : transform.forward;
        }


        return Vector3.zero;
    }

    /// <summary>
    /// Rays point opposite the force axis, so in Distance mode with Up and _value 2 a hit 1.5 below
    /// gives error 0.5 and a positive output pushing along up, away from the surface.
    /// </summary>
    private Vector3 GetDirectionVector(Transform transform)
    {
        switch (_direction)
        {
            case Direction.Right:
                return -transform.right;
            case Direction.Up:
                return -transform.up;
            case Direction.Forward:
                return -transform.forward;
        }

        return Vector3.zero;
    }

    private Color GetDirectionColor()
    {
        switch (_direction)
        {
            case Direction.Right:
                return Color.red;
            case Direction.Up:
                return Color.green;
            case Direction.Forward:
                return Color.blue;
        }

        return Color.white;
    }
    
    /// <summary>
    /// Changes the target only; the PID integrator and last error are kept.
    /// </summary>
    public void SetValue(float value)
    {
        _value = value;
    }
}
