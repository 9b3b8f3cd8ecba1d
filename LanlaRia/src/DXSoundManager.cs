using UnityEngine;
using System.Collections.Generic;

public class DXSoundManager : MonoBehaviour {

	/// <summary>
	/// Values are used directly as AudioSource.priority, where lower numbers are kept first, so
	/// music outranks enemy sounds.
	/// </summary>
	public enum AudioPriority {
		Music = 0,
		Effect = 3,
		InteractiveObject = 6,
		Player = 9,
		Enemies = 12
	}
	
	
	private static DXSoundManager _instance = null;
	
	public static DXSoundManager instance {
		get {
			
			if (_instance == null) {
				_instance = (DXSoundManager) FindObjectOfType (typeof(DXSoundManager));
				
				if (_instance == null) {
					GameObject obj = new GameObject ("_DXSoundManager");
					_instance = obj.AddComponent<DXSoundManager> ();
				}
				
			} 
			
			return _instance;
			
		}
	}
	
	/// <summary>
	/// Static flag: the first manager to reach Start survives scene loads and any later one
	/// destroys itself.
	/// </summary>
	public static bool IsCreated = false;
	
	//=======================================================
	
	public AudioClip buttonClickClip;
	public AudioClip purchasedClip;

	private AudioClip currentMusic;
	
	private AudioSource[] _audios;

	private List <AudioSource> _additionalAudios;
	// The registered sources that PauseAudios paused while playing, the only ones ResumeAudios restarts.
	private List <AudioSource> _pausedAdditionalAudios = new List<AudioSource>();
	
	void Awake() {
		
		if (_audios == null || _audios.Length == 0) {

			// Fixed pool of 25 sources. Index 0 is reserved for music and indices 1 to 24 are
			// shared by sound effects.
			_audios = new AudioSource[25];
			
			for (int i = 0; i < _audios.Length; i++) {
				
				GameObject audio_c = new GameObject("_Audio_Player");
				audio_c.transform.parent = transform;
				
				AudioSource audioSource =  audio_c.AddComponent<AudioSource>();
				
				_audios[i] = audioSource;
				
			}
			
			// Set before the stored volumes are applied; music and effects have separate
			// PlayerPrefs keys, each defaulting to 0.5.
			_audios[0].priority = (int)AudioPriority.Music;
			
			//Apply the volume in the Playerprefs
			SetMusicVolume (PlayerPrefs.GetFloat ("Music", 0.5f));
			SetSoundsVolume (PlayerPrefs.GetFloat ("SFX", 0.5f));
		}
	}

	void Start() {

		if (IsCreated == false) {

			DontDestroyOnLoad(this.gameObject);
			
			IsCreated = true;
			
		} else {
			
			Destroy (this.gameObject);
			
		}
	}
	
	/// <summary>
	/// Returns the first idle effect source; when all 24 are busy it reuses index 1 and cuts off
	/// whatever sound is playing there.
	/// </summary>
	AudioSource GetAvailableAudio() {

		AudioSource defaultSource = _audios[1]; //Make sure we have an Available Audio Source
		
		for (int i = 1; i < _audios.Length; i++) {
			
			if (_audios[i].isPlaying == false){
				return _audios[i];
			}    
			
		}
		
		return  defaultSource;
	}
	
	public void PlayMusic(AudioClip clip) {
		_audios[0].Stop();
		_audios[0].clip = clip;
		_audios [0].loop = true;
		_audios [0].priority = (int)AudioPriority.Music;
		_audios[0].Play ();
		currentMusic = clip;
	}

	public void PlayMusic () {
		
		if (currentMusic != null)
			PlayMusic (currentMusic);

	}
	
	/// <summary>
	/// Returns -1 for a missing clip, otherwise the instance ID of the source used, which the
	/// Pause, Resume and Stop overloads take.
	/// </summary>
	public int PlaySound(AudioClip clip, bool loop = false, AudioPriority priority = AudioPriority.Effect) {

		if (!clip)
			return -1;

		AudioSource aS = GetAvailableAudio ();

		aS.clip = clip;
		aS.loop = loop;
		aS.priority = (int)priority;

		aS.Play (); //Play the sound

		return aS.GetInstanceID (); //return the unique instance
	}

#region OnlyCalledInOtherscripts

	//Should only be called in other scripts

	public void PlayButtonClickSound () {
		if (buttonClickClip)
			PlaySound (buttonClickClip);
	}

	public void PlayPurchasedSound () {
		if (purchasedClip)
			PlaySound (purchasedClip);
	}

#endregion

	// Pause the Audio Sources except Music Source
	public void PauseAudios (bool includeMusic = false) {

		// Idle sources lose their clip here so that ResumeAudios restarts only sounds that were
		// actually paused.
		for (int i = 1; i < _audios.Length; i++) {
			if (_audios[i].isPlaying) 
				_audios[i].Pause();
			else 
				_audios[i].clip = null;
		}


		// Entries destroyed elsewhere are removed while iterating backwards, so the indices of
		// unvisited entries stay valid.
		if (_additionalAudios != null) { // This is for the Audio Sources referenced manually ignore audio pool system
			for (int i = _additionalAudios.Count - 1; i >= 0 ; i--) {
				AudioSource aS = _additionalAudios[i];

				if (!aS) {
					_additionalAudios.RemoveAt (i);
				} else {
					if (aS.gameObject.activeInHierarchy) {
						if (aS.isPlaying)
							_pausedAdditionalAudios.Add (aS);
						aS.Pause();
					}
				}

			}
		}
		
		if (includeMusic)
			_audios[0].Pause();
	}
	
