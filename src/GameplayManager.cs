using Assets.Code.Model.Configuration;
using UnityEngine;
using System.Collections;
using Assets.Code.Model;
using System.Collections.Generic;
using Assets.Code.Model.SolarSystem;
using Assets.Code.Utils;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Application = UnityEngine.Application;
using UnityEngine.UI;

public class GameplayManager : MonoBehaviour
{
	public Player Player;
	public Parameters Parameters;
	
	[HideInInspector]
	public EmptySlot CurrentEmptySlot;
	
	private ResourceItem _selectedResourceItem;
	
	[HideInInspector]
	public ResourceItem SelectedResourceItem {
		get
		{
			return _selectedResourceItem;
		} 
		set {
			_selectedResourceItem = value;
			View.Instance.SpaceShipView.CountInteractionZone =  value != null ? 1 : 0;
		}
	}
	
	[HideInInspector]
	public bool IsInBlackHoleMode = false;
	
	public static GameplayManager Instance;
	
	[Header("Objective position")]
	public int PositionGreenObjective = 180;
	public int PositionBlueObjective = 200;
	public int PositionRedObjective = 240;
	public int PositionYellowObjective = 254;
	public Vector2 DistanceYellowObjectiveBlackStar = new Vector2(1000, 1000);
	public Vector2 DistanceYellowObjective = new Vector2(1200, 1200);
	
	[Header("Cutscene position")]
	public int NightBeaconGreen = 15;
	public int FirstContactBlue = 30;
	
	[Header("Score")]
	public int ScoreGreenEnding = 20000;
	public int ScoreBlueEnding = 40000;
	public int ScoreRedEnding = 60000;
	public int ScoreYellowEnding = 50000;
	public int ScorePerHuman = 1000;
	public int CountSpaceShipViewedForArche = 3;

	[HideInInspector]
	public List<ResourceQuantity> ListResourceFound = new List<ResourceQuantity>();
	
	[HideInInspector]
	public int LevelMine = -1;
	
	[HideInInspector]
	public int LastGardenVisited = -1;
	
	public bool IsDemo = true;
	
	void OnEnable()
	{		 
		if (this != Instance && Instance != null) {
			Player.IsLoadingGame = Instance.Player.IsLoadingGame;	
			Player.IsPlayingTutorial = Instance.Player.IsPlayingTutorial;
			Player.EmbryoToRestaure = Instance.Player.EmbryoToRestaure;
			
			this.Parameters = Instance.Parameters;
			
			Destroy (Instance.gameObject);
			DontDestroyOnLoad(this);
		} 
		else {
			// The first GameplayManager of a run loads the settings and takes its start from them.
			Parameters.Load();
			Player.IsLoadingGame = Parameters.IsLoadingGame;
			Player.IsPlayingTutorial = Parameters.IsPlayingTutorial;
		}
		Instance = this;
	}
		
	[Header("Debug")]
	public bool EnablePostProcessWarpZone = true;
	public bool EnableParticlesWarpZone = true;

	public void ShowMainMenu ()
	{
		Application.LoadLevel (Constant.MAIN_MENU_SCENE);
	}

	public void ChangeSpaceShipResource (SpaceShipResourceType spaceShipResourceType, int totalValue)
	{
		switch (spaceShipResourceType) {
			case SpaceShipResourceType.Fuel:
				ChangeFuel (totalValue, false);
				break;
			case SpaceShipResourceType.Oxygen:
				ChangeOxygen (totalValue, false);
				break;
			case SpaceShipResourceType.Hull:
				ChangeHull (totalValue, false);
				break;
			default:
				break;
		}
	}
	
	public int ChangeFuel (int totalValue, bool canLeadToGameOver = true)
	{
		return ChangeFuel (totalValue, Mathf.Abs (totalValue), canLeadToGameOver);
	}
	
