/*
 * Plays the menu music track when the MusicEnabled preference is positive (an unset preference
 * counts as 1). It skips the call if that track is already playing, so repeated calls don't
 * restart it.
 */
using UnityEngine;
using TordeRel;

public static class Music
{
    public static void PlayMusicIfEnabled()
    {
        string musicAudioId = GetMusicAudioId();

        if (IsMusicEnabled() && !AudioController.IsPlaying(musicAudioId) )
        {
            AudioController.PlayMusic (musicAudioId, 1f, 0f, 0f);
        }
    }

    public static bool IsMusicEnabled()
    {
        return PlayerPrefs.GetInt("MusicEnabled", 1) > 0;
    }
    
    public static string GetMusicAudioId()
    {
        return "Menu_Music";
    }
}
