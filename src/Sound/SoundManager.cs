/*
 * Plays named audio clips on numbered channels, each backed by its own AudioSource added to the
 * manager's game object. Clips are loaded from Resources into a name-keyed table; PlayAudio looks
 * a clip up, creates the channel's AudioSource on first use, stops any fade on that source, then
 * plays. Two flags mute or unmute fixed groups of channels and are reapplied whenever a channel is
 * created, so new channels follow the current setting. Fade-outs are hand-written coroutines kept
 * in a list so a later play on the same channel can cancel them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic; 

public class SoundManager : MonoBehaviour
{
	/// <summary>
	/// Unity steps this once per frame, lowering the volume linearly from its starting value to
	/// zero. For example, with volume 0.8 and duration 2, after about one second of frames the
	/// volume is near 0.4. When it finishes or is stopped, it stops the source and restores the
	/// starting volume, so the channel plays at its old loudness next time.
	/// </summary>
	public class FadeOutAudioSourceCoroutine : IEnumerator
	{
		private AudioSource targetAudioSource;
		private float fadeOutDuration;
		private float t;
		private float initialVolume;
		private bool isRunning = true;

		public AudioSource TargetAudioSource
		{ get{ return targetAudioSource; } }

		public FadeOutAudioSourceCoroutine( AudioSource audioSource, float duration )
		{
			targetAudioSource = audioSource;
			fadeOutDuration = duration;
			// Captured once here, so the fade and the restore both use the volume at creation
			// time.
			initialVolume = audioSource.volume;
		}

		#region IEnumerator implementation

		/// <summary>
		/// Lerp runs before t advances, so the first frame still sets the starting volume. A
		/// duration of zero or less ends on the first call.
		/// </summary>
		public bool MoveNext()
		{
			if( isRunning )
			{
				if( t < fadeOutDuration )
				{
					targetAudioSource.volume = Mathf.Lerp( initialVolume, 0f, t / fadeOutDuration );
					t += Time.deltaTime;
					return true;
				}
				else
				{
					Stop();
					return false;
				}
			}
			else
				return false;
		}

		public void Reset()
		{
		}

		public object Current
		{
			get { return null; }
		}

		#endregion

		/// <summary>
		/// isRunning set to false makes the next MoveNext return false, which ends the coroutine.
		/// </summary>
		public void Stop()
		{
			targetAudioSource.Stop();
			targetAudioSource.volume = initialVolume;
			isRunning = false;
		}

	}

	/// <summary>
	/// These numbers are the keys into channelAudioSource, and the two Set methods below use them
	/// to choose which channels form each group.
	/// </summary>
	public int backgroundMusicChannel = 0;
	public int npcSoundChannel = 1;
	public int playerWalkingSoundChannel = 2;
	public int playerHittingSoundChannel = 3;
	public int opponentWalkingSoundChannel = 4;
	public int opponentHittingSoundChannel = 5;
	public int miscSoundChannel = 6;
	public int gameBgSoundChannel = 7;
	private Hashtable audioClip = new Hashtable();
	private Hashtable channelAudioSource = new Hashtable();
	public List<AudioSource> audioSource = new List<AudioSource>();
	/// <summary>
	/// Kept so that PlayAudio can find and stop a fade running on the source it is about to reuse.
	/// </summary>
	private List<FadeOutAudioSourceCoroutine> fadeOutCoroutineList
	= new List<FadeOutAudioSourceCoroutine>();

	private bool isBackgroundMusicOn = true;
	private bool isSoundEffectsOn = true;

	/// <summary>
	/// On first use this creates an object named AudioHolder that survives scene loads. Its Start
	/// then loads every clip under the Sounds resource folder.
	/// </summary>
	public static SoundManager GetInstance()
	{
		if( instance )
			return instance;

		GameObject g = new GameObject();
		g.name = "AudioHolder";
		instance = g.AddComponent<SoundManager>();
		DontDestroyOnLoad( g );

		return instance;
	}

	void Awake()
	{
		audioClip = new Hashtable();
	}

	void Start()
	{
		LoadAudio( "Sounds" );
	}

	public void LoadAudio( string path )
	{
		Object[] a = Resources.LoadAll( path );

		// The foreach casts each loaded asset to AudioClip, so every asset under the path must be
		// a clip.
		foreach( AudioClip c in a )
			LoadAudio( c.name, c );
	}

	public void LoadAudio( string name, AudioClip au )
	{
		// The first clip registered under a name is kept; later duplicates are only logged.
		if( !audioClip.ContainsKey( name ) )
			audioClip.Add( name, au );
		else
			Debug.LogWarning( "The name had been taken by " + name );
	}

	public void LoadAudioByPath( string audioClipPath )
	{
		AudioClip audio_clip = Resources.Load( audioClipPath ) as AudioClip;
		// A path that does not resolve to a clip is ignored without a warning.
		if( audio_clip == null )
		{
			return;
		}
		if( !audioClip.ContainsKey( audio_clip.name ) )
		{
			audioClip.Add( audio_clip.name, audio_clip );
		}
		else
		{
			Debug.LogWarning( "The audio clip [ " + audio_clip.name + " ] has been loaded." );
		}
	}

	public void UnloadAudioByName( string audioClipName )
	{
		if( audioClip.ContainsKey( audioClipName ) )
		{
			audioClip.Remove( audioClipName );

			// Any source on this object or its children still holding the clip has its clip
			// cleared.
			AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();
			foreach( AudioSource audioSource in audioSources )
			{
				if( audioSource.clip != null )
				{
					if( audioSource.clip.name == audioClipName )
					{
						audioSource.clip = null;
					}
				}
			}
		}
	}

	public void PlayAudio( string name, int channel )
	{
		PlayAudio( name, channel, false, 0, Vector3.zero );
	}

	public void PlayAudio( string name, int channel, Vector3 soundPosition )
	{
		PlayAudio( name, channel, false, 0, soundPosition );
	}

	public void PlayAudio( string name, int channel, float volume )
	{
		PlayAudio( name, channel, false, volume, Vector3.zero );
	}

	public void PlayAudio( string name, int channel, bool loop )
	{
		PlayAudio( name, channel, loop, 0, Vector3.zero );
	}

	public void PlayAudio( string name, int channel, bool loop, float volume )
	{
		PlayAudio( name, channel, loop, volume, Vector3.zero );
	}

	// volume <= 0 -> keep the channel's current volume
	public void PlayAudio( string name, int channel, bool loop, float volume, Vector3 soundPosition )
	{
		// With no sources yet, this channel is created even if the clip name turns out to be
		// unknown.
		if( audioSource.Count == 0 )
			AddChannel( channel );

		if( audioClip.ContainsKey( name ) )
		{
			if( !channelAudioSource.Contains( channel ) )
				AddChannel( channel );

			AudioSource a = (AudioSource)channelAudioSource[ channel ];
			// Stopping a fade also restores its starting volume, so the volume check below
			// overrides only when a positive volume is given.
			foreach( FadeOutAudioSourceCoroutine coroutine in fadeOutCoroutineList )
			{
				if( coroutine.TargetAudioSource == a )
					coroutine.Stop();
			}

			a.clip = (AudioClip)audioClip[ name ];
			a.loop = loop;

			if( volume > 0 )
				a.volume = volume;

			// Every channel's source sits on the same game object, so this moves the position of
			// all channels.
			a.transform.position = soundPosition;
			a.Play();
		}
		else
			Debug.Log( "music not found!! " + name );
	}

	// Call this to mute the audio
	public void MuteAudio( string channel )
	{
		// int.Parse throws on text that is not a whole number.
		MuteAudio( int.Parse( channel ) );
	}

	// Call this to mute the audio
	public void MuteAudio( int channel )
	{
		if( channelAudioSource.Contains( channel ) )
		{
			AudioSource a = (AudioSource)channelAudioSource[ channel ];
			a.mute = true;
		}
		else
			Debug.LogWarning( "Channel " + channel + " does not exist!!" );
	}

	// Call this to unmute the audio
	public void UnmuteAudio( string channel )
	{
		UnmuteAudio( int.Parse( channel ) );
	}

	// Call this to unmute the audio
	public void UnmuteAudio( int channel )
	{
		if( channelAudioSource.Contains( channel ) )
		{
			AudioSource a = (AudioSource)channelAudioSource[ channel ];
			a.mute = false;
		}
		else
			Debug.LogWarning( "Channel " + channel + " does not exist!!" );
	}

	// Call this to stop playing audio 
	public void StopAudio( int channel )
	{
		if( channelAudioSource.Contains( channel ) )
		{
			AudioSource a = (AudioSource)channelAudioSource[ channel ];
			a.Stop();
		}
		else
			Debug.LogWarning( "Channel " + channel + " does not exist!!" );
	}

	// Call this to fade out audio source over time
	public void FadeOutAudio( int channel, float duration )
	{
		if( channelAudioSource.Contains( channel ) )
		{
			AudioSource a = (AudioSource)channelAudioSource[ channel ];
			FadeOutAudioSourceCoroutine coroutine = new FadeOutAudioSourceCoroutine( a, duration );
			fadeOutCoroutineList.Add( coroutine );
			// Unity advances the enumerator each frame until MoveNext returns false.
			StartCoroutine( coroutine );
		}
		else
			Debug.LogWarning( "Channel " + channel + " does not exist!!" );
	}

	void AddChannel( int channel )
	{
		if( !channelAudioSource.Contains( channel ) )
		{
			AudioSource a = gameObject.AddComponent<AudioSource>();
			audioSource.Add( a );
			channelAudioSource.Add( channel, audioSource[ audioSource.Count - 1 ] );
			// Reapplying both flags makes a channel created while muted start muted. Group
			// channels that do not exist yet only produce warnings here.
			SetIsBackgroundMusicOn( isBackgroundMusicOn );
			SetIsSoundEffectsOn( isSoundEffectsOn );
		}
		else
			Debug.LogWarning( "Channel " + channel + " already exist!!" );
	}

	/// <summary>
	/// Returns 0 for an unknown channel. Otherwise it returns the volume the source reports after
	/// the assignment.
	/// </summary>
	public float AudioVolume( int channel, float volumeLevel )
	{
		if( channelAudioSource.Contains( channel ) )
		{
			AudioSource a = (AudioSource)channelAudioSource[ channel ];
			a.volume = volumeLevel;
			return a.volume;
		}
		else
			return 0;
	}

	public bool IsAudioPlaying( int channel )
	{
		if( channelAudioSource.Contains( channel ) )
		{
			AudioSource a = (AudioSource)channelAudioSource[ channel ];
			if( a.isPlaying )
				return true;
		}

		return false;
	}

	public void MuteBackgroundMusic()
	{
		MuteAudio( backgroundMusicChannel );
	}

	public void MuteSoundEffects()
	{
		// This mutes only channel 1 and does not change the sound-effects flag.
		MuteAudio( 1 );
	}

	public void ToggleBackgroundMusic()
	{
		SetIsBackgroundMusicOn( !isBackgroundMusicOn );
	}

	public void SetIsBackgroundMusicOn( bool isBackgroundMusicOn )
	{
		// The flag is stored even though only channels that already exist are changed. AddChannel
		// applies it later to new channels.
		this.isBackgroundMusicOn = isBackgroundMusicOn;

		if( isBackgroundMusicOn )
		{
			UnmuteAudio( backgroundMusicChannel );
			UnmuteAudio( gameBgSoundChannel );
		}
		else
		{
			MuteAudio( backgroundMusicChannel );
			MuteAudio( gameBgSoundChannel );
		}
	}

	public void ToggleSoundEffects()
	{
		SetIsSoundEffectsOn( !isSoundEffectsOn );
	}

	public void SetIsSoundEffectsOn( bool isSoundEffectsOn )
	{
		this.isSoundEffectsOn = isSoundEffectsOn;

		if( isSoundEffectsOn )
		{
			UnmuteAudio( npcSoundChannel );
			UnmuteAudio( playerWalkingSoundChannel );
			UnmuteAudio( playerHittingSoundChannel );
			UnmuteAudio( opponentWalkingSoundChannel );
			UnmuteAudio( opponentHittingSoundChannel );
			UnmuteAudio( miscSoundChannel );
		}
		else
		{
			MuteAudio( npcSoundChannel );
			MuteAudio( playerWalkingSoundChannel );
			MuteAudio( playerHittingSoundChannel );
			MuteAudio( opponentWalkingSoundChannel );
			MuteAudio( opponentHittingSoundChannel );
			MuteAudio( miscSoundChannel );
		}
	}

	public bool GetIsBackgroundMusicOn()
	{
		return isBackgroundMusicOn;
	}

	public bool GetIsSoundEffectsOn()
	{
		return isSoundEffectsOn;
	}

	static public bool HasInstance()
	{
		// Lets callers check for the manager without GetInstance creating one.
		return instance != null;
	}

	private static SoundManager instance;
}
