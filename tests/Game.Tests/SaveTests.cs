/*
 * Checks saving and loading. Play changes many kinds of game state, and the game is saved. The
 * loading scene is then started again under another seed. Snapshot, a text dump of what a save
 * keeps, must read the same before and after. Two more tests cover starting after the save is
 * deleted, and loading a file that cannot be decrypted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Code.Model;
using Assets.Code.Model.Configuration;
using Assets.Code.Model.SolarSystem;
using Assets.Code.UI2.Presenter.Gameplay;
using Assets.Code.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SaveTests : GameTest
	{
		/// <summary>What a save keeps, written out to compare a game before and after.</summary>
		static string Snapshot()
		{
			Player p = GameplayManager.Instance.Player;
			List<string> lines = new List<string>
			{
				string.Join(",", p.Seed, p.Fuel, p.Oxygen, p.Hull, p.CurrentStar.Index, p.CountVisitedStars, p.CountSpaceShipViewed, p.LastChanceUsed, p.IsNightBeaconGreenViewed, p.TelescopeRange, p.SpaceFolderRange),
				string.Join(",", p.ListKnownTechnologies) + "|" + string.Join(",", p.ListLearnTechnologies) + "|" + string.Join(",", p.ListKnownWords),
				p.SpaceShip.Type + ":" + Items(p.SpaceShip.GetSlotItems())
			};
			// Only stars whose initialization has finished are written. For each body, only the
			// fields of its kind are added to its index and type.
			foreach (Star star in GalaxyView.Instance.Stars.Where(s => s.IsInitializationFinished))
			{
				lines.Add(string.Join(",", star.Index, star.Type, star.StarSize, star.IsVisited, star.IsExplored));
				foreach (SpatialObjectInfo info in star.ListSpatialObjectInfos)
				{
					string line = "  " + info.Index + " " + info.Type;
					IHasResources resources = info as IHasResources;
					if (resources != null)
					{
						line += " " + string.Join(",", resources.ListResourceQuantity.Select(r => r.ResourceType + "=" + r.InitialTons));
					}
					PlanetInfo planet = info as PlanetInfo;
					if (planet != null)
					{
						line += " " + string.Join(",", planet.IndexRendering, planet.Size, planet.IsOccupiedByEnemy, planet.HasArtifact, planet.RingId, planet.MainResource?.Type, planet.InitialRotation);
					}
					AbandonnedSpaceShipInfo ship = info as AbandonnedSpaceShipInfo;
					if (ship != null)
					{
						line += " " + string.Join(",", ship.SpaceShipType, ship.Fuel, ship.Hull, ship.IsViewed, Items(ship.ListSlotItem));
					}
					SpaceStationInfo station = info as SpaceStationInfo;
					if (station != null)
					{
						line += " " + station.TypeJauge;
					}
					lines.Add(line);
				}
			}
			return string.Join("\n", lines);
		}

		static string Items(List<SlotItem> items)
		{
			// Sorting by slot index keeps the text independent of list order. Each item is written
			// as its slot, then R with type and tons, T with type and working flag, or B
			// otherwise.
			return string.Join(";", items.OrderBy(i => i.IndexSlot).Select(i =>
				i.IndexSlot + (i is ResourceItem r ? "R" + r.Resource.Type + r.Tons : i is TechnologyItem t ? "T" + t.Technology.Type + t.IsWorking : "B")));
		}

		void Play(Player player)
		{
			player.SpaceShip.AddResource(ResourceType.Iron, 25);
			player.SpaceShip.GetTechnology(TechnologyType.Drill).SetOutOfService();
			EmptySlot slot = player.SpaceShip.FindSlot(11);
			// Puts a broken slot item into slot 11, so the save must keep that kind of item too.
			Object.Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference, slot.transform).GetComponent<BrokenSlotItem>().Init(slot);
			player.Learn("word", "ytt");
			player.Learn("technology", "GEO");
			player.IsNightBeaconGreenViewed = true;
			player.Warp("forward", "11");
			player.Warp("forward", "7");
			// Builds star 9's system directly, apart from the two warps.
			GalaxyView.Instance.Stars[9].CreateSolarSystem();
			// Hull goes from 100 to 88, which the hull gauge must show after loading.
			GameplayManager.Instance.ChangeHull(-12);
			player.LastChanceUsed = 2;
		}

		[Fact]
		public void ASavedGameIsContinuedAsItWasSaved()
		{
			Player player = NewGame();
			Play(player);
			SaveManager.Instance.SaveGame();
			Assert.True(SaveManager.Instance.ExistSaveFilePath());
			Assert.Equal("ProgressSaved", MainView.Instance.ui.ProgressSaved.LastPlayed);
			Assert.DoesNotContain("<Root>", File.ReadAllText(SaveManager.Instance.GetSavePath() + SaveManager.STD_FILE_NAME));
			string saved = Snapshot();

			// The different seed means the states can match only if the loaded values come from
			// the file.
			Start(Constant.LOADING_SCENE, seed: 999);
			Type("wait 0.3");
			Assert.Equal(saved, Snapshot());
			Assert.True(GalaxyView.Instance.ui.GreenObjective.gameObject.activeSelf);
			Assert.Equal("88", View.Instance.GaugeHull.ui.Text.text);
			// The current star's on-screen position must be restored as well.
			Assert.Equal(-(Vector3)player.CurrentStar.RectTransform.anchoredPosition, -(Vector3)GameplayManager.Instance.Player.CurrentStar.RectTransform.anchoredPosition);
		}

		[Fact]
		public void WithoutASaveOrAfterItsDeletionTheStartMakesANewGame()
		{
			Player player = NewGame(seed: 5);
			Play(player);
			SaveManager.Instance.SaveGame();
			SaveManager.Instance.DeleteSavedGame();
			Assert.False(SaveManager.Instance.ExistSaveFilePath());
			Start(Constant.LOADING_SCENE, seed: 5);
			Type("wait 0.3");
			// A new game starts at star 0 with hull 100, not the saved 88.
			Assert.Equal(0, GameplayManager.Instance.Player.CurrentStar.Index);
			Assert.Equal(100, GameplayManager.Instance.Player.Hull);
		}

		[Fact]
		public void ACorruptSaveIsReportedWhenDecrypted()
		{
			NewGame();
			SaveManager.Instance.SaveGame();
			File.WriteAllText(SaveManager.Instance.GetSavePath() + SaveManager.STD_FILE_NAME, "not a save at all");
			// Text that is not a save fails decryption with a CryptographicException, and an error
			// is logged.
			Assert.Throws<System.Security.Cryptography.CryptographicException>(() => SaveManager.Instance.LoadSavedGame());
			Assert.NotEmpty(Debug.Errors);
		}
	}
}