	//Pause audio by given instanceID
	
	public void PauseAudio (int intanceID) {
		for (int i = 0; i < _audios.Length; i++) {
			if (_audios[i].GetInstanceID () == intanceID) {
				_audios[i].Pause();
			}	    
		}
	}

	// Stop the Audio Source by given instanceID
	public void StopAudio (int instanceID) {

		if (instanceID == -1)
			return;

		for (int i = 0; i < _audios.Length; i++) {
			if (_audios[i].GetInstanceID () == instanceID) {
				_audios[i].Stop();
				_audios[i].loop = false;
				_audios[i].clip = null;
			}	    
		}
	}

	/// <summary>
	/// Stops only when the source still holds the given clip, since the pooled source may have been
	/// reused for another sound. Returns -1 once stopped, otherwise the ID unchanged.
	/// </summary>
	public int StopAudio (int instanceID, AudioClip clip) {

		if (instanceID == -1)
			return -1;

		AudioSource aS = GetAudioSourceByID(instanceID);

		if (aS && aS.clip == clip) {
			aS.Stop ();
			aS.clip = null;
			return -1;
		} else {
			return instanceID;
		}
	}
	
	//Stop the Audio Sources except music, cleraing all
	public void StopAudios (bool includeMusic = false) {
		
		for (int i = 1; i < _audios.Length; i++) {			
			_audios[i].Stop();
			_audios[i].clip = null;
		}

		if (_additionalAudios != null) {
			for (int i = _additionalAudios.Count - 1; i >= 0 ; i--) {
				AudioSource aS = _additionalAudios[i];
				
				if (!aS) {
					_additionalAudios.RemoveAt (i);
				} else {
					if (aS.gameObject.activeInHierarchy) {
						aS.Stop();
						aS.clip = null;
					}
				}
				
			}
		}

		if (includeMusic) {
			_audios[0].Stop();
			_audios[0].clip = null;
		}
	}
	
	//Resume all the audio paused
	
	public void ResumeAudios () {
		
		// Starts from index 0, so paused music also resumes; any source that still holds a clip
		// restarts.
		for (int i = 0; i < _audios.Length; i++) {
			
			AudioSource aS = _audios[i];
			if (!aS.isPlaying && aS.clip != null)
				aS.Play();
		}

		if (_additionalAudios != null) {
			for (int i = _additionalAudios.Count - 1; i >= 0 ; i--) {
				AudioSource aS = _additionalAudios[i];
				
				if (!aS) {
					_additionalAudios.RemoveAt (i);
				} else {
					if (aS.gameObject.activeInHierarchy) {
						if (!aS.isPlaying && _pausedAdditionalAudios.Contains (aS))
						aS.Play ();
					}
				}
				
			}
			_pausedAdditionalAudios.Clear ();
		}
	}

	//Resume a particular audio that was paused

	public void ResumeAudio (int intanceID) {
		
		for (int i = 0; i < _audios.Length; i++) {
			
			AudioSource aS = _audios[i];
			if (aS.clip != null && !aS.isPlaying && aS.GetInstanceID () == intanceID)
				_audios[i].Play();
		}
	}	

	//Apply the volume to all audio except music
	public void SetSoundsVolume (float vol) {
		for (int i = 1; i < _audios.Length; i++) {
			_audios[i].volume = vol;
		}

		if (_additionalAudios != null) {
			for (int i = _additionalAudios.Count - 1; i >= 0 ; i--) {
				AudioSource aS = _additionalAudios[i];
				
				if (!aS) {
					_additionalAudios.RemoveAt (i);
				} else {
					aS.volume = vol;
				}
				
			}
		}
	}
	
	//Apply music
	public void SetMusicVolume (float vol)
	{
		_audios[0].volume = vol;
	}
	
	//Mute all sounds except music
	public void SetMuteAudios (bool val)
	{
		// Music at index 0 is never muted by this call.
		for (int i = 1; i < _audios.Length; i++) {
			_audios[i].mute = val;
		}    
	}

	//Get the audio source by the instance ID.
	public AudioSource GetAudioSourceByID (int instanceID) {
		for (int i = 0; i < _audios.Length; i++) {
			AudioSource aS = _audios[i];
			if (aS.GetInstanceID () == instanceID) 
				return aS;
		}

		return null;
	}
	
	//Register the audio sources that was not included in pool system
	public void RegisterAudioToList (AudioSource audioSource) {
		if (_additionalAudios == null) {
			_additionalAudios = new List<AudioSource>();
		}

		// Null and duplicate sources are ignored, so registering the same source twice is
		// harmless.
		if (audioSource && !_additionalAudios.Contains (audioSource))
			_additionalAudios.Add (audioSource);
	}

	//This is for the audio source that was included in pool system, the Audio Source component gameobject should be deactivate after call this function
	public void RemoveAudioFromList (AudioSource audioSource) {
		if (audioSource && _additionalAudios != null && _additionalAudios.Contains (audioSource))
			_additionalAudios.Remove (audioSource);
	}
	
}
