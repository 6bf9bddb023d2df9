/*
 * Loads the run's assets by name from fixed Resources folders, and plays game sounds and player
 * voices. The constructor publishes the instance, so the last one built is the one used. One
 * looping AudioSource is shared by all looping sounds, and a timer keeps voices from overlapping.
 */
using UnityEngine;
using Holoville.HOTween.Path;

/// <summary>
/// The run's assets by name from Resources: system modules, player modules, path cameras, materials, sounds and voices.
/// </summary>
public class KGameSource
{
	#region Fields
	public static KGameSource Instance;

	AudioSource _loopSource;
	float _voiceEndTime;
	#endregion

	public KGameSource()
	{
		// Each new instance replaces the previous one as Instance.
		Instance = this;
	}

	#region Assets
	public Object GetSystemModuleByName(string name)
	{
		return Resources.Load("Prefabs/System/" + name);
	}

	public GameObject GetPlayerModuleByName(string name)
	{
		return Resources.Load("Prefabs/Modules/" + name) as GameObject;
	}

	public PathCamera GetPathCameraByName(string name)
	{
		return Resources.Load("Prefabs/PathCameras/" + name, typeof(PathCamera)) as PathCamera;
	}

	public Material GetMaterialByName(string name)
	{
		return Resources.Load("Materials/" + name, typeof(Material)) as Material;
	}

	/// <summary>
	/// Gives the prefix for a character name: Boy_ or Girl_ for the listed names, and Man_ for any
	/// other.
	/// </summary>
	public string getGenderByName(string playerName)
	{
		switch (playerName)
		{
			case "Player_02":
			case "Player_04":
			case "Player_12":
				return "Boy_";
			case "Player_06":
			case "Player_08":
			case "Player_13":
				return "Girl_";
			default:
				return "Man_";
		}
	}
	#endregion

	#region Sounds
	public void PlaySound(string name, bool loop = false)
	{
		AudioClip clip = Resources.Load("Sounds/Game/" + name, typeof(AudioClip)) as AudioClip;
		if (!loop)
		{
			KSoundManager.PlayAudio(clip);
			return;
		}
		// The looping source is created on first use and then reused, so a new looping sound
		// replaces the one playing.
		if (_loopSource == null)
		{
			_loopSource = new GameObject("loopSound").AddComponent<AudioSource>();
			_loopSource.loop = true;
		}
		_loopSource.clip = clip;
		_loopSource.Play();
	}

	public void StopLoopSound()
	{
		if (_loopSource != null)
		{
			_loopSource.Stop();
		}
	}

	public void PlayVoice(string playerName, string key, bool force = false)
	{
		// Unless forced, a voice is skipped while the previous voice's clip is still within its
		// length.
		if (!force && Time.realtimeSinceStartup < _voiceEndTime)
		{
			return;
		}
		AudioClip clip = Resources.Load("Sounds/Voice/" + playerName + "_" + key, typeof(AudioClip)) as AudioClip;
		// A missing clip plays nothing and leaves the timer as it was, so it blocks no later
		// voice.
		if (clip != null)
		{
			_voiceEndTime = Time.realtimeSinceStartup + clip.length;
			KSoundManager.PlayAudio(clip);
		}
	}
	#endregion
}
