/*
 * Layered adaptive soundtrack driven by the DSP clock. Start reads the level length and schedules
 * the first transition at least a second ahead. Each Update derives intensity from the level
 * timer, tracks the position in a 256-step grid of thirty-second notes, keeps nextEventTime on a
 * grid of nextEvent32Notes steps, and plans the next clip transition once past step 200.
 * planTransition uses intensity thresholds to choose which drum, bass and guitar stems play and
 * schedules them, plus an optional riser. A time scale near zero swaps the stems for pause or shop
 * music.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class musicManagerScript : MonoBehaviour
{ 
    public bool isStopped;
    /// <summary>
    /// 256 thirty-second notes make 32 quarter-note beats. Start sets this again.
    /// </summary>
    private int total32thInMeasure = 256;
    /// <summary>
    /// Ratio of gameManager.currentLevelTime to the level time read at Start, compared against the
    /// three switch thresholds.
    /// </summary>
    public float intensity;
    public int bpm;
    public int current32th;
    public int clipLength;

    public AudioSource drumslo;
    public AudioSource drumshi;
    public float drumsSwitchFloat;

    public AudioSource basslo;
    public AudioSource basshi;
    public float bassSwitchFloat;

    private GameManager gameManager;

    public AudioSource guitar1;
    public AudioSource guitar2;
    public AudioSource guitar3;
    public AudioSource guitar4;
    public float guitarSwitchFloat;

    public double nextEventTime;
    /// <summary>
    /// Grid spacing, in thirty-second notes, for nextEventTime: with spacing 8 and 13.2 steps
    /// elapsed, the next event falls at step 16.
    /// </summary>
    public int nextEvent32Notes;

    /// <summary>
    /// DSP start time of the most recently planned transition; the next one is planned one
    /// clipDuration after it.
    /// </summary>
    public double lastTransition;


    public bool isShop;

    List<AudioSource> audiosourcesToMute = new List<AudioSource>();
    List<AudioSource> audiosourcesToUnmute = new List<AudioSource>();

    public AudioSource riser1;
    public AudioSource riser2;

    double clipDuration;
    /// <summary>
    /// Set when a transition is planned late in the grid and cleared once the grid wraps below step
    /// 32, so only one transition is planned per pass.
    /// </summary>
    bool transitionPlanned;
    bool isPaused;
    double playStartTime;
    float startTimeRemaining;
    
    public double riserPreStart;


    public AudioSource pauseMusic;
    public AudioSource shopMusic;
    // Start is called before the first frame update
    void Start()
    {
        shopMusic.mute = true;
        gameManager = FindObjectOfType<GameManager>();
        startTimeRemaining = gameManager.levelTime;
        total32thInMeasure = 256;
        playStartTime = AudioSettings.dspTime;
        if (!isStopped)
        {
            // Play keeps the start at least one second past the current DSP time.
            Play(AudioSettings.dspTime + 1);
        }
        // clipLength is treated as a beat count at 140 BPM, so 64 beats give about 27.4 s.
        clipDuration = clipLength * 60.0 / 140; // this quantity should be measurable from AudioClip.length
        // Risers start an eighth of a clip before each transition, so for 27.4 s they start about
        // 3.4 s early.
        riserPreStart = clipDuration/8.0;   // defining when we start playing riser sounds before the transition  

    }
    void Stop()
    {
        drumslo.Stop();
        drumshi.Stop();
        guitar1.Stop();
        guitar2.Stop();
        guitar3.Stop();
        guitar4.Stop();
        riser1.Stop();
        riser2.Stop();
        basslo.Stop();
        basshi.Stop();

    }

    public void ShopFunction(bool value)
    {
        isShop = value;
    }

    /// <summary>
    /// Mutes every stem and riser and clears their loop flags, then starts the looping pause music,
    /// and also the shop music when isShop is set.
    /// </summary>
    public void Pause()
    {
        isPaused = true;
        audiosourcesToMute.Clear();
        audiosourcesToUnmute.Clear();
        audiosourcesToUnmute.Add(pauseMusic);   // adding the pause music to the unmute list
        pauseMusic.loop = true;              // setting the pause music to loop
        if (isShop){
            shopMusic.loop = true;
            shopMusic.mute = false;
            audiosourcesToUnmute.Add(shopMusic);   // adding the shop music to the unmute list
        }
        
        audiosourcesToMute.Add(drumslo);
        audiosourcesToMute.Add(drumshi);
        audiosourcesToMute.Add(guitar1);
        audiosourcesToMute.Add(guitar2);
        audiosourcesToMute.Add(guitar3);
        audiosourcesToMute.Add(guitar4);
        audiosourcesToMute.Add(riser1);
        audiosourcesToMute.Add(riser2);
        audiosourcesToMute.Add(basslo);
        audiosourcesToMute.Add(basshi);

        foreach (AudioSource source in audiosourcesToMute){
            if (source != null){
                source.mute = true;
                source.loop = false;
            }
        }

        foreach (AudioSource source in audiosourcesToUnmute){
            if (source != null){
                if (!source.isPlaying || isShop){
                    source.Play();
                }
                else
                    source.loop = true;
                if (!source.mute) {
                    source.mute = false;
                }
            }
        }
                
    }

    /// <summary>
    /// Unmutes the stems and risers, mutes the shop music and stops the pause track. The stems'
    /// loop flags stay off until the next planTransition turns them back on for sources that are
    /// playing.
    /// </summary>
    public void UnPause()
    {
        isPaused = false;
        basslo.mute = false;
        basshi.mute = false;
        guitar1.mute = false;
        guitar2.mute = false;
        guitar3.mute = false;
        guitar4.mute = false;
        riser1.mute = false;
        riser2.mute = false;
        drumslo.mute = false;
        drumshi.mute = false;
        shopMusic.mute=true;
        pauseMusic.Stop();
    }

    /// <summary>
    /// Lets each stem finish its current pass and then stop instead of cutting it off. Risers and
    /// the pause music are not touched.
    /// </summary>
    void StopOnNextFinish()
    {
        drumslo.loop = false;
        drumshi.loop = false;
        guitar1.loop = false;
        guitar2.loop = false;
        guitar3.loop = false;
        guitar4.loop = false;
        basslo.loop = false;
        basshi.loop = false;
    }




   
    void Update()
    {

        if (isStopped)
        {
            return;
        }

        // The isPaused checks make Pause and UnPause run once per change of time scale, not every
        // frame.
        if (Time.timeScale < 0.0001f && !isPaused)
        {
            Pause();
        }
        else if (Time.timeScale > 0.0001f && isPaused){
            UnPause();
        }
        
        //  get the current in-game intensity
        intensity = gameManager.currentLevelTime/startTimeRemaining;

        //determine the 32th the measure time is at
        // DETERMINE THE 32th timing 
        double actualLoopTime = AudioSettings.dspTime - playStartTime;
        // Seconds per thirty-second note: a beat holds eight, so at 120 BPM this is 0.0625 s.
        double actual32thTimer = 60.0/bpm/8.0; 
        // The step count wraps at 256, giving the position within a 32-beat measure; 20 s at 120
        // BPM is 320 steps, which wraps to 64.
        current32th =   Mathf.FloorToInt((float)(actualLoopTime/actual32thTimer))% total32thInMeasure;

        //if the time of the next event passes, set a new event time for the next one
        if(nextEventTime<AudioSettings.dspTime){

            //determine the next event
            int event32NTime = Mathf.CeilToInt((float)(actualLoopTime/actual32thTimer/nextEvent32Notes))*nextEvent32Notes;
            // The next step from playStartTime that is a multiple of nextEvent32Notes, which dying
            // enemies wait for.
            nextEventTime = (event32NTime* actual32thTimer)+playStartTime;
        }


       
        // Past step 200 of 256, the next transition is queued one clipDuration after the previous
        // one, but not while paused.
        if(current32th>200 && !transitionPlanned && !isPaused){
            planTransition(lastTransition+clipDuration);
        }
        
        if(current32th < 32){
            transitionPlanned = false;
        }

        
    }

    void planTransition(double startTimeTransition){
        if (isPaused)
            return;

        audiosourcesToMute.Clear();
        audiosourcesToUnmute.Clear();


        // The low bass and low drum stems always continue, and each high stem joins only when
        // intensity is above its threshold.
        if (intensity > bassSwitchFloat){
            audiosourcesToUnmute.Add(basslo);
            audiosourcesToUnmute.Add(basshi);
        }
        else {
            audiosourcesToUnmute.Add(basslo);
            audiosourcesToMute.Add(basshi);
        }

        if (intensity > drumsSwitchFloat){
            audiosourcesToUnmute.Add(drumslo);
            audiosourcesToUnmute.Add(drumshi);
        }
        else {
            audiosourcesToUnmute.Add(drumslo);
            audiosourcesToMute.Add(drumshi);
        }
        if (intensity > guitarSwitchFloat)
        {
            AudioSource[] guitars = { guitar1, guitar2, guitar3, guitar4 };
            // One of the four guitars is picked at random for each transition, and the other three
            // go to the mute list.
            AudioSource randomGuitar = guitars[Random.Range(0, guitars.Length)];
            // Guitar volume is intensity minus 0.2, kept within 0.7 to 1, so intensity 0.5 gives
            // 0.7 and intensity 1 gives 0.8.
            randomGuitar.volume = Mathf.Clamp(intensity-0.2f, 0.7f, 1f);
            audiosourcesToUnmute.Add(randomGuitar);
            foreach (AudioSource guitar in guitars){
                if (guitar != randomGuitar){
                    audiosourcesToMute.Add(guitar);
                }
            }   
        }
        else{
            audiosourcesToMute.Add(guitar1);
            audiosourcesToMute.Add(guitar2);
            audiosourcesToMute.Add(guitar3);
            audiosourcesToMute.Add(guitar4);
        }

        // A stem that is not yet playing is scheduled to start at the transition time, and one
        // already playing just keeps looping.
        foreach (AudioSource source in audiosourcesToUnmute){
            if (source != null){
                if (!source.isPlaying){
                    source.PlayScheduled(startTimeTransition);
                }
                else
                    source.loop = true;
            }
        }
        // Only sources that are not playing have looping turned off; a playing source in this list
        // keeps its current loop setting.
        foreach (AudioSource source in audiosourcesToMute){
            if (source != null && !source.isPlaying){
                source.loop = false;
            }
        }


        // Risers are skipped at very low intensity and when planning at the very start of the
        // grid.
        if(intensity> 0.1 && current32th>1){
            riserScheduler(startTimeTransition-riserPreStart);
        }
        transitionPlanned = true;
        lastTransition = startTimeTransition;

    }

    void riserScheduler(double riserTime){
        riser1.volume = Mathf.Clamp(intensity-0.25f, 0.5f, 1f);
        riser2.volume = Mathf.Clamp(intensity-0.25f, 0.5f, 1f);
        if(Random.Range(0,2)==0 && riser1!=null){
            riser1.PlayScheduled(riserTime);
        }else if(riser2!=null){
            riser2.PlayScheduled(riserTime);
        }
    }
    void Play(double startTimeSent)
    {
        if (startTimeSent < AudioSettings.dspTime + 1)
        {
            startTimeSent = AudioSettings.dspTime + 1;
        }
        playStartTime = startTimeSent;
        planTransition(startTimeSent);

    }
    
    void UnmuteAfterTime(List <AudioSource> audioSources, double unmuteDelay)
    {
        StartCoroutine(UnmuteAfterTimeCR(audioSources, unmuteDelay));
    }

    IEnumerator UnmuteAfterTimeCR(List <AudioSource> audioSources, double unmuteDelay)
    {  
        // unmuteDelay is a relative wait in scaled seconds, unlike MuteAfterTime, whose muteTime
        // is an absolute DSP time.
        yield return new WaitForSeconds((float)unmuteDelay);
        foreach (AudioSource source in audioSources){
            if (source != null)
                source.mute = false;
        }
    }

    void MuteAfterTime(List <AudioSource> audioSources, double muteTime)
    {
        StartCoroutine(MuteAfterTimeCoroutine(audioSources, muteTime));
    }

    IEnumerator MuteAfterTimeCoroutine(List <AudioSource> audioSources, double muteTime) {
        // A muteTime already in the past gives a zero wait, so muting happens without further
        // delay.
        float waitTime = (float)(muteTime- AudioSettings.dspTime);
        yield return new WaitForSeconds(waitTime > 0 ? waitTime : 0);
        foreach (AudioSource source in audioSources){
            if (source != null)
                source.mute = true;
        }
    }

    


}
