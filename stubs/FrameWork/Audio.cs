// Stand-in for the framework's audio: keeps the music and sound volumes (in PlayerPrefs, by
// SaveVolume) and what is playing; the device plays nothing.
using UnityEngine;

public class Audio2DPlayer
{
    public string m_music;
}

public static class AudioPlayManager
{
    public static Audio2DPlayer a2DPlayer;
    public static float MusicVolume = 1;
    public static float SFXVolume = 1;

    public static void Init()
    {
        a2DPlayer = new Audio2DPlayer();
        MusicVolume = PlayerPrefs.GetFloat("MusicVolume", 1);
        SFXVolume = PlayerPrefs.GetFloat("SFXVolume", 1);
    }

    public static void SaveVolume()
    {
        PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
        PlayerPrefs.SetFloat("SFXVolume", SFXVolume);
        PlayerPrefs.Save();
    }

    public static void PlaySFX2D(string name, float volumeScale = 1) { }

    public static void PlayMusic2D(string name, int channel, float volumeScale = 1, bool isLoop = true, float fadeTime = 0.5f, float delay = 0)
    {
        if (a2DPlayer != null) a2DPlayer.m_music = name;
    }

    public static void StopMusic2D(int channel, float fadeTime = 0.5f)
    {
        if (a2DPlayer != null) a2DPlayer.m_music = null;
    }
}
