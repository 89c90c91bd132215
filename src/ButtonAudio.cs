/*
 * Plays the shared button tap sound and does nothing if no audio manager exists.
 */
using UnityEngine;

public class ButtonAudio : MonoBehaviour
{
    public void Play()
    {
        if (AudioManager.instance != null)
        {
            AudioManager.instance.PlayButtonTapSfx();
        }
    }
}
