/*
 * Cargo tests check how the ship's slot grid is numbered, how resource stacks fill, merge, split,
 * drop and are lost, and how broken slots are repaired. The caravan's three extra slots exist only
 * while the symbiotic extension works. Slot UI paths are named SlotXY, and the tests rely on the
 * rule Index = IndexY * 4 + IndexX to find the same slot through FindSlot. For example Slot11 is
 * index 5, Slot21 is index 6, Slot31 is index 7 and Slot22 is index 10. The tests seed the state
 * directly on the model, then either call model methods or click through the popups.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CargoTests : GameTest
	{
		/// <summary>
		/// Path prefix for the cargo slot objects. A slot's name ends in its column then its row,
		/// not in its index.
		/// </summary>
		const string Slots = "Canvas/SpaceShipView/SpaceShip/Nomad(Clone)/Cargo/Slots/";

		[Fact]
		public void SlotsAreNumberedRowByRowAndTheCaravanAfter()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			for (int i = 0; i < ship.ui.ListEmptySlot.Count; i++)
			{
				EmptySlot slot = ship.ui.ListEmptySlot[i];
				Assert.Equal(i, slot.Index);
				// Slots run four to a row, so slot (x 2, y 1) has index 6. The caravan slots
				// follow the grid as 12, 13 and 14.
				Assert.Equal(slot.IndexY * 4 + slot.IndexX, slot.Index);
				Assert.Same(ship, slot.SpaceShip);
			}
			Assert.Equal(new[] { 12, 13, 14 }, ship.ui.ListEmptyCaravanSlot.ConvertAll(s => s.Index));
			Assert.True(ship.ui.ListEmptyCaravanSlot.TrueForAll(s => s.IsCaravanSlot));
			Assert.Same(ship.ui.ListEmptyCaravanSlot[1], ship.FindSlot(13));
		}

		[Fact]
		public void ResourcesTopUpPartialStacksThenOpenNewOnesAndReturnWhatFindsNoRoom()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			// Stacks hold at most 20 tons: 45 iron becomes 20, 20 and 5. Another 20 lands as 20,
			// 20, 20, 5, which is 65 tons in all.
			Assert.Equal(0, ship.AddResource(ResourceType.Iron, 45));
			Assert.Equal(new[] { 20, 20, 5 }, ship.GetResources().ConvertAll(r => r.Tons));
			Assert.Equal(0, ship.AddResource(ResourceType.Iron, 20));
			Assert.Equal(new[] { 20, 20, 20, 5 }, ship.GetResources().ConvertAll(r => r.Tons));
			Assert.Equal(65, ship.GetResourceCount(ResourceType.Iron));
			// With 100 carbon, only 60 tons fit in the remaining slots. The 40 that find no room
			// are returned and no empty slot is left.
			Assert.Equal(40, ship.AddResource(ResourceType.Carbon, 100));
			Assert.Null(ship.GetEmptySlot());
			Assert.True(ship.HasResourceQuantity(ResourceType.Carbon, 60));
			Assert.False(ship.HasResourceQuantity(ResourceType.Carbon, 61));

			// Losing 25 of 65 iron leaves 15, 20 and 5. Asking for 100 more removes only the 40
			// still held and returns 40.
			Assert.Equal(25, ship.LoseResource(ResourceType.Iron, 25));
			Assert.Equal(new[] { 15, 20, 5 }, ship.GetResources().FindAll(r => r.Resource.Type == ResourceType.Iron).ConvertAll(r => r.Tons));
			Assert.Equal(40, ship.LoseResource(ResourceType.Iron, 100));
			Assert.Equal(0, ship.GetResourceCount(ResourceType.Iron));
			Assert.Equal(8, ship.GetSlotItems().Count);
			ship.LoseResource(ResourceType.Carbon, 5);
			// After 5 carbon is lost, the stacks are 20, 20 and 15. Adding 3 with the extra flag
			// opens a separate 3-ton stack and does not top up the 15, which gives 3, 15, 20, 20.
			Assert.Equal(0, ship.AddResource(ResourceType.Carbon, 3, true));
			Assert.Equal(new[] { 3, 15, 20, 20 }, ship.GetResources().ConvertAll(r => r.Tons));
			// No slot may ever hold more than one child object.
			Assert.True(ship.GetCargoSlots().TrueForAll(s => s.transform.childCount <= 1));
		}

		[Fact]
		public void TheCaravanHoldsCargoOnlyWhileTheSymbioticExtensionWorks()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			Assert.False(ship.ui.Caravan.gameObject.activeSelf);
			// 140 carbon fills every cargo slot, so the extension cannot be built until 20 tons
			// are removed to free a slot for it.
			Assert.Equal(0, ship.AddResource(ResourceType.Carbon, 140));
			Assert.Null(ship.CreateTechnologyItem(TechnologyType.SymbioticExt));
			ship.LoseResource(ResourceType.Carbon, 20);
			TechnologyItem extension = ship.CreateTechnologyItem(TechnologyType.SymbioticExt);
			Assert.True(ship.ui.Caravan.gameObject.activeSelf);
			// 60 oxygen then fills the three caravan slots with 20 tons each. Freeing one lets
			// GeoScan go into caravan slot 0.
			Assert.Equal(0, ship.AddResource(ResourceType.Oxygen, 60));
			Assert.True(ship.ui.ListEmptyCaravanSlot.TrueForAll(s => s.Item is ResourceItem));
			ship.LoseResource(ResourceType.Oxygen, 20);
			Assert.Same(ship.ui.ListEmptyCaravanSlot[0], ship.CreateTechnologyItem(TechnologyType.GeoScan).ParentSlot);

			// Taking the extension out of service removes GeoScan from the caravan and hides the
			// caravan. It also puts exactly one BrokenSlotItem into each caravan slot. Rebuilding
			// the extension leaves no caravan slot broken.
			extension.SetOutOfService();
			Assert.Null(ship.GetTechnology(TechnologyType.GeoScan));
			Assert.False(ship.ui.Caravan.gameObject.activeSelf);
			Assert.True(ship.ui.ListEmptyCaravanSlot.TrueForAll(s => s.transform.childCount == 1 && s.transform.GetChild(0).GetComponent<BrokenSlotItem>() != null));
			extension.Destroy(false);
			ship.CreateTechnologyItem(TechnologyType.SymbioticExt);
			Assert.True(ship.ui.ListEmptyCaravanSlot.TrueForAll(s => !s.IsBroken));
		}

		[Fact]
		public void AStackGoesOnlyIntoAFreeUnbrokenSlotAndSplitsOnlyWithMoreThanATonAndRoom()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			ship.AddResource(ResourceType.Iron, 7);
			EmptySlot broken = ship.FindSlot(6);
			// Instantiating the broken-slot prefab under slot 6 and initialising it marks that
			// slot broken. Hydrogen added afterwards therefore skips to slot 7.
			Object.Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference, broken.transform).GetComponent<BrokenSlotItem>().Init(broken);
			ship.AddResource(ResourceType.Hydrogen, 2);
			// Selecting the 7-ton iron stack in Slot11 opens the split-or-drop popup with a split
			// button and one interaction zone.
			Type("click Canvas/HUD ShowSpaceShipView", "click " + Slots + "Slot11 Select");
			ResourceItem item = (ResourceItem)ship.FindSlot(5).Item;
			Assert.Same(item, GameplayManager.Instance.SelectedResourceItem);
			Assert.Equal(1, View.Instance.SpaceShipView.CountInteractionZone);
			string popup = Type("screen Canvas/Popups/PopupSplitOrDrop");
			Assert.Contains("Icon [Iron]\n    Tons \"7\"\n  ResourceType \"Iron\"", popup);
			Assert.Contains("ButtonSplit", popup);

			// Clicking the broken Slot21 or the technology in Slot00 opens their own popups. The
			// iron stack stays selected and stays in slot 5.
			Type("click " + Slots + "Slot21 Select", "click " + Slots + "Slot00 Select");
			Assert.True(View.Instance.PopupRepairSlot.IsVisible);
			Assert.True(View.Instance.PopupTechnologyOptions.IsVisible);
			Assert.Same(item, ship.FindSlot(5).Item);
			Assert.Same(item, GameplayManager.Instance.SelectedResourceItem);

			// The split button is hidden for a single ton. It is also hidden for 7 tons once 100
			// carbon has filled every free slot, because the other half would have nowhere to go.
			item.NewQuantity(1);
			View.Instance.PopupSplitOrDrop.Show();
			Assert.Contains("Tons \"1\"", Type("screen Canvas/Popups/PopupSplitOrDrop"));
			Assert.False(View.Instance.PopupSplitOrDrop.SplitButton.gameObject.activeSelf);
			item.NewQuantity(7);
			ship.AddResource(ResourceType.Carbon, 100);
			View.Instance.PopupSplitOrDrop.Show();
			Assert.False(View.Instance.PopupSplitOrDrop.SplitButton.gameObject.activeSelf);
			Type("click " + Slots + "Slot31 Select");
			popup = Type("screen Canvas/Popups/PopupSplitOrDrop");
			Assert.Contains("Icon [Hydrogen]\n    Tons \"2\"\n  ResourceType \"Hydrogen\"", popup);
			Assert.Contains("Description \"" + LanguageDictionary.Instance.GetResourceDesc("Hydrogen") + "\"", popup);
		}

		[Fact]
		public void SplittingLeavesTheLeftPartAndPutsTheRightPartIntoAFreeSlot()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			ship.AddResource(ResourceType.Iron, 7);
			// Splitting 7 iron at the default 3/4 leaves 3 in slot 5 and puts 4 into the free slot
			// 6. The selection and both popups are closed afterwards.
			Type("click Canvas/HUD ShowSpaceShipView", "click " + Slots + "Slot11 Select", "click Canvas/Popups/PopupSplitOrDrop Split", "click Canvas/Popups/PopupSplit Confirm", "wait 0.3");
			Assert.Equal(new[] { 3, 4 }, ship.GetResources().ConvertAll(r => r.Tons));
			Assert.Equal(ResourceType.Iron, ((ResourceItem)ship.FindSlot(6).Item).Resource.Type);
			Assert.Null(GameplayManager.Instance.SelectedResourceItem);
			Assert.False(View.Instance.PopupSplitOrDrop.gameObject.activeSelf);
			Assert.DoesNotContain("PopupSplit", Type("screen Canvas/Popups"));
		}

		[Fact]
		public void DroppingAStackFreesItsSlot()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			ship.AddResource(ResourceType.Iron, 7);
			// Dropping removes the whole stack, so slot 5 becomes the first empty slot again.
			Type("click Canvas/HUD ShowSpaceShipView", "click " + Slots + "Slot11 Select", "click Canvas/Popups/PopupSplitOrDrop Drop");
			Assert.Empty(ship.GetResources());
			Assert.Same(ship.FindSlot(5), ship.GetEmptySlot());
			Assert.Null(GameplayManager.Instance.SelectedResourceItem);
		}

		[Fact]
		public void SplitStartsAtHalvesWithTheExtraTonOnTheRightAndKeepsATonEachSide()
		{
			Player player = NewGame();
			player.SpaceShip.AddResource(ResourceType.Iron, 7);
			GameplayManager.Instance.SelectedResourceItem = player.SpaceShip.GetResources()[0];
			// FindObjectOfType only returns active objects, so the inactive popup is found through
			// Resources.FindObjectsOfTypeAll.
			PopupSplit split = Object.FindObjectOfType<PopupSplit>() ?? Resources.FindObjectsOfTypeAll<PopupSplit>()[0];
			split.Show();
			// 7 tons start as 3 / 4, with the odd ton on the right. Three Adds give 1 / 6. Seven
			// Subtracts reach 6 / 1 after five clicks, and the last two are ignored because each
			// side keeps at least one ton.
			Assert.Equal(3, split.LeftPart);
			Assert.Equal(4, split.RightPart);
			Type("click Canvas/Popups/PopupSplit Add", "click Canvas/Popups/PopupSplit Add", "click Canvas/Popups/PopupSplit Add");
			Assert.Equal(1, split.LeftPart);
			Assert.Equal(6, split.RightPart);
			for (int i = 0; i < 7; i++)
			{
				Type("click Canvas/Popups/PopupSplit Subtract");
			}
			Assert.Equal(6, split.LeftPart);
			Assert.Equal(1, split.RightPart);
			Assert.Contains("\"6 / 1\"", Type("screen Canvas/Popups/PopupSplit"));
		}

		[Fact]
		public void ABrokenSlotIsRepairedWithItsShipsResourceOrCaravanPartsForTheCaravan()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			EmptySlot slot = ship.FindSlot(10);
			Object.Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference, slot.transform).GetComponent<BrokenSlotItem>().Init(slot);
			Type("click Canvas/HUD ShowSpaceShipView", "click " + Slots + "Slot22 Select");
			PopupRepairSlot popup = View.Instance.PopupRepairSlot;
			Assert.True(popup.IsVisible);
			// Repairing a cargo slot costs iron, so the button stays disabled until iron is
			// carried. Repair uses 1 of 3 tons, leaving 2, and removes the broken marker.
			Assert.Same(Data.Instance.Resources.Find(r => r.Type == ResourceType.Iron).IconMaintenance, popup.ui.RepairButtonIcon.sprite);
			Assert.False(popup.ui.RepairButton.interactable);

			ship.AddResource(ResourceType.Iron, 3);
			popup.Show();
			Assert.True(popup.ui.RepairButton.interactable);
			ship.RepairSlot();
			Assert.False(slot.IsBroken);
			Assert.Equal(0, slot.transform.childCount);
			Assert.Equal(2, ship.GetResourceCount(ResourceType.Iron));

			// Building the extension out of service and then adding Cryonics leaves caravan slot 0
			// broken. That slot is still broken once the extension works again, so it needs a
			// repair.
			ship.CreateTechnologyItem(TechnologyType.SymbioticExt).SetOutOfService();
			ship.CreateTechnologyItem(TechnologyType.Cryonics);
			ship.GetTechnology(TechnologyType.SymbioticExt).SetWorking();
			EmptySlot caravan = ship.ui.ListEmptyCaravanSlot[0];
			GameplayManager.Instance.CurrentEmptySlot = caravan;
			popup.Show();
			// A caravan slot is repaired with caravan parts instead of iron, and the repair uses
			// exactly one part.
			Assert.Same(Data.Instance.Resources.Find(r => r.Type == ResourceType.Caravane).IconMaintenance, popup.ui.RepairButtonIcon.sprite);
			ship.AddResource(ResourceType.Caravane, 1, true);
			int caravanParts = ship.GetResourceCount(ResourceType.Caravane);
			ship.RepairSlot();
			Assert.Equal(caravanParts - 1, ship.GetResourceCount(ResourceType.Caravane));
			Assert.False(caravan.IsBroken);
		}
	}
}
