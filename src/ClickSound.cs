/*
 * Gives a UI button a click sound: Start loads the buttonclick clip, adds an AudioSource for it
 * and plays that clip on each onClick.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UnityEngine.UI.Button))]
public class ClickSound : MonoBehaviour
{

    UnityEngine.UI.Button button
    {
        get { return GetComponent<UnityEngine.UI.Button>(); }
    }

    AudioSource source
    {
        get { return GetComponent<AudioSource>(); }
    }

    static AudioClip sound;

    void Start()
    {
        sound = Resources.Load("buttonclick", typeof(AudioClip)) as AudioClip;

        gameObject.AddComponent<AudioSource>();

        source.clip = sound;
        source.playOnAwake = false;
        source.maxDistance = 1;
              
        button.onClick.AddListener(() => { PlaySound(); });
    }

    void PlaySound()
    {
        // Volume is read from the slider under SoundBt on every click, so slider changes apply at
        // once; nothing plays while Music.s.soundVolume is 0.
        source.volume = GameObject.Find("SoundBt").GetComponentInChildren<Slider>().value;
        if (Music.s.soundVolume > 0)
        {
            source.PlayOneShot(sound);
        }
    }
}