	public int ChangeOxygen (int totalValue, bool canLeadToGameOver = true)
	{
		return ChangeOxygen (totalValue, Mathf.Abs (totalValue), canLeadToGameOver);
	}
	
	public int ChangeHull (int totalValue, bool canLeadToGameOver = true)
	{
		return ChangeHull (totalValue, Mathf.Abs (totalValue), canLeadToGameOver);
	}
	
	public int ChangeFuel (int totalValue, int unitValue, bool canLeadToGameOver = true)
	{
		return ChangeGaugeValue (View.Instance.GaugeFuelTextValues, totalValue, unitValue, View.Instance.GaugeFuel, canLeadToGameOver, ref Instance.Player.Fuel);
	}
	
	public int ChangeOxygen (int totalValue, int unitValue, bool canLeadToGameOver = true)
	{
		return ChangeGaugeValue (View.Instance.GaugeOxygenTextValues, totalValue, unitValue, View.Instance.GaugeOxygen, canLeadToGameOver, ref Instance.Player.Oxygen);
	}
	
	public int ChangeHull (int totalValue, int unitValue, bool canLeadToGameOver = true)
	{
		return ChangeGaugeValue (View.Instance.GaugeHullTextValues, totalValue, unitValue, View.Instance.GaugeHull, canLeadToGameOver, ref Instance.Player.Hull);
	}
	
	private int ChangeGaugeValue (Transform parent, int totalValue, int unitValue, Gauge gauge, bool canLeadToGameOver, ref int PlayerValue)
	{
		int remaining = 0;
		bool gameOver = false;
		
		if (PlayerValue + totalValue < 0) {
			totalValue = -PlayerValue;
			gameOver = true;
		}
		else if (PlayerValue + totalValue > 100) {	
			remaining = PlayerValue + totalValue - 100;
			totalValue = 100 - PlayerValue;
		}

		gauge.SetValue (PlayerValue, PlayerValue + totalValue);
		PlayerValue = PlayerValue + totalValue;

		if (Mathf.Abs (unitValue) > Mathf.Abs (totalValue)) {
			unitValue = Mathf.Abs (totalValue);
		}

		int count = 1;
		if (unitValue > 0)
			count = Mathf.Abs(totalValue / unitValue);

		for (var i = 0; i < count; i++)
		{
			Transform tr = (Transform) Instantiate (RenderingReference.Instance.RenderingData.PrefabTextValue.Reference, parent.position, Quaternion.identity);
			tr.SetParent (parent);
			TextValue textValue = tr.GetComponent<TextValue> ();
			textValue.InitTextValue (unitValue * System.Math.Sign (totalValue), i);
		}
		
		if (canLeadToGameOver && gameOver) {
			if ((DebugMode.Instance == null) || (DebugMode.Instance != null && !DebugMode.Instance.NoGameOver)) {
				switch (gauge.SpaceShipResourceType) {
					case SpaceShipResourceType.Fuel:
						Instance.Player.GameOver = GameOverType.OutOfFuel;
						break;
					case SpaceShipResourceType.Oxygen:
						Instance.Player.GameOver = GameOverType.OutOfOxygen;
						break;
					case SpaceShipResourceType.Hull:
						Instance.Player.GameOver = GameOverType.OutOfHull;
						break;
					default:
						break;
				}
				// The emptied gauge shows the end of the game.
				ShowGameOver ();
			}
		}
		
		return remaining;
	}

	public bool ShowGameOver ()
	{
		if (Instance.Player.IsGameOver) {
			return true;
		}
		
		switch (Instance.Player.GameOver) {
			case GameOverType.None:
				return false;
			case GameOverType.EndOfDemo:
				MainView.Instance.ShowEndOfDemo();
				return true;
			case GameOverType.OutOfFuel:
				MainView.Instance.ShowEndOutOfFuel();
				break;
			case GameOverType.OutOfOxygen:
				MainView.Instance.ShowEndOutOfOxygen ();
				break;
			case GameOverType.OutOfHull:
				MainView.Instance.ShowEndOutOfHull ();
				break;
			default:
				break;
		}
		
		return true;
	}

