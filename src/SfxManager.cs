using UnityEngine;

/// <summary>
/// Persistent player of sound effects and music. Clips load from Resources "sounds/&lt;eSound name&gt;"
/// and "sounds/music/&lt;n&gt;".
/// </summary>
public class SfxManager : MonoBehaviour
{
	private const int MUSIC_TRACKS = 3;

	public static SfxManager instance;

	public enum eSound
	{
		AIR_HORN,
		BUTTON_NEGATIVE,
		BUTTON_POSITIVE,
		BUTTON_SELECT,
		GET_PUCK,
		GOAL,
		HIT_METAL,
		INTRO,
		KNOCK_DOWN,
		PUCK_SLAP,
		PUCK_SLAP2,
		PUNCH,
		PUNCH_WOOSH,
		STICK_WOOSH,
		TIMER,
		WHISTLE
	}

	/// <summary>
	/// Sound effect volume, 0 to 1.
	/// </summary>
	public float sfxVolume;

	private float _musicVolume;
	private AudioSource sfxSource;
	private AudioSource musicSource;

	/// <summary>
	/// Music volume, 0 to 1; a change also reaches the track that is playing.
	/// </summary>
	public float musicVolume
	{
		get { return _musicVolume; }
		set
		{
			_musicVolume = value;
			musicSource.volume = value;
		}
	}

	void Awake()
	{
		if(instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);

		sfxSource = gameObject.AddComponent<AudioSource>();
		musicSource = gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;

		// The saved levels run 0 to 9.
		musicVolume = PlayerPrefs.GetMusic() / 9f;
		sfxVolume = PlayerPrefs.GetSFX() / 9f;
	}

	/// <summary>
	/// A sound without a place, for the UI.
	/// </summary>
	public void PlaySound(eSound p_sound)
	{
		sfxSource.PlayOneShot(LoadClip(p_sound), sfxVolume);
	}

	/// <summary>
	/// A sound played at a place in the world.
	/// </summary>
	public void PlaySound(eSound p_sound, Vector3 p_position)
	{
		AudioSource.PlayClipAtPoint(LoadClip(p_sound), p_position, sfxVolume);
	}

	/// <summary>
	/// Starts one of the music tracks, picked at random, looping.
	/// </summary>
	public void PlayRandomMusic()
	{
		musicSource.clip = Resources.Load<AudioClip>("sounds/music/" + Random.Range(0, MUSIC_TRACKS));
		musicSource.volume = musicVolume;
		musicSource.Play();
	}

	private AudioClip LoadClip(eSound p_sound)
	{
		return Resources.Load<AudioClip>("sounds/" + p_sound);
	}
}
