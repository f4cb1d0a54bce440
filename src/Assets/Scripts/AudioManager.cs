/*
 * Plays one-shot effects and a looping background track, following the global switches Vars.snd
 * and Vars.bgm. Each effect gets a temporary child GameObject with its own AudioSource. That
 * object is destroyed after the clip's length and tracked in _activeAudio, so effects can be
 * paused, resumed or stopped as a group, and Update prunes destroyed entries every frame. Bounce
 * and laser effects go through fixed slots that allow three and two at once. Music reuses one
 * source and swaps clips only when the name changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : Singleton<AudioManager>
{
    public string bgmName = string.Empty; // "Music Name" Playing
    /// <summary>
    /// Entries stay after their GameObject is destroyed until UpdateActiveAudio removes them on a
    /// later frame.
    /// </summary>
    private List<ClipInfo> _activeAudio;
    private AudioSource _activeMusic;
	/// <summary>
	/// Slots for concurrent bounce sounds. Each slot frees itself because Unity's null comparison
	/// treats a source as null once its GameObject has been destroyed after the clip.
	/// </summary>
	public AudioSource bounce1;
	public AudioSource bounce2;
	public AudioSource bounce3;
	public AudioSource Lazer1;
	public AudioSource Lazer2;
	
    private Transform emitter;
    private GameObject soundObj;
	/// <summary>
	/// Last volume passed to PlayMusic; Update reapplies it every frame unless bgm is switched off.
	/// </summary>
	private float bgmVolume;
	
    protected AudioManager()
    {
    }

    /// <summary>
    /// Start this instance for starting instance's that use MonoBehaviour.
    /// </summary>
    public void Awake()
    {		
        // Init.
        _activeAudio = new List<ClipInfo>();
		// Reset position so that the audio is played from a central position
		transform.position = Vector3.zero;

		// Create dummy sound source
		GameObject prefabParent = Instantiate(Resources.Load("soundSource", typeof(GameObject))) as GameObject;
		// Renaming drops the "(Clone)" suffix Instantiate adds; the manager keeps no reference to
		// this object.
		prefabParent.name = "soundSource";
		
		// Assign Emitter
		emitter = this.transform;
	}
	
	public AudioSource PlayBounce(AudioClip clip, float volume)
	{
		// With effects switched off nothing is played and null is returned, so callers must accept
		// a null source.
		if(Vars.snd==1){
			// 소리설정 - 끔
			volume = 0;
			return null;
		}
		
        AudioSource source;
		// The volume argument is overridden per slot: the first free slot plays at 0.5, the second
		// at 0.2 and the third at 0.1, so overlapping bounces get quieter. While all three are
		// still playing, the sound is dropped and null is returned.
		if(bounce1 == null) {
			volume = 0.5f;
	        // New audio source
	        GameObject soundObj = new GameObject("Audio: " + clip.name);
	        soundObj.transform.position = emitter.position;
	        soundObj.transform.parent = emitter;
		
	        source = soundObj.AddComponent<AudioSource>();
			SetSource(ref source, clip, volume, false);
	        source.Play();
			
	        // Destroying the object after clip.length is what frees the slot once the sound has
	        // finished.
	        Destroy(soundObj, clip.length);
	        _activeAudio.Add(new ClipInfo { source = source, defaultVolume = volume });
			bounce1 = source;
	        return source;
		}else if(bounce2 == null) {
			volume = 0.2f;
	        // New audio source
	        GameObject soundObj = new GameObject("Audio: " + clip.name);
	        soundObj.transform.position = emitter.position;
	        soundObj.transform.parent = emitter;
		
	        source = soundObj.AddComponent<AudioSource>();
			SetSource(ref source, clip, volume, false);
	        source.Play();
			
	        Destroy(soundObj, clip.length);
	        _activeAudio.Add(new ClipInfo { source = source, defaultVolume = volume });
			bounce2 = source;
	        return source;
		}else if(bounce3 == null) {
			volume = 0.1f;
	        // New audio source
	        GameObject soundObj = new GameObject("Audio: " + clip.name);
	        soundObj.transform.position = emitter.position;
	        soundObj.transform.parent = emitter;
		
	        source = soundObj.AddComponent<AudioSource>();
			SetSource(ref source, clip, volume, false);
	        source.Play();
			
	        Destroy(soundObj, clip.length);
	        _activeAudio.Add(new ClipInfo { source = source, defaultVolume = volume });
			bounce3 = source;
	        return source;
		}else{
			return null;
		}
	}
	
	public AudioSource PlayLazer(AudioClip clip, float volume)
	{
		// Unlike PlayBounce, a muted laser still creates a source and takes a slot, only at zero
		// volume.
		if(Vars.snd==1){
			// 소리설정 - 끔
			volume = 0;
		}
		
        AudioSource source;
		// Two slots; a third laser while both are playing is skipped with a null result. The
		// caller's volume is used as given.
		if(Lazer1 == null) {
	        // New audio source
	        GameObject soundObj = new GameObject("Audio: " + clip.name);
	        soundObj.transform.position = emitter.position;
	        soundObj.transform.parent = emitter;
		
	        source = soundObj.AddComponent<AudioSource>();
			SetSource(ref source, clip, volume, false);
	        source.Play();
			
	        Destroy(soundObj, clip.length);
	        _activeAudio.Add(new ClipInfo { source = source, defaultVolume = volume });
			Lazer1 = source;
	        return source;
		}else if(Lazer2 == null) {
	        // New audio source
	        GameObject soundObj = new GameObject("Audio: " + clip.name);
	        soundObj.transform.position = emitter.position;
	        soundObj.transform.parent = emitter;
		
	        source = soundObj.AddComponent<AudioSource>();
			SetSource(ref source, clip, volume, false);
	        source.Play();
			
	        Destroy(soundObj, clip.length);
	        _activeAudio.Add(new ClipInfo { source = source, defaultVolume = volume });
			Lazer2 = source;
	        return source;
		}else{
			return null;
		}
	}

    /// <summary>
    /// Attaches a source to an empty game object  and plays it once.
    /// </summary>
    public AudioSource Play(AudioClip clip, float volume)
    {
		// Muting here plays the clip silently rather than skipping it, so a source is returned
		// either way.
		if(Vars.snd==1){
			// 소리설정 - 끔
			volume = 0;
		}
        // New audio source
        GameObject soundObj = new GameObject("Audio: " + clip.name);
        soundObj.transform.position = emitter.position;
        soundObj.transform.parent = emitter;
		
        AudioSource source = soundObj.AddComponent<AudioSource>();
		SetSource(ref source, clip, volume, false);
        source.Play();
		
        Destroy(soundObj, clip.length);
        _activeAudio.Add(new ClipInfo { source = source, defaultVolume = volume });
        return source;
    }
	
    /// <summary>
    /// Plays the background music.
    /// </summary>
    public AudioSource PlayMusic(AudioClip music, float volume)
    {
		// Stored before the branch, so a repeat call for the track already playing still changes
		// the volume: PlayMusic(a, 0.5) then PlayMusic(a, 0.2) keeps a playing, at 0.2 from the
		// next Update.
		bgmVolume = volume;
        if(_activeMusic == null) {
			bgmName = music.name;
            // Init.
            soundObj = new GameObject("Audio: " + music.name);
            // Music is parented to the manager and is not added to _activeAudio, so the FX pause
            // and resume loops do not touch it.
            soundObj.transform.position = transform.position;
            soundObj.transform.parent = transform;
			
            AudioSource source = soundObj.AddComponent<AudioSource>();
			SetSource(ref source, music, volume, true);
			
            // Assign new BG music
            _activeMusic = source;
			if(Vars.bgm==1){
				// 소리설정 - 끔
				_activeMusic.volume = 0;
			}else{
				_activeMusic.volume = bgmVolume;
			}
            _activeMusic.Play();
        }
        else if (bgmName != music.name) {
			bgmName = music.name;
            // Music is alive; stop it
            _activeMusic.Stop();
            soundObj.name = "Audio: " + music.name;
			SetSource(ref _activeMusic, music, volume, true);

			if(Vars.bgm==1){
				// 소리설정 - 끔
				_activeMusic.volume = 0;
			}else{
				_activeMusic.volume = bgmVolume;
			}
            _activeMusic.Play();
        }

        return _activeMusic;
    }
    /// <summary>
    /// Stops the BGM.
    /// </summary>
    public void StopMusic()
    {
        if (_activeMusic != null)
		{
			// Clearing the name makes a later PlayMusic with the same clip restart it instead of
			// ignoring it; the source itself is kept.
			bgmName = string.Empty;
			_activeMusic.Stop();
		}
    }

    /// <summary>
    /// Stops an AudioSource playing that was found in the _activeAudio
    /// </summary>
    public void Stop(AudioSource toStop)
    {
		try{
	        // If no entry matches, Find returns null and the member access throws; the empty catch
	        // turns that, and an already destroyed source, into a no-op.
	        Destroy(_activeAudio.Find(s => s.source == toStop).source.gameObject);
		}catch{
		}
    }

    /// <summary>
    /// Pauses the FX Audio.
    /// </summary>
    public void PauseFX()
    {	
		foreach(ClipInfo clip in _activeAudio) {
			// A source destroyed since the last prune throws on access; the catch skips it so one
			// dead entry does not end the loop.
			try{
				if(clip.source != _activeMusic)
				{
					clip.source.Pause();
				}
			}catch{
			}
		}
    }
    /// <summary>
    /// Unpauses the fx.
    /// </summary>
    public void UnpauseFX()
    {
		foreach(ClipInfo clip in _activeAudio) {
			try{
				// Only sources that are not playing are started again.
				if(clip.source != _activeMusic && !clip.source.isPlaying)
				{
					clip.source.Play();
				}
			}catch{
			}
		}
    }
	
    public void PauseMusic()
    {
        // Unity's bool conversion makes this false for both null and destroyed sources.
        if (_activeMusic)
        {
            _activeMusic.Pause();
        }
    }
    public void UnpauseMusic()
    {
        if (_activeMusic && !_activeMusic.isPlaying)
        {
            _activeMusic.Play();
        }
    } 

    public void Update()
    {
        UpdateActiveAudio();
		
        if (_activeMusic != null)
        {
			// Reapplied every frame, so toggling Vars.bgm takes effect without another PlayMusic
			// call.
			if(Vars.bgm==1){
				// 소리설정 - 끔
				_activeMusic.volume = 0;
			}else{
				_activeMusic.volume = bgmVolume;
			}
        }
    }
	
    /// <summary>
    /// Effects and music share these 3D settings: logarithmic falloff between 150 and 1500 units
    /// and a small doppler effect. Clip, loop and volume come from the caller.
    /// </summary>
    private void SetSource(ref AudioSource source, AudioClip clip, float volume, bool isLoop)
    {
        source.rolloffMode = AudioRolloffMode.Logarithmic;
        source.dopplerLevel = 0.2f;
        source.minDistance = 150f;
        source.maxDistance = 1500f;

        source.clip = clip;
        source.loop = isLoop;
        source.volume = volume;
	}

    /// <summary>
    /// Updates list of active audio.
    /// </summary>
    private void UpdateActiveAudio()
    {
        // Dead entries are collected first and removed afterwards, because removing from a List
        // inside its own foreach throws.
        List<ClipInfo> clipsToDelete = new List<ClipInfo>();
		try{
	        foreach(ClipInfo clip in _activeAudio) {
	            // A destroyed AudioSource converts to false, which is how finished one-shots are
	            // detected.
	            if (!clip.source)
	            {
	                clipsToDelete.Add(clip);
	            }
	        }
		}catch{}
		
        foreach(ClipInfo clipToDelete in clipsToDelete) {
            _activeAudio.Remove(clipToDelete);
        }
    }

    #region Defining ClipInfo class

    /// <summary>
    /// Per-effect record; only source and defaultVolume are set by this class.
    /// </summary>
    class ClipInfo
    {
        public AudioSource source { get; set; }
        public float defaultVolume { get; set; }
        public bool loop { get; set; }
    }

    #endregion
}
