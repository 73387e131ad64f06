/*
 * Cemetery tests cover wrecks of lost ships that the cemetery manager keeps per star and brings
 * back as drifting derelicts in a later game. The first test records a wreck, starts a new game
 * with a different seed, then finds the wreck and opens its cargo. The second test works the
 * manager's storage rules directly: star 0 is never kept, a newer wreck replaces an older one at
 * the same star, and a size limit evicts the oldest wreck. Its flags decide which endings are
 * stored and whether stored wrecks are cleared.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CemeteryTests : GameTest
	{
		[Fact]
		public void ALostShipDriftsAtItsStarInALaterGameWithTheGatesOpen()
		{
			Player player = NewGame();
			player.SpaceShip.AddResource(ResourceType.Gold, 3);
			player.SpaceShip.CreateTechnologyItem(TechnologyType.Embryo);
			player.Warp("forward", "6");
			player.GameOver = GameOverType.OutOfOxygen;
			// The ship with 3 gold and an embryo is recorded at star 6, and the save is deleted.
			// The new game has to find the wreck through the cemetery alone.
			CemeteryManager.Instance.AddShipToCemetery(player.SpaceShip, 6);
			SaveManager.Instance.DeleteSavedGame();
			PlayerPrefs.Save();

			PlayerPrefs.SetInt("CemeteryOpt", 1);
			player = NewGame(seed: 4321);
			Assert.True(CemeteryManager.Instance.HasDerivingSpaceShip(6));
			Star star = View.Instance.GalaxyView.Stars[6];
			star.CreateSolarSystem();
			AbandonnedSpaceShipInfo wreck = star.GetSpatialObjectInfo<AbandonnedSpaceShipInfo>();
			Assert.True(wreck.IsUserGenerated);
			// The wreck comes back out of oxygen with a full 100 fuel as a Nomad. It keeps its
			// 3-ton gold stack but not the embryo.
			Assert.Equal(0, wreck.Oxygen);
			Assert.Equal(100, wreck.Fuel);
			Assert.Equal(SpaceShipType.Nomad, wreck.SpaceShipType);
			Assert.Contains(wreck.ListSlotItem, i => i is ResourceItem && ((ResourceItem)i).Tons == 3);
			Assert.DoesNotContain(wreck.ListSlotItem, i => i is TechnologyItem && ((TechnologyItem)i).Technology.Type == TechnologyType.Embryo);

			// With the gates closed, HasDerivingSpaceShip reports nothing, yet
			// GetDerivingSpaceShip still returns the stored wreck.
			GameplayManager.Instance.Parameters.CemeteryGates = false;
			Assert.False(CemeteryManager.Instance.HasDerivingSpaceShip(6));
			Assert.NotNull(CemeteryManager.Instance.GetDerivingSpaceShip(6));

			player.Warp("forward", "6");
			Type("click Canvas/HUD ShowSolarSystemView");
			player.SelectedSpatialObjectInfo = wreck;
			SolarSystemView.Instance.ChooseOrbitSpatialObject();
			// Orbiting the wreck does not count it as viewed. Opening its cargo removes it from
			// the cemetery.
			Assert.Equal(0, player.CountSpaceShipViewed);
			Type("click Canvas/AbandonedSpaceShipView ShowCargo");
			Assert.Null(CemeteryManager.Instance.GetDerivingSpaceShip(6));
		}

		[Fact]
		public void TheCemeteryKeepsOneWreckAStarTheNewestOnesAndOnlyWhatItsFlagsAllow()
		{
			Player player = NewGame();
			CemeteryManager cemetery = CemeteryManager.Instance;
			GameplayManager.Instance.Parameters.CemeteryGates = true;
			player.GameOver = GameOverType.GiveUp;
			player.Fuel = 42;
			// A ship lost at star 0 is not kept. A second wreck at star 3 replaces the first, so
			// fuel reads 7 and not 42.
			cemetery.AddShipToCemetery(player.SpaceShip, 0);
			Assert.False(cemetery.HasDerivingSpaceShip(0));
			cemetery.AddShipToCemetery(player.SpaceShip, 3);
			Assert.Equal(42, cemetery.GetDerivingSpaceShip(3).Fuel);
			player.Fuel = 7;
			cemetery.AddShipToCemetery(player.SpaceShip, 3);
			Assert.Equal(7, cemetery.GetDerivingSpaceShip(3).Fuel);

			// With saveOnOutOfHull off, a hull loss leaves no wreck.
			cemetery.saveOnOutOfHull = false;
			player.GameOver = GameOverType.OutOfHull;
			cemetery.AddShipToCemetery(player.SpaceShip, 4);
			Assert.False(cemetery.HasDerivingSpaceShip(4));

			// With a limit of 3, adding stars 10, 11 and 12 evicts star 3, the oldest wreck.
			cemetery.maxDerivingSpaceShips = 3;
			player.GameOver = GameOverType.OutOfFuel;
			for (int star = 10; star < 13; star++)
			{
				cemetery.AddShipToCemetery(player.SpaceShip, star);
			}
			Assert.False(cemetery.HasDerivingSpaceShip(3));
			Assert.True(cemetery.HasDerivingSpaceShip(10) && cemetery.HasDerivingSpaceShip(12));

			// RemoveDerivingSpaceShip only affects memory: LoadCemetery brings star 12 back.
			// Setting clean empties the cemetery within 0.1 s.
			cemetery.RemoveDerivingSpaceShip(12);
			Assert.False(cemetery.HasDerivingSpaceShip(12));
			cemetery.LoadCemetery();
			Assert.True(cemetery.HasDerivingSpaceShip(12));

			cemetery.clean = true;
			Type("wait 0.1");
			Assert.False(cemetery.HasDerivingSpaceShip(10));
		}
	}
}
