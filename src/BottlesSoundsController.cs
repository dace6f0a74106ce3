/*
 * Plays a bottle clip through a pool of AudioSources that Start adds, taking them in turn and
 * raising the pitch by deltaPitch for each bottle in a run. PlayNew starts a run again at pitch 1,
 * and PlayNext continues it.
 */
using UnityEngine;

public class BottlesSoundsController : MonoBehaviour {

	public AudioClip bottlesSound;
	public int sourcesCount;
	public float deltaPitch;

	private AudioSource[] audioSource;
	private int nextSourceToPlay;
	private float pitch;
	private int bottlesPlayed;

	public static BottlesSoundsController Instance;

	// Use this for initialization
	void Awake () {
		Instance = this;
	}
	
	void Start () {

		bottlesSound = SoundsProperties.Instance.bottlesSound;

		audioSource = new AudioSource[sourcesCount];

		for (int i = 0; i != sourcesCount; i++) {
			audioSource[i] = gameObject.AddComponent<AudioSource>();
			audioSource[i].clip = bottlesSound;
			audioSource[i].volume = AudioController.SoundVolume;
			audioSource[i].playOnAwake = false;
			audioSource[i].minDistance = audioSource[i].maxDistance;
		}

		nextSourceToPlay = 0;
		bottlesPlayed = 0;
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void Play() {
		// Pitch rises in a straight line over the run: with deltaPitch 0.1, the third bottle
		// (bottlesPlayed 2) plays at 1.2.
		audioSource[nextSourceToPlay].pitch = 1.0f + bottlesPlayed * deltaPitch;
		audioSource[nextSourceToPlay].Play();

		nextSourceToPlay++;
		// Wraps the index so that back-to-back sounds go to separate sources and can overlap.
		nextSourceToPlay = nextSourceToPlay % sourcesCount;

		bottlesPlayed++;
	}

	public static void PlayNew() {
		Instance.bottlesPlayed = 0;
		Instance.Play();
	}

	public static void PlayNext() {
		Instance.Play();
	}
}
