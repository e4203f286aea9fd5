using UnityEngine;

/// <summary>
/// Plays the interface sounds of a scene; the scripts reach the one of the open scene through Static.
/// </summary>
public class SoundController : MonoBehaviour
{
    public static SoundController Static;
    public AudioSource buttonClickSound;
    public AudioSource backSound;
    public AudioSource levelCompleteSound;

    void Awake()
    {
        Static = this;
    }

    public void PlayButtonClickSound()
    {
        buttonClickSound.Play();
    }

    public void playBackSound()
    {
        backSound.Play();
    }

    public void PlayLevlComptSound()
    {
        levelCompleteSound.Play();
    }
}