	public void SearchResource (float level)
	{
		IHasResources selected = (IHasResources)Instance.Player.SelectedSpatialObjectInfo;
		SpatialObjectInfo spatialObjectInfo = Instance.Player.SelectedSpatialObjectInfo;
		Instance.ListResourceFound = new List<ResourceQuantity> ();
		
		foreach (ResourceQuantity resourceQuantity in selected.ListResourceQuantity) {
			Resource resource = Data.Instance.Resources.Find (r => r.Type == resourceQuantity.ResourceType);
			
			bool rare = true;
			
			if (resource.IsRare) {
				rare = Dice.Roll (100, level * 10);
			}
			
			if (rare) {
				float divider = 10;
				if (Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GardenPlanet || 
					Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet) {
					divider = 10f / Instance.Player.DrillCapacity;
				}
				
				ResourceQuantity newResourceQuantity = new ResourceQuantity ();
				newResourceQuantity.ResourceType = resourceQuantity.ResourceType;
				newResourceQuantity.Tons = Mathf.Max ((int)(resourceQuantity.Tons * level / divider),1);
				
				resourceQuantity.Tons -= newResourceQuantity.Tons;
				
				if (newResourceQuantity.Tons > 0) {
					Instance.ListResourceFound.Add (newResourceQuantity);
					
					if (newResourceQuantity.ResourceType == ResourceType.Gold) {
						AchievementManager.Instance.UnlockAchievement (AchievementType.GetGold);	
					}
				}
			}
		}
		
		TechnologyItem technologyToBreak = null;
		string popupMessageProbeDestroyed = string.Empty;
		string popupMessageProbeBroken = string.Empty;
		string popupMessageProbeExtraordinary = string.Empty;
		
		if (spatialObjectInfo.Type == SpatialObjectType.Nebula || spatialObjectInfo.Type == SpatialObjectType.Star) {
			popupMessageProbeDestroyed = "mineProbeDestroyed";	
			popupMessageProbeBroken = "mineProbeBroken";	
			technologyToBreak = Instance.Player.SpaceShip.GetTechnology (TechnologyType.HydrogenProbe);
			
			TechnologyItem ultraProbe = Instance.Player.SpaceShip.GetTechnology (TechnologyType.Ultraprobe);
			
			if (ultraProbe != null && ultraProbe.IsWorking) {
				technologyToBreak = ultraProbe;
			}
		}
		else {
			popupMessageProbeDestroyed = "mineDrillDestroyed";
			popupMessageProbeBroken = "mineDrillBroken";
			technologyToBreak = Instance.Player.SpaceShip.GetTechnology (TechnologyType.Drill);

			TechnologyItem planeteryProbe = Instance.Player.SpaceShip.GetTechnology (TechnologyType.PlanetaryExpansion);
			
			if (planeteryProbe != null && planeteryProbe.IsWorking) {
				technologyToBreak = planeteryProbe;
			}
		}
		
		if (Dice.Range (0, 100) < level * level - 40 - 20) {
			View.Instance.ShowPopup (popupMessageProbeBroken, () => {
				List<Result> r = new List<Result> ();
				r.Add (new Result ("break", technologyToBreak.Technology.abbreviation));
				AdventureView.Instance.ShowResultValues (r, () => {
				});
				if (technologyToBreak.Technology.Type == TechnologyType.Drill)	{
					AchievementManager.Instance.UnlockAchievement(AchievementType.BreakDrill);	
				}
			});
			
		} else if (Dice.Range (0, 100) < level * level - 40) {
			View.Instance.ShowPopup (popupMessageProbeDestroyed, () => {
				List<Result> r = new List<Result> ();
				r.Add (new Result ("destroy", technologyToBreak.Technology.abbreviation));
				AdventureView.Instance.ShowResultValues (r, () => {
				});
			});
		} else if (Dice.Range (0, 100) < level * level - 70) {
			if (spatialObjectInfo.Type == SpatialObjectType.Nebula || spatialObjectInfo.Type == SpatialObjectType.Star) {
				popupMessageProbeExtraordinary = "mineProbeExtraordinary";
				foreach (ResourceQuantity item in Instance.ListResourceFound) {
					item.ResourceType = ResourceType.Helium;	
				}
			} 
			else {
				popupMessageProbeExtraordinary = "mineDrillExtraordinary";	
				ChangeFuel (100);
			}
			View.Instance.ShowPopup (popupMessageProbeExtraordinary);
		}
	}

