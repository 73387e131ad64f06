using UnityEngine;

/// <summary>
/// The music player: records what plays; nothing is heard. With the music option off, nothing plays.
/// </summary>
public class Audio : MonoBehaviour
{
    public static Audio Instance;

    public AudioClip CurrentMusic { get; private set; }

    public void OnEnable()
    {
        Instance = this;
    }

    public void PlayMusic(AudioClip clip, float fadeTime, bool loop)
    {
        if (GameplayManager.Instance != null && !GameplayManager.Instance.Parameters.MusicState)
        {
            return;
        }
        CurrentMusic = clip;
    }

    public void StopMusic(float fadeTime)
    {
        CurrentMusic = null;
    }
}
