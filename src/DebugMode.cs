/*
 * Gathers debug switches set in the inspector and exposes them through the static Instance for
 * other code to read. Two switches act here: InfiniteRessources starts a refill loop when the
 * component is enabled, and breakRandomTechno breaks a technology on the next frame.
 */
using System.Collections;
using UnityEngine;

public class DebugMode : MonoBehaviour
{
	public bool AlwaysSpaceStation;
	public bool AlwaysSpaceShip;

	public int NextAdventureId = 0;
	
	public bool NearGreenObjective = false;
	public bool NearBlueObjective = false;
	public bool NearRedObjective = false;
	public bool NearYellowObjective = false;
	public bool IsMobileMode;
	
	public bool ShowTravellingObjective = true;
	public bool ShowSolarSystemAfterAdventure = true;
	
	public bool ClampGalaxy = true;
	
	public bool AlwaysGardenPlanet;
	public bool BlackHoleInAllSystem;
	
	public bool InfiniteRessources;
	
	public bool TravelOutsideSpaceFolder = false;
	
	public bool NoGameOver = false;
	
	public bool NoAdventure = false;
	
	public bool OverEquiped = false;
	
	public bool DecodeAlienLanguage = false;
	
	public bool ArtifactOnAllRocky = false;

	public SpaceShipType InitialSpaceShipType = SpaceShipType.Nomad;
	
	public bool breakRandomTechno;
	
	public static DebugMode Instance;
	
	public void OnEnable()
	{
		Instance = this;

		if (InfiniteRessources)
			StartCoroutine(coRefill());
	}

	public void Update()
	{
		if (breakRandomTechno)
		{
			// Cleared before the call, so setting the switch once breaks only one technology.
			breakRandomTechno = false;
			GameplayManager.Instance.Player.BreakTechnology("rand");
		}
	}

	IEnumerator coRefill()
	{
		// Rechecked on each pass, so turning the flag off ends the loop after the current wait.
		while (InfiniteRessources)
		{
			yield return new WaitForSeconds(2f);
			GameplayManager.Instance.ChangeFuel(100, false);
			GameplayManager.Instance.ChangeHull(100, false);
			GameplayManager.Instance.ChangeOxygen(100, false);
		}
	}
}
