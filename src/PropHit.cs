using UnityEngine;

/// <summary>
/// Pays funds and heals the player's car once, on a hard enough hit from the player.
/// </summary>
public class PropHit : MonoBehaviour
{
    public float collisionMagnitudeSoundThreshold = 2.0f;

    public int value = 1;

    public int hpValue = 10;

    public AudioSource hitSource;
    public AudioClip[] hitClip;

    public ParticleSystem hitParticle;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnCollisionEnter(Collision collision)
    {

        // Softer touches do nothing, as do hits from anything that isn't the player team.
        if (collision.relativeVelocity.magnitude > collisionMagnitudeSoundThreshold)
        {
            // Check if the collided object is the player
            CarBase carBase = collision.transform.GetComponent<CarBase>();
            if(carBase != null && carBase.team == RENSARIO.Combat.Team.Player)
            {
                
                // hitClip must not be empty, or the index is out of range.
                hitSource.PlayOneShot(hitClip[Random.Range(0, hitClip.Length)]);

                // Spin the propHit GameObject
                gameObject.transform.rotation =  Quaternion.Euler(Vector3.up);
                
                // Play the given particle effect
                hitParticle.Play();

                
                // Hide the prop hit object and disable colliders
                gameObject.GetComponent<Collider>().enabled=false;
                // With the collider off, the prop can't pay out again during the one second before
                // it is destroyed.
                gameObject.GetComponent<MeshRenderer>().enabled = false;

                // add value to score
                GameManager.Instance.AddFunds(value);

                // add health to car
                carBase.carHealth.Health += hpValue;
                // Caps health, so 95 + 10 becomes 100 when MaxHealth is 100.
                if(carBase.carHealth.Health > carBase.carHealth.MaxHealth)
                {
                    carBase.carHealth.Health = carBase.carHealth.MaxHealth;
                }
                
                
                // Schedule the destruction of the propHit GameObject after 1 second
                Destroy(gameObject, 1f);
            }
        }
    }
}
