/*
 * Plays looping background music and single sound effects through two AudioSources created in
 * Start, with volumes kept in static properties and saved to PlayerPrefs. Music uses a source
 * added to the listener's GameObject, and effects use one on this object. The static methods reach
 * both through Instance. That means Awake must have run, and Start must have run before any sound
 * plays.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

	public static AudioController Instance;
	public AudioListener listener;
	
	public static bool IsMusicEnabled {	get; set; }

	public static float MusicVolume { get; set; }
	public static float SoundVolume { get; set; }

	public AudioClip ButtonsSound {
		get ;
		set;
	}

	AudioSource musicSource;
	AudioSource source;

	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start () {
		IsMusicEnabled = true;
		// listener has to be assigned before Start.
		musicSource = listener.gameObject.AddComponent<AudioSource>();
		musicSource.loop = true;
		source = Instance.gameObject.AddComponent<AudioSource>();

		// With no saved values, music starts at 0.7 and effects at 1.0.
		LoadVolumes();
	}

	public static void SaveVolumes() {
		PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
		PlayerPrefs.SetFloat("AudioVolume", SoundVolume);
	}

	public static void LoadVolumes() {
		MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 0.7f);
		SoundVolume = PlayerPrefs.GetFloat("AudioVolume", 1.0f);
	}
	
	// Update is called once per frame
	void Update () {
		// Reapplied every frame, so volume changes take effect without further calls. Disabling
		// music leaves it playing at volume zero.
		musicSource.volume = IsMusicEnabled ? MusicVolume : 0;
	}
		
	public static void PlaySound(AudioClip clip) {
		// Stopping first means a new effect cuts off the one before it.
		Instance.source.Stop();
		Instance.source.clip = clip;
		Instance.source.volume = SoundVolume;
		Instance.source.minDistance = Instance.source.maxDistance;
		Instance.source.Play();
	}

	public static void PlayMusic(AudioClip clip) {
		Instance.musicSource.clip = clip;
		Instance.musicSource.Play();
	}

	public static void StopMusic() {
		Instance.musicSource.Stop();
	}

	public static void PlayButtonSound() {
		PlaySound(Instance.ButtonsSound);
	}
	
	/// <summary>
	/// Returns true only on the GUI pass that registers the click, and plays the button clip on
	/// that pass.
	/// </summary>
	public static bool ButtonSound(Rect rect, Texture2D texture) {
		bool res = GUI.Button(rect, texture);
		if (res) {
			PlayButtonSound();
		}
		return res;
	}
	
	public static bool ButtonSound(Rect rect, string caption) {
		bool res = GUI.Button(rect, caption);
		if (res) {
			PlaySound(Instance.ButtonsSound);
		}
		return res;
	}
	
	public static bool ButtonSound(Rect rect, string caption, GUIStyle style) {
		bool res = GUI.Button(rect, caption, style);
		if (res) {
			PlaySound(Instance.ButtonsSound);
		}
		return res;
	}

}
