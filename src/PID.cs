/*
 * Clamped PID controller whose integrator and last error carry over between calcPID calls, so it
 * must be stepped once per update on the same stored struct; copies keep separate state.
 */
using System;
using Unity.Burst;
using UnityEngine;

[Serializable]
[BurstCompile]
public struct PID
{
    [SerializeField] private float maxForce;
    [SerializeField] private float pGain;
    [SerializeField] private float iGain;
    [SerializeField] private float dGain;
    
    private float integrator;
    private float lastError;
    private float curPos;
    private float force;

    public PID(float maxForce,
        float pGain, float iGain, float dGain)
    {
        this.maxForce = maxForce;
        this.pGain = pGain;
        this.iGain = iGain;
        this.dGain = dGain;
        this.integrator = 0;
        this.lastError = 0;
        this.curPos = 0;
        this.force = 0;
    }

    public void ResetIntegrator()
    {
        integrator = 0;
    }

    /// <summary>
    /// Example: pGain 2, error 3, other gains 0 gives 6, clamped to 5 when maxForce is 5; a NaN
    /// result, as from zero deltaTime with unchanged error, returns 0.
    /// </summary>
    [BurstCompile]
    public float calcPID(float current, float target, float deltaTime)
    {
        force = 0;
        curPos = current;
        float error = target - curPos;
        integrator += error * deltaTime;
        float derivative = (error - lastError) / deltaTime;
        lastError = error;
        force = error * pGain + integrator * iGain + derivative * dGain;
        force = Mathf.Clamp(force, - maxForce, maxForce);
        if (float.IsNaN(force)) return 0;
        return force;
    }
}
