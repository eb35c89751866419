/*
 * Plays the attached AudioSource at a random pitch from 0.6 to 0.9 and at 40% of the sound volume;
 * it is silent while sound is off.
 */
using UnityEngine;

public class TapTargetSound : MonoBehaviour
{

    AudioSource source
    {
        get { return GetComponent<AudioSource>(); }
    }

    public void PlaySound()
    {
        if (Music.s.soundVolume > 0)
        {
            source.pitch = Random.Range(0.6f, 0.9f);
            source.volume = Music.s.soundVolume / 2.5f;
            source.Play();
        }
    }
}
