/*
 * Records sound effects instead of playing them: each Play method names one clip of
 * SoundReferenceData and, when sound is on in the parameters, stores it as LastSound. Music is
 * handed to Audio.Instance whenever NextMusicType is set.
 */
using UnityEngine;

/// <summary>
/// Plays the sound effects and chooses the music of SoundReferenceData; nothing is heard, the
/// last sound and the music are recorded.
/// </summary>
public class SoundReference : MonoBehaviour
{
    public enum MusicType
    {
        Star,
        GameOver
    }

    public static SoundReference Instance;

    public SoundReferenceData Data;

    public AudioClip LastSound { get; private set; }

    private MusicType _nextMusicType;

    public void OnEnable()
    {
        Instance = this;
    }

    /// <summary>
    /// Setting it starts that music.
    /// </summary>
    public MusicType NextMusicType
    {
        get { return _nextMusicType; }
        set
        {
            _nextMusicType = value;
            // Every assignment restarts the music, even when the type is the same. GameOver picks
            // GameOverMusic, and every other value picks GameplayMusic.
            Audio.Instance.PlayMusic(value == MusicType.GameOver ? Data.GameOverMusic : Data.GameplayMusic, 1f, true);
        }
    }

    private void Play(ResourceReferenceAudioClip clip)
    {
        // With sound off nothing is recorded, so LastSound keeps the previous clip.
        if (GameplayManager.Instance.Parameters.SoundState)
        {
            LastSound = clip.Reference;
        }
    }

    public void PlayCraft() { Play(Data.Craft); }
    public void PlayDismontle() { Play(Data.Dismantle); }
    public void PlayDrill() { Play(Data.Drill); }
    public void PlayEquipment() { Play(Data.Equipment); }
    public void PlayLifeSeed() { Play(Data.Terraform); }
    public void PlayOmega() { Play(Data.Omega); }
    public void PlayOrbit() { Play(Data.Orbit); }
    public void PlayProbe() { Play(Data.Probe); }
    public void PlayRepair() { Play(Data.Repair); }
    public void PlayReward() { Play(Data.Reward); }
    public void PlayTechWin() { Play(Data.TechWin); }
    public void PlayTouchPlanet() { Play(Data.TouchPlanet); }
    public void PlayTouchStar() { Play(Data.TouchStar); }
    public void PlayWarning() { Play(Data.Warning); }
}
