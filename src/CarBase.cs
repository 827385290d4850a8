/*
 * Shared base for every car: Awake caches its controller, rigidbody, health and weapon components,
 * OnEnable and OnDisable register it with TargetFinder, and the ITargetable members expose its
 * team, transform and health. Subclasses override Start and Update and call the base Update so
 * Velocity stays current.
 */
using RENSARIO.Combat;
using UnityEngine;

[RequireComponent(typeof(HoverCarController))]
[RequireComponent(typeof(Rigidbody))]
public class CarBase : MonoBehaviour, ITargetable
{
    protected Rigidbody rigid;

    public HoverCarController carControl;

    public CarHealth carHealth;

    public CarWeaponController weaponController;

    public Vector3 Velocity;

    public Team team;

    #region ITargetable Members

    public Team Team => team;

    public Transform Transform => transform;

    public HealthBase HealthBase => carHealth;

    public virtual void OnEnable() => TargetFinder.AddTarget(this);

    public virtual void OnDisable() => TargetFinder.RemoveTarget(this);
    #endregion

    void Awake()
    {
        carControl = GetComponent<HoverCarController>();
        rigid = GetComponent<Rigidbody>();
        carHealth = GetComponent<CarHealth>();

        weaponController = GetComponent<CarWeaponController>();
        // The weapon controller is told which car owns it, so this line needs a
        // CarWeaponController on the same object.
        weaponController.fromTarget = this;
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
        // Velocity is in the car's local axes, so its z value is forward speed.
        Velocity = transform.InverseTransformDirection(rigid.velocity);
    }

    public Rigidbody GetRigidbody() => rigid;
}
