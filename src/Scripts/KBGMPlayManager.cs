/*
 * Plays background music and per-character voice clips through KSoundManager, publishing the last
 * awakened instance as a static singleton. Music is loaded by name from Resources under
 * Sounds/BGM. A voice is picked from the inspector's voiceArray by ID, and then one clip is picked
 * by a slot derived from the current KPlayer name.
 */
using System;
using UnityEngine;

/// <summary>
/// Sound manager.
/// </summary>
public class KBGMPlayManager : MonoBehaviour {
    public static KBGMPlayManager Instance;
    public Voice[] voiceArray;

    /// <summary>
    /// Stays null until the first successful PlayBGMusic call; a failed load keeps the previous
    /// name.
    /// </summary>
    string _currentMusicName = null;
    public string currentMusicName {
        get { return _currentMusicName; }
    }

	void Awake () {
        Instance = this;
    }
	
	void Start () {
	
	}

    void Update () {
	
	}

    /// <summary>
    /// Plays the BG music.
    /// </summary>
    /// <param name="bGMName">B GM name.</param>
    public void PlayBGMusic(string bGMName)
    {
       // For example, "Title" loads Sounds/BGM/Title; the as-cast yields null when the asset is
       // missing or is not an AudioClip, and then nothing is played or recorded.
       AudioClip music = Resources.Load("Sounds/BGM/" + bGMName) as AudioClip;
                    if(music != null)
                    {
						_currentMusicName = bGMName;
                        KSoundManager.PlayMusic(music, true);
                    }
    }

    /// <summary>
    /// Stops the BG music.
    /// </summary>
    public void StopBGMusic()
    {
        KSoundManager.StopMusic();
    }

    public void PlayVoiceByString(string voiceName)
    {
        for(int i = 0;i < voiceArray.Length;i++)
        {
            Voice voice = voiceArray[i];
            // Every matching entry is played, not just the first, so duplicate IDs each trigger a
            // clip.
            if(voice.voiceID.Equals(voiceName))
            {

                int indexOfVocie = getIndexByPlayer();
                // Guards both the -1 slot for unlisted player names and entries holding fewer
                // clips than the slot.
                if(indexOfVocie >= 0 && indexOfVocie < voice.voiceClips.Length && voice.voiceClips[indexOfVocie] != null)
                {
                    KSoundManager.PlayAudio(voice.voiceClips[indexOfVocie]);
                }

            }
        }
    }

    /// <summary>
    /// Maps the player name to slot 0, 1 or 2, e.g. Player_12 gives 1 and Player_08 gives 2; any
    /// unlisted name gives -1.
    /// </summary>
    private int getIndexByPlayer()
    {
        int playerIndex = -1;

        if(KPlayer.Instance.playerName == "Player_01" || 
            KPlayer.Instance.playerName == "Player_09" || 
            KPlayer.Instance.playerName == "Player_10" || 
            KPlayer.Instance.playerName == "Player_11")
        {
            playerIndex = 0;
        }
        else if(KPlayer.Instance.playerName == "Player_02" || KPlayer.Instance.playerName == "Player_12")
        {
            playerIndex = 1;
        }
        else if(KPlayer.Instance.playerName == "Player_03")
        {
            playerIndex = 0;
        }
        else if(KPlayer.Instance.playerName == "Player_04")
        {
            playerIndex = 1;
        }
        else if(KPlayer.Instance.playerName == "Player_05")
        {
            playerIndex = 0;
        }
        else if(KPlayer.Instance.playerName == "Player_06" || KPlayer.Instance.playerName == "Player_13")
        {
            playerIndex = 2;
        }
        else if(KPlayer.Instance.playerName == "Player_07")
        {
            playerIndex = 0;
        }
        else if(KPlayer.Instance.playerName == "Player_08")
        {
            playerIndex = 2;
        }

        return playerIndex;
    }


    [System.Serializable]
    public class Voice
    {
        public string voiceID;
        public AudioClip[] voiceClips;
    }
}
