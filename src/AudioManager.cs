/*
 * Plays the game's sound effects and background music, and applies the saved music and
 * sound-effect volume preferences. Each SoundEffect sends its FMOD asset to FMOD as a one-shot,
 * then plays a random clip on a pooled AudioSource borrowed through the static Instance. Awake
 * must run first: it registers the instance, records the base volumes, applies the saved
 * preferences and fills the pool. Start then finds the FMOD master bus and starts the music event.
 * Update copies the music volume to that event each frame and trims idle pooled sources back to
 * the buffer size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    #region Singleton Componenet Instance
    /// <summary>
    /// Set in Awake; SoundEffect.Play and CreateSource both reach the manager through it, so
    /// neither works before Awake has run.
    /// </summary>
    private static AudioManager inst = null;
    public static AudioManager Instance
    {
        get { return inst; }
    }
    #endregion // Singleton

    /// <summary>
    /// Sources kept after trimming; GetSource can grow the pool past this while many sounds
    /// overlap.
    /// </summary>
    private const int sourceBufferCount = 20;

    #region SFX Declarations

    [Serializable]
    public class SoundEffect
    {
        public float volume = 1.0f;
        public float pitch = 1.0f;
        public float volumeVariationRange;
        public float pitchVariationRange;
        [Range(0, 100)]
        public float fallOff = 100.0f; //how far you have to be away from the object until you're out of range
        public FMODAsset asset;
        public AudioClip[] clips;

        //play a random version of the stored sound
        public void Play(float volumeModifier = 1.0f, float pitchModifier = 1.0f, Vector3 position = new Vector3())
        {
            if (asset != null)
            {
                // A zero position, which is also the default argument, is taken to mean "at the
                // player".
                Vector3 play = (position == Vector3.zero) ? PlayerController.Instance.transform.position : position;
                FMOD_StudioSystem.instance.PlayOneShot(asset, play, Instance.globalVolume);
            }

            if (clips == null)
            {
                return;
            }

            //calculate volume and pitch randomizations
            float volumeRandom = UnityEngine.Random.Range(volumeVariationRange * -0.5f, volumeVariationRange * 0.5f);
            // Each variation range is centred on zero, so a pitchVariationRange of 0.2 gives an
            // offset between -0.1 and 0.1.
            float pitchRandom = UnityEngine.Random.Range(pitchVariationRange * -0.5f, pitchVariationRange * 0.5f);

            // Example: volume 1.0 with a random offset of 0.05, modifier 0.5 and globalVolume 0.8
            // gives (1.05 * 0.5 * 0.8) = 0.42.
            float finalVolume = (volume + volumeRandom) * volumeModifier * Instance.globalVolume;
            float finalPitch = (pitch + pitchRandom) * pitchModifier;

            // A zero or negative result skips the clip, so no pooled source is taken.
            if (finalVolume > 0.0f)
            {
                AudioSource source = Instance.GetSource();

                //pick random clip and initialize the source
                source.SetRandomClip(clips);
                source.volume = Mathf.Clamp01(finalVolume);
                // Pitch is kept within -3 to 3 before it is applied.
                source.pitch = Mathf.Clamp(finalPitch, -3.0f, 3.0f);

                source.Play();
            }

        }

        public void Play3d(Collider collider, float pitchModifier = 1f)
        {
            if (PlayerController.Exists)
            {
                Vector3 playerPos = PlayerController.Instance.transform.position;

                Vector3 closestPos = collider.ClosestPointOnBounds(playerPos);
                float distance = Vector3.Distance(closestPos, playerPos);
                // Linear falloff from the collider's nearest bounds point: with fallOff 100 and a
                // distance of 25 the volume is 0.75, and from 100 onward it is 0, so no clip
                // plays.
                float volume = Mathf.Clamp01(1.0f - distance / fallOff);

                Play(volume, pitchModifier, closestPos);
            }
        }
    }

    public SoundEffect walkThroughPortal = new SoundEffect();
    public SoundEffect fireGun = new SoundEffect();
    public SoundEffect scaleUp = new SoundEffect();
    public SoundEffect scaleDown = new SoundEffect();
    public SoundEffect enableCollisions = new SoundEffect();
    public SoundEffect disableCollisions = new SoundEffect();
    public SoundEffect forceJump = new SoundEffect();
    public SoundEffect openInterface = new SoundEffect();
    public SoundEffect closeInterface = new SoundEffect();
    public SoundEffect nodeConnect = new SoundEffect();
    public SoundEffect nodeDisconnect = new SoundEffect();
    public SoundEffect nodeConnectionFail = new SoundEffect();
    public SoundEffect deleteNode = new SoundEffect();
    public SoundEffect interfaceClick = new SoundEffect();
    public SoundEffect interfaceScroll = new SoundEffect();
    public SoundEffect encrypt = new SoundEffect();
    public SoundEffect decrypt = new SoundEffect();
    public SoundEffect respawn = new SoundEffect();

    #endregion

    #region Music Player Declarations

    public FMODAsset gameMusic;

    private FMOD.Studio.MixerStrip masterBus;

    //background music track
    private FMOD.Studio.EventInstance bgTrack;

    #endregion

    #region Audio Preferences Declarations

    /// <summary>
    /// Sound-effect volume after the saved preference is applied; it already includes
    /// globalSfxVolume.
    /// </summary>
    public float globalVolume = 1.0f;
    float globalSfxVolume = 1.0f;
    float globalMusicVolume = 1.0f;

    public static float GetMusicVolumePref() { return GameSave.Music.Value; }
    public static float GetSfxVolumePref() { return GameSave.Sfx.Value; }

    public void SetMusicVolumePref(float volume)
    {
        GameSave.Music.Value = Mathf.Clamp01(volume);
        // The preference scales the base music volume recorded in Awake, not the current volume,
        // so repeated calls don't compound.
        audio.volume = globalMusicVolume * Mathf.Clamp01(volume);
    }

    public void SetSfxVolumePref(float volume)
    {
        GameSave.Sfx.Value = Mathf.Clamp01(volume);
        globalVolume = globalSfxVolume * Mathf.Clamp01(volume);
    }

    #endregion

    List<AudioSource> sources = new List<AudioSource>();

    public AudioSource GetSource()
    {
        // Reuses the first source that has stopped; only when every source is busy does the pool
        // grow.
        foreach (AudioSource source in sources)
        {
            if (!source.isPlaying)
            {
                return source;
            }
        }

        return CreateSource();
    }

    private AudioSource CreateSource()
    {
        AudioSource source = new GameObject().AddComponent<AudioSource>();
        source.name = "Source";
        // Uses inst rather than this, so it needs inst set, which Awake does before it fills the
        // pool.
        source.transform.parent = inst.transform;

        sources.Add(source);

        return source;
    }

    void Awake()
    {

        // Register the singleton
        if (inst != null)
        {
            Debug.LogError("ERROR: Cannot have more than one audio manager in the scene!!");
        }
        // Assigned before the pool is filled, because CreateSource parents new sources under inst.
        inst = this;


        //remember the base volumes
        globalSfxVolume = globalVolume;
        // The inspector values are captured as bases before the preferences overwrite audio.volume
        // and globalVolume.
        globalMusicVolume = audio.volume;

        //load music and sfx preferences
        audio.volume = GetMusicVolumePref() * globalMusicVolume;
        globalVolume = GetSfxVolumePref() * globalSfxVolume;

        //start music
        audio.Play();
        
        while (sources.Count < sourceBufferCount)
        {
            CreateSource();
        }
    }

    void Start()
    {
        FMOD.System system;
        FMOD_StudioSystem.instance.System.getLowLevelSystem(out system);
        float doppler = 0f;
        float distFactor = 0f;
        float rolloff = 0f;
        system.get3DSettings(ref doppler, ref distFactor, ref rolloff);

        FMOD.GUID busId = new FMOD.GUID();
        // The master bus is fetched so OnDisable can stop every FMOD event it carries.
        FMOD_StudioSystem.instance.System.lookupID("bus:/", ref busId);
        FMOD_StudioSystem.instance.System.getMixerStrip(busId, FMOD.Studio.LOADING_MODE.BEGIN_NOW, ref masterBus);

        // The music event is kept so its volume can follow audio.volume and so it can be stopped
        // and released in OnDisable.
        bgTrack = FMOD_StudioSystem.instance.GetEvent(gameMusic);

        if (bgTrack != null)
        {
            bgTrack.start();
        }
        else
        {
            Debug.LogWarning("WARNING: Failed to create background track event!!", this);
        }
    }

    void OnDisable()
    {
        if (bgTrack != null)
        {
            bgTrack.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            bgTrack.release();
        }
        // Stops anything else, such as one-shots, still running on the master bus.
        masterBus.stopAllEvents(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }

    void Update()
    {
        //update the background track
        if (bgTrack != null)
        {
            // Keeps the FMOD music in step with audio.volume, which SetMusicVolumePref changes.
            bgTrack.setVolume(audio.volume);
        }

        //limit how much we save the source clients
        for(int i = 0; i < sources.Count; i++) {
            // Idle sources are destroyed only while the pool is larger than the buffer size,
            // oldest first; once it is back to 20 the loop stops.
            if(sources.Count > sourceBufferCount) {
                if(!sources[i].isPlaying) {
                    Destroy(sources[i].gameObject);
                    sources.RemoveAt(i);
                    // Steps back so the source that moved into the removed slot is checked next.
                    i--;
                }
            }
            else {
                break;
            }
        }
    }
}
