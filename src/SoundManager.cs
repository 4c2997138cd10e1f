/*
 * Restores the sound and music flags from PlayerPrefs in OnStart, and changeSound and changeMusic
 * flip them. OnStart must run first, because it finds bgAudioSource under the camera's bgmusic
 * child.
 */
using UnityEngine;

public class SoundManager : Singleton<SoundManager>
{
    public AudioSource bgAudioSource;
    public bool music = true;

    public bool sound = true;
    public void OnStart()
    {
        sound = getSound();
        setSound(sound);
        bgAudioSource = Singleton<GameValues>.Instance.camera.transform.Find("bgmusic").GetComponent<AudioSource>();
        music = getMusic();
        setMusic(music);
    }


    private void setSound(bool isOpen)
    {
        sound = isOpen;
        PlayerPrefs.SetInt("sound", (isOpen ? 1 : 0));
    }

    public bool getSound()
    {
        return PlayerPrefs.GetInt("sound", 1) == 1;

    }

    public void changeSound()
    {
        sound = !sound;
        setSound(sound);
    }

    private void setMusic(bool isOpen)
    {
        bgAudioSource.mute = !music;
        // Music is stored as 0 for on and 1 for off, the reverse of sound, and getMusic reads it
        // the same way.
        PlayerPrefs.SetInt("music", (isOpen ? 0 : 1));
    }

    public bool getMusic()
    {
        return PlayerPrefs.GetInt("music", 0) == 0;

    }

    public void changeMusic()
    {
        music = !music;
        setMusic(music);
    }
}
