/*
 * Holds the music, sound and vibration settings behind the static instance s and keeps them in
 * PlayerPrefs under music, sound and vibration. Awake writes missing defaults, then pushes the
 * saved values into the fields, the first AudioSource, the sliders under MusicBt and SoundBt, and
 * the button tints. The toggle methods switch between 0 and 0.5, and the slider callbacks copy the
 * slider value; both save at once. The second AudioSource plays the dark matter sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Music : MonoBehaviour
{

    /// <summary>
    /// Set in Awake; ClickSound and TapTargetSound read soundVolume through it, so it must be
    /// assigned before they play.
    /// </summary>
    public static Music s;

    public Button musicBt;
    public Button soundBt;
    public Button vibrationBt;

    public float musicVolume = 0.5f;
    public float soundVolume = 0.5f;
    public bool vibrationOn = true;

    void Awake()
    {
        s = this;

        // A missing key is written as 0.5, so a first launch starts at half volume rather than at
        // GetFloat's default of 0.
        if (!PlayerPrefs.HasKey("music"))
        {
            PlayerPrefs.SetFloat("music", 0.5f);
            PlayerPrefs.Save();
        }
        if (!PlayerPrefs.HasKey("sound"))
        {
            PlayerPrefs.SetFloat("sound", 0.5f);
            PlayerPrefs.Save();
        }

        if (PlayerPrefs.GetFloat("music") > 0)
        {
            musicVolume = PlayerPrefs.GetFloat("music");
            toggleBt(musicBt, true);
        }
        else
        {
            musicVolume = 0;
            toggleBt(musicBt, false);
        }
        // Index 0 is the music source; PlayDarkMatter uses index 1.
        GetComponents<AudioSource>()[0].volume = musicVolume;
        GetComponents<AudioSource>()[0].Play();
        GameObject.Find("MusicBt").GetComponentInChildren<Slider>().value = musicVolume;

        if (PlayerPrefs.GetFloat("sound") > 0)
        {
            soundVolume = PlayerPrefs.GetFloat("sound");
            toggleBt(soundBt, true);
        }
        else
        {
            soundVolume = 0;
            toggleBt(soundBt, false);
            soundBt.image.color = Constants.C.myDisabledButton;
        }
        GameObject.Find("SoundBt").GetComponentInChildren<Slider>().value = soundVolume;

        // No default is written for vibration, so a missing key reads as 0 and vibration starts
        // off, overriding the field's initial true.
        if (PlayerPrefs.GetInt("vibration") == 1)
        {
            vibrationOn = true;
        }
        else
        {
            vibrationOn = false;
        }
        toggleBt(vibrationBt, vibrationOn);
    }

    public void PlayDarkMatter()
    {
        // The dark matter clip is treated as a sound effect, so it uses soundVolume and stays
        // silent while sound is off.
        if (soundVolume > 0)
        {
            GameObject.Find("Music").GetComponents<AudioSource>()[1].volume = soundVolume;
            GameObject.Find("Music").GetComponents<AudioSource>()[1].Play();
        }
    }

    public void toggleBt(Button b, bool on)
    {
        if (on)
        {
            b.image.color = Color.white;

        }
        else
        {
            b.image.color = Constants.C.myDisabledButton;
        }
    }

    public void toggleVibration()
    {
        vibrationOn = !vibrationOn;
        toggleBt(vibrationBt, vibrationOn);
        if (vibrationOn)
        {
            PlayerPrefs.SetInt("vibration", 1);
        }
        else
        {
            PlayerPrefs.SetInt("vibration", 0);
        }
        PlayerPrefs.Save();
    }

    public void toggleMusic()
    {
        // Toggling off works from any nonzero level, but toggling back on always restores 0.5
        // rather than the earlier level; for example 0.8 goes to 0, then to 0.5.
        if (musicVolume == 0f)
        {
            toggleBt(musicBt, true);
            musicVolume = .5f;
        }
        else
        {
            toggleBt(musicBt, false);
            musicVolume = 0f;
        }
        GameObject.Find("Music").GetComponents<AudioSource>()[0].volume = musicVolume;
        GameObject.Find("MusicBt").GetComponentInChildren<Slider>().value = musicVolume;
        PlayerPrefs.SetFloat("music", musicVolume);
        PlayerPrefs.Save();
    }

    public void toggleSound()
    {
        if (soundVolume == 0f)
        {
            soundVolume = .5f;
            toggleBt(soundBt, true);
        }
        else
        {
            soundVolume = 0f;
            toggleBt(soundBt, false);
        }
        // No AudioSource volume is set here because the sound players read soundVolume or this
        // slider when they play.
        GameObject.Find("SoundBt").GetComponentInChildren<Slider>().value = soundVolume;
        PlayerPrefs.SetFloat("sound", soundVolume);
        PlayerPrefs.Save();
    }

    public void changeMusicVolume()
    {
        // Runs when the slider changes; a value of exactly 0 counts as off and greys the button,
        // and any other value counts as on.
        float slider = GameObject.Find("MusicBt").GetComponentInChildren<Slider>().value;
        musicVolume = slider;
        GameObject.Find("Music").GetComponents<AudioSource>()[0].volume = slider;
        if (slider == 0)
        {
            toggleBt(musicBt, false);
        }
        else
        {
            toggleBt(musicBt, true);
        }
        PlayerPrefs.SetFloat("music", slider);
        PlayerPrefs.Save();
    }

    public void changeSoundVolume()
    {
        float slider = GameObject.Find("SoundBt").GetComponentInChildren<Slider>().value;
        soundVolume = slider;
        if (slider == 0)
        {
            toggleBt(soundBt, false);
        }
        else
        {
            toggleBt(soundBt, true);
        }
        PlayerPrefs.SetFloat("sound", slider);
        PlayerPrefs.Save();
    }
}
