/*
 * Enemy car that adds its funds to the game manager when it dies and holds back its explosion
 * until the music manager's next beat-grid event, so deaths land in time with the soundtrack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CarEnemy : CarBase
{
    public float funds = 100f;
    public GameObject explosionPrefab;
    public AudioSource source;
    public AudioClip[] clip;
    private HoverCarController HoverCarControl;
    private musicManagerScript MusicControl;
    private Rigidbody rigidBody;
    
    protected override void Start()
    {
        base.Start();
        HoverCarControl = GetComponent<HoverCarController>();
        MusicControl = FindObjectOfType<musicManagerScript>();
        rigidBody = GetComponent<Rigidbody>();

        if (source == null) {
            source = GetComponent<AudioSource>();
        }
    }

    public void OnDeath()
    {
        HoverCarControl.steeringRange = 0;
        GameManager.Instance.AddFunds(funds);
        // nextEventTime is an absolute DSP-clock time, and DieDelay turns it into a wait from now.
        StartCoroutine(DieDelay(MusicControl.nextEventTime));
    }

   /// <summary>
   /// Example: with dspTime at 10.2 and deathTime at 10.5 the car explodes about 0.3 s later, and
   /// the explosion copy is destroyed 3 s after it spawns.
   /// </summary>
   IEnumerator DieDelay(double deathTime){
    yield return new WaitForSeconds((float)(deathTime-AudioSettings.dspTime));
    Destroy(Instantiate(explosionPrefab, transform.position, Quaternion.identity), 3);
    Destroy(gameObject);
   }

}
