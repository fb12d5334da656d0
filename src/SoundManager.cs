/*
 * Plays named sound effects and background music through two audio sources and persists their
 * on/off switches. Awake sets the static share that the button helpers use, and Start applies the
 * saved mute states.
 */
using Sirenix.OdinInspector;
                     using System.Collections.Generic;
using UnityEngine;

public class SoundManager : SerializedMonoBehaviour
{
    public static SoundManager share;
    public Dictionary<string, AudioClip> sounds = new Dictionary<string, AudioClip>();
    public AudioSource musicSource;
    public AudioSource soundSource;

    public bool IsTurnOnMusic
    {
        get
        {
            return SaveData.Load("IsTurnOnMusic", true);
        }
        set
        {
            // Mutes at once and saves, so the choice survives restarts; the getter passes true as
            // the default, so sound starts on.
            musicSource.mute = !value;
            SaveData.Save("IsTurnOnMusic", value);
        }
    }

    public bool IsTurnOnSound
    {
        get
        {
            return SaveData.Load("IsTurnOnSound", true);
        }
        set
        {
            soundSource.mute = !value;
            SaveData.Save("IsTurnOnSound", value);
        }
    }
    private void Awake()
    {
        share = this;
    }

    void Start()
    {
        musicSource.mute = !IsTurnOnMusic;
        soundSource.mute = !IsTurnOnSound;
    }

    public void PlaySound(string key)
    {
        // Unknown keys play nothing.
        if(sounds.ContainsKey(key))
        {
            soundSource.PlayOneShot(sounds[key]);
        }
    }

    public void PlayMusic()
    {
        // Calling again while music plays does not restart it.
        if(!musicSource.isPlaying)
        {
            musicSource.Play();
        }
    }

    public static void PlayButton()
    {
        share.PlaySound("ButtonClick");
    }

    public static void PlayButtonClose()
    {
        share.PlaySound("ButtonClose");
    }
}
