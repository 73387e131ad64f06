/*
 * Embryo tests follow an embryo from its creation on the ship to its stored snapshot and the star
 * recorded as its progress. A later game over then revives the player on a fresh ship at that
 * star. LeaveAnEmbryoBehind sets up the usual case: it builds the embryo, warps to star 11 and
 * takes over an empty Cube derelict so that the embryo stays with the old ship. The status tests
 * show GetLastEmbryoStatus tracking three things together, the progress key, the snapshot file and
 * the star's wreck, with explicit calls to clear each.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.Configuration;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class EmbryoTests : GameTest
	{
		/// <summary>An embryo built on the ship, which is then left behind for the derelict at star 11.</summary>
		string LeaveAnEmbryoBehind(Player player)
		{
			// The id has to be read right after creation, while aliveEmbryoId still names this
			// embryo.
			player.SpaceShip.CreateTechnologyItem(TechnologyType.Embryo);
			string id = player.SpaceShip.aliveEmbryoId;
			player.Warp("forward", "11");
			Type("click Canvas/HUD ShowSolarSystemView");
			AbandonnedSpaceShipInfo info = player.CurrentStar.GetSpatialObjectInfo<AbandonnedSpaceShipInfo>();
			// Emptying the derelict makes the takeover leave nothing on the new ship, so the
			// embryo stays behind on the Nomad.
			info.SpaceShipType = SpaceShipType.Cube;
			info.ListSlotItem = new List<SlotItem>();
			player.SelectedSpatialObjectInfo = info;
			SolarSystemView.Instance.ChooseOrbitSpatialObject();
			View.Instance.AbandonedSpaceShipView.TakeOverTheShip();
			return id;
		}

		[Fact]
		public void AnEmbryoLeftOnAShipRevivesThePlayerThereAfterTheGameOver()
		{
			Player player = NewGame();
			string id = LeaveAnEmbryoBehind(player);
			Assert.True(SaveManager.Instance.ExistSaveFilePath(id));
			Assert.Equal(11, EmbryoManager.Instance.GetEmbryoSysyemIdx(id));
			// The takeover writes a snapshot file named by the embryo id and records star 11 as
			// its progress, which makes it Viable.
			Assert.Equal(EmbryoResult.Viable, EmbryoManager.Instance.GetLastEmbryoStatus());

			// Running fuel to zero ends the game. After the 1.5 s fade, the game scene reloads
			// with the player on a Nomad at star 11, without the embryo but with a drill. The
			// wreck is gone and the viable-embryo popup is showing.
			GameplayManager.Instance.ChangeFuel(-100);
			Type("click GameplayManager ShowGameOverView");
			Assert.True(View.Instance.FadeToBlack.gameObject.activeSelf);
			Type("wait 1.5");
			Assert.Equal(Constant.GAME_SCENE, Engine.LoadedScene);
			player = GameplayManager.Instance.Player;
			Assert.Equal(SpaceShipType.Nomad, player.SpaceShip.Type);
			Assert.Null(player.SpaceShip.GetTechnology(TechnologyType.Embryo));
			Assert.NotNull(player.SpaceShip.GetTechnology(TechnologyType.Drill));
			Assert.Equal(11, player.CurrentStar.Index);
			Assert.Null(player.CurrentStar.GetSpatialObjectInfo<AbandonnedSpaceShipInfo>());
			Assert.True(MainView.Instance.ui.PopupViableEmbryo.IsVisible);
			Assert.Empty(EmbryoManager.Instance.ListEmbyos);
			Assert.True(SaveManager.Instance.ExistSaveFilePath());
		}

		[Fact]
		public void TheLastEmbryosStatusFollowsItsKeyItsFileAndItsWreck()
		{
			Player player = NewGame();
			EmbryoManager embryos = EmbryoManager.Instance;
			// With no embryo the status is NoMore, and a fresh one is Unviabel. Progress recorded
			// at star 4 is Inconsistent until the key says 11 and progress matches it.
			Assert.Equal(EmbryoResult.NoMore, embryos.GetLastEmbryoStatus());
			player.SpaceShip.CreateTechnologyItem(TechnologyType.Embryo);
			string id = player.SpaceShip.aliveEmbryoId;
			Assert.Equal(EmbryoResult.Unviabel, embryos.GetLastEmbryoStatus());
			View.Instance.GalaxyView.Stars[4].CreateSolarSystem();
			embryos.SetEmbryoProgress(id, 4);
			Assert.Equal(EmbryoResult.Inconsistent, embryos.GetLastEmbryoStatus());
			PlayerPrefs.SetString(id, "11");
			View.Instance.GalaxyView.Stars[11].CreateSolarSystem();
			Assert.Equal(11, embryos.GetEmbryoSysyemIdx(id));
			embryos.SetEmbryoProgress(id, 11);
			Assert.Equal(EmbryoResult.Viable, embryos.GetLastEmbryoStatus());
			// Deleting the snapshot alone drops a Viable embryo back to Inconsistent.
			SaveManager.Instance.DeleteSavedGame(id);
			Assert.Equal(EmbryoResult.Inconsistent, embryos.GetLastEmbryoStatus());

			// DeleteLastEmbryo clears the list and the id's key. After ResetEmbryoProgress, the
			// star index reads -1.
			embryos.DeleteLastEmbryo();
			Assert.Empty(embryos.ListEmbyos);
			Assert.False(PlayerPrefs.HasKey(id));
			embryos.ResetEmbryoProgress(id);
			Assert.Equal(-1, embryos.GetEmbryoSysyemIdx(id));
		}

		[Fact]
		public void ResetAllRemovesEverySnapshotAndProgress()
		{
			Player player = NewGame();
			// The createEmbryoNow flag builds an embryo on the ship within the 0.1 s wait.
			EmbryoManager.Instance.createEmbryoNow = true;
			Type("wait 0.1");
			Assert.NotNull(player.SpaceShip.GetTechnology(TechnologyType.Embryo));
			string id = player.SpaceShip.aliveEmbryoId;
			EmbryoManager.Instance.SetEmbryoProgress(id, 3);
			// ResetAll removes the embryo's snapshot, key and list entry, but the main save file
			// stays.
			EmbryoManager.ResetAll();
			Assert.False(SaveManager.Instance.ExistSaveFilePath(id));
			Assert.False(PlayerPrefs.HasKey(id));
			Assert.Empty(EmbryoManager.Instance.ListEmbyos);
			Assert.True(SaveManager.Instance.ExistSaveFilePath());
		}
	}
}
