using UnityEngine;

/// <summary>
/// Persistent singleton playing the menu music, the click and the cash sounds. Music plays only
/// while music is on and sounds only while sound is on, as saved in PlayerPrefsManager.
/// </summary>
public class SoundMenuManager : MonoBehaviour {

	public static SoundMenuManager instance = null;

	public AudioSource menuMusic;
	public AudioSource clickSound;
	public AudioSource cashSound;

	void Awake () {
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);
	}

	public void PlayMenuMusic () {
		if (PlayerPrefsManager.instance.music == 1 && !menuMusic.isPlaying) {
			menuMusic.Play ();
		}
	}

	public void StopMenuMusic () {
		menuMusic.Stop ();
	}

	public void PlayClick () {
		if (PlayerPrefsManager.instance.sound == 1) {
			clickSound.Play ();
		}
	}

	public void PlayCash () {
		if (PlayerPrefsManager.instance.sound == 1) {
			cashSound.Play ();
		}
	}
}