	public void SetGaugeValues (int fuel, int oxygen, int hull)
	{
		View.Instance.GaugeFuel.SetValueNoAnimation (fuel);
		View.Instance.GaugeOxygen.SetValueNoAnimation (oxygen);
		View.Instance.GaugeHull.SetValueNoAnimation (hull);
	}
	
	#region ComputeResourceConsumption
	
	public int ComputeFuelConsumptionTravelToStar (float distance)
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetPower () * Instance.Player.SpaceShip.BonusPower * 2 * distance);
	}
	
	public int ComputeOxygenConsumptionTravelToStar (float distance)
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetEcosystem () * Instance.Player.SpaceShip.BonusEcosystem * 2 * distance / 10);
	}
	
	public int ComputeFuelConsumptionTravelToSpatialObject ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetPower () * Instance.Player.SpaceShip.BonusPower * 5);
	}
	
	public int ComputeOxygenConsumptionTravelToSpatialObject ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetEcosystem () * Instance.Player.SpaceShip.BonusEcosystem);
	}
	
	public int ComputeFuelConsumptionLandOnRocky ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetPower () * Instance.Player.SpaceShip.BonusPower * 2);
	}
	
	public int ComputeFuelConsumptionLandOnGarden ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetPower () * Instance.Player.SpaceShip.BonusPower * 2);
	}
	
	public int ComputeDamagesLandOnGarden ()
	{
		return Mathf.CeilToInt (100 / (Instance.Player.SpaceShip.GetResistance () * Instance.Player.SpaceShip.BonusResistance * 5));
	}
	
	public int ComputeFuelConsumptionLeaveRocky ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetPower () * Instance.Player.SpaceShip.BonusPower * 2);
	}
	
	public int ComputeOxygenConsumptionLeaveRocky ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetEcosystem () * Instance.Player.SpaceShip.BonusEcosystem);
	}
	
	public int ComputeFuelConsumptionLeaveGarden ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetPower () * Instance.Player.SpaceShip.BonusPower * 2);
	}
	
	public int ComputeOxygenConsumptionLeaveGarden ()
	{
		return Mathf.CeilToInt (Instance.Player.SpaceShip.GetEcosystem () * Instance.Player.SpaceShip.BonusEcosystem);
	}
	
	public int ComputeDamagesOrbitGasPlanet ()
	{
		return Dice.Range (1, Mathf.CeilToInt (100 / (Instance.Player.SpaceShip.GetResistance () * Instance.Player.SpaceShip.BonusResistance)));
	}
	
	public int ComputeDamagesOrbitStar ()
	{
		return Dice.Range (1, Mathf.CeilToInt (200 / (Instance.Player.SpaceShip.GetResistance () * Instance.Player.SpaceShip.BonusResistance)));
	}
	
	public int ComputeDamagesOrbitNeutronStar ()
	{
		return Dice.Range (1, Mathf.CeilToInt (300 / (Instance.Player.SpaceShip.GetResistance () * Instance.Player.SpaceShip.BonusResistance)));
	}
	
	public int ComputeDamagesOrbitRedDwarf ()
	{
		return Dice.Range (1, Mathf.CeilToInt (100 / (Instance.Player.SpaceShip.GetResistance () * Instance.Player.SpaceShip.BonusResistance)));
	}
	
	public int ComputeDamagesOrbitBlueGiant ()
	{
		return Dice.Range (1, Mathf.CeilToInt (150 / (Instance.Player.SpaceShip.GetResistance () * Instance.Player.SpaceShip.BonusResistance)));
	}
	
	public int ComputeDamagesOrbitBlackHole ()
	{
		return Mathf.CeilToInt (15 / (Instance.Player.SpaceShip.GetResistance () * Instance.Player.SpaceShip.BonusResistance));
	}
	#endregion

	public void DoActionWithTechnology (TechnologyType technologyType, System.Action action, System.Action actionOnPopupClose = null)
	{
		if (Instance.Player.SpaceShip.HasWorkingTechnology (technologyType)) {
			action.Invoke ();
		}
		else {
			Technology technology = Data.Instance.Technologies.Find (t => t.Type == technologyType);
			if (Instance.Player.SpaceShip.IsTechnologyBroken (technologyType)) {
				View.Instance.ShowPopup (string.Format (LanguageDictionary.Instance.GetInterfaceDesc ("isBroken"), LanguageDictionary.Instance.GetTechnologyName (technology.abbreviation)), actionOnPopupClose);
			}
			else {
				View.Instance.ShowPopup (string.Format (LanguageDictionary.Instance.GetInterfaceDesc ("isMissing"), LanguageDictionary.Instance.GetTechnologyName (technology.abbreviation)), actionOnPopupClose);
			}
		}
	}
	
	public void ShowPopupLastChance (System.Action<bool> actionOnOk = null)
	{
		_actionPopupLastChanceOnOk = actionOnOk;
		View.Instance.PopupLastChance.Show ();
	}
	
	public void OkPopupLastChance ()
	{
		if (_actionPopupLastChanceOnOk != null) {
			bool lastChanceSuccessful = TestLastChance ();
			if (lastChanceSuccessful) {
				View.Instance.ShowPopup ("lastChanceSuccessful", () => 
                    {
					    _actionPopupLastChanceOnOk (false);
					    _actionPopupLastChanceOnOk = null;
				    }, 
                    TextAnchor.UpperLeft);
			}
			else {
				_actionPopupLastChanceOnOk (true);
				_actionPopupLastChanceOnOk = null;
			}
		}
	}
	
	public bool TestLastChance ()
	{
		Instance.Player.LastChanceUsed++;
		int value = Dice.Range (0, 100);
		if (value < Instance.Player.LastChance) {
			Instance.Player.LastChance = (int)Mathf.Floor (Instance.Player.LastChance / 2f);
			AchievementManager.Instance.UnlockAchievement (AchievementType.SurviveLastChance);	
			return true;
		}
		
		return false;
	}
	
	private System.Action<bool> _actionPopupLastChanceOnOk;

	public void RestartGame ()
	{
		Instance.Player.IsLoadingGame = false;
		Instance.Player.IsPlayingTutorial = false;
		Application.LoadLevel (Constant.LOADING_SCENE);
	}

	public bool IsBlueObjectiveVisible ()
	{
		return Instance.Player.IsFirstContactBlueViewed;
	}

	public void GiveUp ()
	{
		View.Instance.PopupConfirm.Show (HidePanelPauseAndgiveUp);
	}

	void HidePanelPauseAndgiveUp ()
	{
		Instance.Player.GameOver = GameOverType.GiveUp;
		View.Instance.MainView.HidePausePanel ();
		EmbryoManager.ResetAll ();
		View.Instance.InstantiateView (RenderingReference.Instance.RenderingData.PrefabGameOver.Reference, true);
	}

	public void ShowGameOverView ()
	{
		EmbryoResult embryoResult = EmbryoManager.Instance.GetLastEmbryoStatus ();
		if (embryoResult == EmbryoResult.Successful) {
			Instance.Player.IsGameOver = true;
			View.Instance.InstantiateView (RenderingReference.Instance.RenderingData.PrefabGameOver.Reference, true);
		}
		else if (embryoResult == EmbryoResult.Inconsistent) {
			EmbryoManager.Instance.DeleteLastEmbryo ();
			ShowGameOverView ();
		}
		else if (embryoResult == EmbryoResult.Unviabel) {
			EmbryoManager.Instance.DeleteLastEmbryo ();
			MainView.Instance.ShowUnviableEmbryo ();
		}
		else if (embryoResult == EmbryoResult.Viable) {					
			View.Instance.FadeToBlack.StartFadeToBlack (ReviveLastEmbryo);
		}
	}

	void ReviveLastEmbryo ()
	{
		EmbryoManager.Instance.ReviveLastEmbryo ();
	}

	public void BackToMainMenu()
    {
        View.Instance.PopupConfirm.Show(LanguageDictionary.Instance.GetInterfaceDesc("confirmQuit"), BackToMainMenuImmediate);
	}

	public void BackToMainMenuImmediate ()
	{
		Application.LoadLevel (Constant.MAIN_MENU_SCENE);
	}
	
	public void QuitGame ()
	{
		Application.Quit ();
	}

	public void RefreshLanguageInGame ()
	{
		StartCoroutine (RefreshLanguageInGameCoroutine ());
	}
	
	public string GetTitleScore ()
	{
		string description = string.Empty;
		switch (this.Player.GameOver) {
			case GameOverType.OutOfFuel:
				description = "outOfFuelTitle";
				break;
			case GameOverType.OutOfOxygen:
				description = "asphyxiatedTitle";
				break;
			case GameOverType.OutOfHull:
				description = "hullBrokentTitle";
				break;
			case GameOverType.BlueEnding:
				description = "starKingTitle";
				break;
			case GameOverType.GreenEnding:
				description = "questBeginsTitle";
				break;
			case GameOverType.RedEnding:
				description = "backHomeTitle";
				break;
			case GameOverType.GiveUp:
				description = "giveUpTitle";
				break;
			case GameOverType.YellowEnding:
				description = "savior";
				break;
		}
        return LanguageDictionary.Instance.GetInterfaceDesc(description);
	}

	private IEnumerator RefreshLanguageInGameCoroutine ()
	{
		Instance.Parameters.Save ();
		IEnumerator enm = LanguageDictionary.Instance.RefreshDictionary ();
		while (enm.MoveNext ()) {
			yield return enm.Current;
		}
		
		LanguageDictionaryItem[] listlanguageDictionaryItems = Resources.FindObjectsOfTypeAll<LanguageDictionaryItem> ();
		
		foreach (LanguageDictionaryItem languageDictionaryItem in listlanguageDictionaryItems) {
			languageDictionaryItem.RefreshLanguage ();
		}
		
		if (Instance.Player.IsPlayingTutorial) {
			TutorialView.Instance.ReadText ();
		}
		
		ChangeFont ();
		#if UNITY_WSA_10_0
		UnityWinStore.Instance.SaveDataToDisk();
		#endif
		yield return null;
	}

	public void ChangeFont ()
	{
		Font toFont = RenderingReference.Instance.RenderingData.NormalFont;

		if (Instance.Parameters.Language == Language.ru) {
			toFont = RenderingReference.Instance.RenderingData.RussianFont;
		}
		
		Text[] listTexts = Resources.FindObjectsOfTypeAll<Text> ();

		foreach (Text item in listTexts) {
			if (item.font.name != toFont.name) {
				item.font = toFont;
			}
		}
	}	

	public static bool IsMobile ()
	{
		#if UNITY_IOS || UNITY_ANDROID || UNITY_WP8 || UNITY_WSA_10_0 || UNITY_BLACKBERRY || UNITY_TIZEN
		return true;
		#else
		return false;
		#endif
	}
		
	public static bool IsSteam ()
	{
		return false;
	}
}
