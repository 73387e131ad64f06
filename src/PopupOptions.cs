using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The options the game reads while playing: the language, the music and the sounds.
/// </summary>
public class PopupOptions : Popup
{
    [Serializable]
    public class UI
    {
        public Toggle Music;
        public Toggle Sound;
        public Text Language;
    }

    public UI ui;

    public override void Show()
    {
        base.Show();
        Parameters parameters = GameplayManager.Instance.Parameters;
        ui.Music.isOn = parameters.MusicState;
        ui.Sound.isOn = parameters.SoundState;
        ui.Language.text = parameters.Language.ToString();
    }

    public void SetMusicState(bool isOn)
    {
        GameplayManager.Instance.Parameters.MusicState = isOn;
        GameplayManager.Instance.Parameters.Save();
        if (!isOn)
        {
            Audio.Instance.StopMusic(0.5f);
        }
    }

    public void SetSoundState(bool isOn)
    {
        GameplayManager.Instance.Parameters.SoundState = isOn;
        GameplayManager.Instance.Parameters.Save();
    }

    /// <summary>
    /// A language by its code ("en", "fr", ...); every text is refreshed.
    /// </summary>
    public void ChangeLanguage(string language)
    {
        GameplayManager.Instance.Parameters.Language = (Language)Enum.Parse(typeof(Language), language);
        ui.Language.text = language;
        GameplayManager.Instance.RefreshLanguageInGame();
    }
}
