using RENSARIO.Combat;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace RENSARIO.Combat
{
	/// <summary>
	/// Health is not clamped, so one hit can drive it below zero, and every hit at or under zero
	/// raises OnDead again.
	/// </summary>
	public abstract class HealthBase : MonoBehaviour,IDamageble
	{
		public float Health;
		public float MaxHealth;
		public UnityEvent OnDamage;
		public UnityEvent OnDead;
		[SerializeField]
		private bool friendlyFire;
		protected ITargetable parentTarget;

		public void Reset()
		{
			Health = MaxHealth;
		}

		public virtual void OnEnable()
		{
			parentTarget = GetComponent<ITargetable>();
		}

		/// <summary>
		/// Needs OnEnable to have run and an ITargetable on this object when friendly fire is off,
		/// or the team check dereferences null.
		/// </summary>
		public virtual void DoDamage(Damage damage)
		{
			//I don't like just doing this, but I cannot wrap my head on how to do it elegantly
			if (!friendlyFire && damage.fromTarget.Team == parentTarget.Team)
			{
				return;
			}
			
			Health = damage.CalculateDamage(this);
			OnDamage?.Invoke();
			if (Health <= 0)
			{
				OnDead?.Invoke();
			}
		}
	}
}
