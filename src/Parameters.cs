/*
 * Holds game settings in a ScriptableObject and moves them to and from PlayerPrefs. Load picks the
 * language, using a system-language default on first runs, then overwrites the audio, display and
 * option fields from saved keys. Save writes them back and flushes. Version, IsQuitting,
 * IndexQuality, IsLoadingGame and GameMode are not persisted here.
 */
using UnityEngine;

[System.Serializable]
public class Parameters : ScriptableObject
{
	[Header("General Settings")]
	public string	Version;

	public Language Language;
	public bool IsPlayingTutorial;
	public bool IsQuitting;
    public int IndexQuality;

	[Header("Game Settings")]
	public bool EasyGame;
    public bool IsLoadingGame = true;

	public GameModes GameMode = GameModes.Classic;

	public bool CemeteryGates;
	public bool StellarTwilight;

	[Range(0f, 1f)]
	public float MusicVolume = 1f;
	[Range(0f, 1f)]
	public float SoundVolume = 1f;
	public bool MusicState = true;
	public bool SoundState = true;
	public bool IsFullScreen = true;
	public bool SkipTravelAnimation = true;

	public void Load()
	{
		bool loadDefaultLang = false;
		
		// The stored language is used only when the NewVersion marker exists. Without the marker,
		// a stored 1 triggers detection again, and any other stored value leaves Language
		// unchanged and writes no marker.
		if (PlayerPrefs.HasKey("Language"))
		{
			if(PlayerPrefs.HasKey("NewVersion"))
			{
				this.Language = (Language)PlayerPrefs.GetInt("Language");
			}
			else if(PlayerPrefs.GetInt("Language") == 1)
			{
				loadDefaultLang = true;
			}
		}
		else
		{
			loadDefaultLang = true;
		}

		// Defaults to en unless the system language is French, Russian, German or Spanish. The
		// choice and the marker are saved at once, so later loads take the stored value.
		if (loadDefaultLang)
		{
			this.Language = Language.en;
			if (Application.systemLanguage.ToString().Equals("French"))
			{
				this.Language = Language.fr;
			}
			if (Application.systemLanguage.ToString().Equals("Russian"))
			{
				this.Language = Language.ru;
			}
			if (Application.systemLanguage.ToString().Equals("German"))
			{
				this.Language = Language.de;
			}
			if (Application.systemLanguage.ToString().Equals("Spanish"))
			{
				this.Language = Language.es;
			}
			
			PlayerPrefs.SetInt("Language", (int)this.Language);
			PlayerPrefs.SetString("NewVersion", "MP");
			PlayerPrefs.Save();
		}

		// Each of these fields keeps its serialised default when its key is absent.
		if (PlayerPrefs.HasKey("MusicVolume"))
		{
			MusicVolume = PlayerPrefs.GetFloat("MusicVolume");
		}

		if (PlayerPrefs.HasKey("SoundVolume"))
		{
			SoundVolume = PlayerPrefs.GetFloat("SoundVolume");
		}

		if (PlayerPrefs.HasKey("MusicState"))
		{
			MusicState = PlayerPrefs.GetInt("MusicState") == 1;
		}

		if (PlayerPrefs.HasKey("SoundState"))
		{
			SoundState = PlayerPrefs.GetInt("SoundState") == 1;
		}

		if (PlayerPrefs.HasKey("SkipTravelAnimation"))
		{
			SkipTravelAnimation = PlayerPrefs.GetInt("SkipTravelAnimation") == 1;
		}

		if (PlayerPrefs.HasKey("IsFullScreen"))
		{
			IsFullScreen = PlayerPrefs.GetInt("IsFullScreen") == 1;
		}

		// Game options
		EasyGame = PlayerPrefs.GetInt("EasyGameOpt", 0) == 1;
		// A missing option key reads as off, while the tutorial key below defaults to on.
		CemeteryGates = PlayerPrefs.GetInt("CemeteryOpt", 0) == 1;
		StellarTwilight = PlayerPrefs.GetInt("StellarTwilightOpt", 0) == 1;

		// Tutorial
		IsPlayingTutorial = PlayerPrefs.GetInt("IsPlayingTutorial", 1) == 1;
	}

	public void Save()
	{
		PlayerPrefs.SetInt("Language", (int)this.Language);
		PlayerPrefs.SetFloat("MusicVolume", MusicVolume);
		PlayerPrefs.SetFloat("SoundVolume", SoundVolume);
		PlayerPrefs.SetInt("MusicState", MusicState ? 1 : 0);
		PlayerPrefs.SetInt("SoundState", SoundState ? 1 : 0);
		PlayerPrefs.SetInt("SkipTravelAnimation", SkipTravelAnimation ? 1 : 0);
		PlayerPrefs.SetInt("IsFullScreen", IsFullScreen ? 1 : 0);
		PlayerPrefs.SetInt("EasyGameOpt", EasyGame ? 1 : 0);
		PlayerPrefs.SetInt("CemeteryOpt", CemeteryGates ? 1 : 0);
		PlayerPrefs.SetInt("StellarTwilightOpt", StellarTwilight ? 1 : 0);
		PlayerPrefs.SetInt("IsPlayingTutorial", IsPlayingTutorial ? 1 : 0);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns false whenever CemeteryGates is on.
	/// </summary>
	public bool isLeaderbaordable ()
	{
		return !CemeteryGates;
	}

	public enum GameModes
	{
		Classic = 0, EternalQuest = 1, AlienFriends = 2
	}
}
