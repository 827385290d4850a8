/*
 * Team enum, plus the team, transform and health each target exposes.
 */
using UnityEngine;

namespace RENSARIO.Combat
{
    public enum Team { Player, Hostile, Neutral }
    
    public interface ITargetable
    {
        Team Team { get; }
        Transform Transform { get; }
        HealthBase HealthBase { get; }
    }
}
