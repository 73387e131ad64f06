/*
 * End-to-end tests of the abandoned-ship screen. Each test starts a new game, boards a derelict
 * prepared by Board, then sends scripted clicks through Type and checks three things: the player's
 * ship, the derelict's ship shown in the view, and the derelict's saved info. Board overwrites the
 * derelict's type, fuel and three slots before orbiting it, so the assertions can rely on fixed
 * numbers. Other reads the derelict's ship back from the view's placeholder each time, so it
 * reflects whatever ship the view currently holds.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class AbandonedShipTests : GameTest
	{
		const string View_ = "Canvas/AbandonedSpaceShipView";

		/// <summary>A new game at star 11, orbiting its abandoned ship, made a Cube with a drill and 12 tons of gold.</summary>
		AbandonnedSpaceShipInfo Board(Player player, SpaceShipType type = SpaceShipType.Cube)
		{
			// The derelict's info is taken from star 11 after the warp and overwritten before the
			// orbit, so the view builds its ship from the values set below.
			player.Warp("forward", "11");
			Type("click Canvas/HUD ShowSolarSystemView");
			AbandonnedSpaceShipInfo info = player.CurrentStar.GetSpatialObjectInfo<AbandonnedSpaceShipInfo>();
			info.SpaceShipType = type;
			info.Fuel = 50;
			// The slot indexes 0, 1 and 2 are the ones the tests later look up, for example
			// FindSlot(2) for the broken slot.
			info.ListSlotItem = new List<SlotItem>
			{
				new TechnologyItem { IndexSlot = 0, Technology = Data.Instance.Technologies.Find(t => t.Type == TechnologyType.Drill) },
				new ResourceItem { IndexSlot = 1, Resource = Data.Instance.Resources.Find(r => r.Type == ResourceType.Gold), Tons = 12 },
				new BrokenSlotItem { IndexSlot = 2 }
			};
			// Every visit in these tests sets the selection first and then calls
			// ChooseOrbitSpatialObject to enter the orbit.
			player.SelectedSpatialObjectInfo = info;
			SolarSystemView.Instance.ChooseOrbitSpatialObject();
			return info;
		}

		SpaceShip Other()
		{
			return View.Instance.AbandonedSpaceShipView.ui.OtherSpaceShipPlaceHolder.GetComponentInChildren<SpaceShip>();
		}

		[Fact]
		public void VisitingADerelictBuildsItBesideThePlayersCargo()
		{
			Player player = NewGame();
			AbandonnedSpaceShipInfo info = Board(player);
			AbandonedSpaceShipView view = View.Instance.AbandonedSpaceShipView;
			Assert.Equal(view.transform, View.Instance.CurrentView);
			SpaceShip other = Other();
			Assert.Equal(SpaceShipType.Cube, other.Type);
			Assert.Equal(12, other.GetResourceCount(ResourceType.Gold));
			Assert.NotNull(other.GetTechnology(TechnologyType.Drill));
			Assert.True(other.FindSlot(2).IsBroken);
			// While the view is open, the player's cargo sits in the view's placeholder at scale
			// 0.65. After returning to the solar system view it is back under the player's ship at
			// scale 1.
			Assert.Same(player.SpaceShip.ui.Cargo.parent, view.ui.SpaceShipCargoPlaceHolder);
			Assert.Equal(0.65f, player.SpaceShip.ui.Cargo.localScale.x);
			// The sprite shown for the derelict is the one on the Image of the Cube prefab's
			// SpaceShipImage.
			Assert.Same(Data.Instance.SpaceShips.Find(s => s.Type == SpaceShipType.Cube).PrefabSpaceShip.Reference.GetComponent<SpaceShip>().ui.SpaceShipImage.GetComponent<UnityEngine.UI.Image>().sprite,
				view.ui.OtherSpaceShipPlaceHolderPosition.GetComponent<SpriteRenderer>().sprite);
			Assert.True(view.ui.ButtonTakeOver.gameObject.activeSelf);
			Assert.Equal(1, player.CountSpaceShipViewed);
			Assert.True(info.IsViewed);

			Type("click Canvas/HUD ShowSolarSystemView");
			Assert.Same(player.SpaceShip.transform, player.SpaceShip.ui.Cargo.parent);
			Assert.Equal(1f, player.SpaceShip.ui.Cargo.localScale.x);
			player.SelectedSpatialObjectInfo = info;
			SolarSystemView.Instance.ChooseOrbitSpatialObject();
			// A second visit to the same derelict leaves the viewed count at 1.
			Assert.Equal(1, player.CountSpaceShipViewed);
		}

		[Fact]
		public void TheCargoOpensWithBothShipsAndClosesBackToTheButtons()
		{
			Player player = NewGame();
			Board(player);
			AbandonedSpaceShipView view = View.Instance.AbandonedSpaceShipView;
			// ShowCargo plays the Animator's "Show" state, swaps the button panels, shows the
			// derelict's slots and hides the galaxy button. HideCargo undoes each of these.
			Type("click " + View_ + " ShowCargo");
			Assert.Equal("Show", view.ui.Animator.LastPlayed);
			Assert.True(view.ui.PanelCargoButtons.IsVisible);
			Assert.False(view.ui.PanelButtons.IsVisible);
			Assert.True(Other().ui.Slots.gameObject.activeSelf);
			Assert.False(MainView.Instance.GalaxyButtonVisibility);
			Type("click " + View_ + " HideCargo");
			Assert.True(view.ui.PanelButtons.IsVisible);
			Assert.False(Other().ui.Slots.gameObject.activeSelf);
			Assert.True(MainView.Instance.GalaxyButtonVisibility);
		}

		[Fact]
		public void TransfersMoveEveryStackAndLeaveTheRemainderInItsSource()
		{
			Player player = NewGame();
			player.SpaceShip.AddResource(ResourceType.Carbon, 140);
			Board(player);
			Type("click " + View_ + " TransferAllOtherToPlayer");
			Type("click Canvas/Popups/PopupConfirm Confirm");
			Assert.Equal(0, player.SpaceShip.GetResourceCount(ResourceType.Gold));
			Assert.Equal(12, Other().GetResourceCount(ResourceType.Gold));

			Type("click " + View_ + " TransferAllPlayerToOther");
			// Nothing moves until the confirmation. After it, 120 of the player's 140 tons of
			// carbon reach the derelict and 140 - 120 = 20 stay behind.
			Assert.Equal(0, Other().GetResourceCount(ResourceType.Carbon));
			Type("click Canvas/Popups/PopupConfirm Confirm");
			Assert.Equal(120, Other().GetResourceCount(ResourceType.Carbon));
			Assert.Equal(20, player.SpaceShip.GetResourceCount(ResourceType.Carbon));
		}

		[Fact]
		public void DismantlingDestroysEveryTechnologyOfThatShipAfterConfirmation()
		{
			Player player = NewGame();
			Board(player);
			Type("click " + View_ + " DismantleOtherSpaceShip");
			// Dismantling also waits for the confirmation. Afterwards the derelict has no
			// technology and holds 2 tons of iron, and slot 2 is the only slot still allowed to be
			// broken.
			Assert.NotNull(Other().GetTechnology(TechnologyType.Drill));
			Type("click Canvas/Popups/PopupConfirm Confirm");
			Assert.Empty(Other().GetTechnologies());
			Assert.Equal(2, Other().GetResourceCount(ResourceType.Iron));
			Assert.True(Other().ui.ListEmptySlot.TrueForAll(s => s.Index == 2 || !s.IsBroken));
			Assert.NotEmpty(player.SpaceShip.GetTechnologies());
			// Type takes several commands in one call, run in order.
			Type("click " + View_ + " DismantlePlayerSpaceShip", "click Canvas/Popups/PopupConfirm Confirm");
			Assert.Empty(player.SpaceShip.GetTechnologies());
		}

		[Fact]
		public void TakingOverSwapsTheShipsGaugesAndCargoSlotForSlot()
		{
			Player player = NewGame();
			player.SpaceShip.AddResource(ResourceType.Carbon, 5);
			AbandonnedSpaceShipInfo info = Board(player);
			// The oxygen is read before the takeover so the test can check that it passes to the
			// derelict's info.
			int oxygen = player.Oxygen;
			Type("click " + View_ + " ShowPopupBoard");
			Assert.True(View.Instance.AbandonedSpaceShipView.ui.PopupBoard.IsVisible);
			Type("click " + View_ + " TakeOverTheShip");
			Assert.False(View.Instance.AbandonedSpaceShipView.ui.PopupBoard.IsVisible);
			Assert.Equal(SpaceShipType.Cube, player.SpaceShip.Type);
			Assert.Equal(50, player.Fuel);
			Assert.Equal(12, player.SpaceShip.GetResourceCount(ResourceType.Gold));
			Assert.True(player.SpaceShip.FindSlot(2).IsBroken);
			Assert.Equal(TechnologyType.Drill, ((TechnologyItem)player.SpaceShip.FindSlot(0).Item).Technology.Type);
			Assert.Equal("50", View.Instance.GaugeFuel.ui.Text.text);
			Assert.Equal(1, player.CountSpaceShipUsed);
			Assert.True(PlayerPrefs.HasKey("AchievementBoardCubeSpaceShip"));

			// The derelict's info now describes the player's former ship: a Nomad with the
			// captured oxygen, the 5 tons of carbon in slot 5 and a SpaceFolder in slot 3.
			Assert.Equal(SpaceShipType.Nomad, info.SpaceShipType);
			Assert.Equal(oxygen, info.Oxygen);
			Assert.True(info.IsUsed);
			Assert.Contains(info.ListSlotItem, i => i is ResourceItem && ((ResourceItem)i).Resource.Type == ResourceType.Carbon && i.IndexSlot == 5);
			Assert.Contains(info.ListSlotItem, i => i is TechnologyItem && ((TechnologyItem)i).Technology.Type == TechnologyType.SpaceFolder && i.IndexSlot == 3);
			Assert.Equal(SpaceShipType.Nomad, Other().Type);

			// After leaving and waiting 0.1 seconds, exactly one ship, inactive ones included,
			// remains in the ship view's placeholder. Taking over the same derelict again leaves
			// the used count at 1.
			Type("click Canvas/HUD ShowSolarSystemView", "wait 0.1");
			Assert.Single(View.Instance.SpaceShipView.ui.SpaceShipPlaceHolder.GetComponentsInChildren<SpaceShip>(true));
			player.SelectedSpatialObjectInfo = info;
			SolarSystemView.Instance.ChooseOrbitSpatialObject();
			View.Instance.AbandonedSpaceShipView.TakeOverTheShip();
			Assert.Equal(1, player.CountSpaceShipUsed);
		}

		[Fact]
		public void LeavingWithoutTakingOverKeepsTheDerelictsCargo()
		{
			Player player = NewGame();
			AbandonnedSpaceShipInfo info = Board(player);
			Other().LoseResource(ResourceType.Gold, 5);
			Type("click Canvas/HUD ShowGalaxyView");
			// Losing 5 of the 12 tons of gold on the shown ship is written back to the info on
			// leaving: 12 - 5 = 7, with all 3 slots kept.
			Assert.Equal(7, ((ResourceItem)info.ListSlotItem.Find(i => i is ResourceItem)).Tons);
			Assert.Equal(3, info.ListSlotItem.Count);
			Type("wait 0.1");
			// The shown ship compares equal to null only after the 0.1 second wait, and the
			// player's Specs then points back to the specs view.
			Assert.True(Other() == null);
			Assert.Same(View.Instance.SpaceShipSpecsView.GetComponent<Specs>(), player.SpaceShip.ui.Specs);
		}

		[Fact]
		public void TheFirstArcheShowsTheSosOnceWithTheButtonsHidden()
		{
			Player player = NewGame();
			Board(player, SpaceShipType.Arche);
			Assert.True(player.IsSOSYellowViewed);
			// For an Arche the SOS view opens instead, named after its clone with "(Clone)", and
			// the take-over button stays hidden.
			Assert.Equal("SOSYellow(Clone)", View.Instance.CurrentView.name);
			Assert.True(PlayerPrefs.HasKey("AchievementFoundArcheSpaceShip"));
			Assert.False(View.Instance.AbandonedSpaceShipView.ui.ButtonTakeOver.gameObject.activeSelf);
		}
	}
}
