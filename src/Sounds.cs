/*
 * Each frame, picks and plays the steam loop from engine speed and temperature, and provides
 * whistle and brake methods that never restart a clip already playing. A moving engine uses the
 * rest mixer group, a standing hot engine uses idle, and a cold standing engine is silent; on game
 * over, all three sources are stopped every frame.
 */
using UnityEngine;
using UnityEngine.Audio;

public class Sounds : MonoBehaviour
{
    public AudioSource whistlesrc, breakingsrc, steamingsrc;
    public AudioClip slow, mid, fast, idle;
    public SteamEngine Engine;

    public AudioMixerGroup idleGroup, restGroup;

    public void Update()
    {
        if (Engine.speed > 0)
        {
            steamingsrc.outputAudioMixerGroup = restGroup;
            // Bands: below 10 is slow, below 25 mid, below 35 fast; at 35 or more the current clip
            // is kept.
            if (Engine.speed<10)
            {
                steamingsrc.clip = slow;
                Steaming();
            }
            else if (Engine.speed < 25)
            {
                steamingsrc.clip = mid;
                Steaming();
            }
            else if (Engine.speed < 35)
            {
                steamingsrc.clip = fast;
                Steaming();
            }
        }
        else
        {
            if (Engine.curTemp > 0)
            {
                steamingsrc.outputAudioMixerGroup = idleGroup;
                steamingsrc.clip = idle;
                Steaming();
            }
            else
            {
                steamingsrc.clip = null;
                steamingsrc.Stop();
            }
        }

        if (GameOver.Instance.gameOver)
        {
            whistlesrc.Stop();
            breakingsrc.Stop();
            steamingsrc.Stop();
        }

    }

    public void Whistle()
    {
        if (!whistlesrc.isPlaying)
        {
            whistlesrc.Play();
        }
    }

    public void Breaking()
    {
        if (!breakingsrc.isPlaying)
        {
            breakingsrc.Play();
        }
    }

    public void Steaming()
    {
        if (!steamingsrc.isPlaying)
        {
            steamingsrc.Play();
        }
    }
}
