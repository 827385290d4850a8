/*
 * Contract for anything that accepts a Damage value, implemented by HealthBase.
 */
namespace RENSARIO.Combat
{
    public interface IDamageble
    {
        void DoDamage(Damage damage);
    }
}
