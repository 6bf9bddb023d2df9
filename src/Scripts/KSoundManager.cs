using UnityEngine;

/// <summary>
/// Plays the music and the sounds on AudioSources of its own GameObject.
/// </summary>
public class KSoundManager : MonoBehaviour {
	public static KSoundManager Instance;
	public bool _musicEnable = true;

	AudioSource _music;

	/// <summary>The name of the music playing, "" when none.</summary>
	public string musicName {
		get { return _music.isPlaying ? _music.clip.name : string.Empty; }
	}

	void Awake()
	{
		Instance = this;
		_music = gameObject.AddComponent<AudioSource>();
	}

	#region Music

	public static void PlayMusic(AudioClip clip, bool loop)
	{
		AudioSource music = Instance._music;
		music.clip = clip;
		music.loop = loop;
		if (Instance._musicEnable) {
			music.Play();
		}
	}

	public static void PlayMusic(string path, bool loop)
	{
		PlayMusic(Resources.Load<AudioClip>(path), loop);
	}

	public static void StopMusic()
	{
		Instance._music.Stop();
	}

	#endregion

	#region Sounds

	/// <summary>Plays a sound on a source of its own, beside the music.</summary>
	public static void PlayAudio(AudioClip clip)
	{
		AudioSource source = null;
		foreach (AudioSource s in Instance.GetComponents<AudioSource>()) {
			if (s != Instance._music && (s.clip == clip || !s.isPlaying)) {
				source = s;
				break;
			}
		}
		if (source == null) {
			source = Instance.gameObject.AddComponent<AudioSource>();
		}
		source.clip = clip;
		source.Play();
	}

	public static void PlayAudio(string path)
	{
		PlayAudio(Resources.Load<AudioClip>(path));
	}

	public static void StopAudio(AudioClip clip)
	{
		foreach (AudioSource s in Instance.GetComponents<AudioSource>()) {
			if (s != Instance._music && s.clip == clip) {
				s.Stop();
			}
		}
	}

	/// <summary>Stops every sound playing beside the music.</summary>
	public static void StopInterlude()
	{
		foreach (AudioSource s in Instance.GetComponents<AudioSource>()) {
			if (s != Instance._music) {
				s.Stop();
			}
		}
	}

	#endregion
}
