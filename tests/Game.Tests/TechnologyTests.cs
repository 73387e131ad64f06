/*
 * Exercises the spaceship's technology system through the popups and the SpaceShip model. It
 * covers listing known technologies for an empty cargo slot and building one from cargo, and the
 * resource checks that enable a build. It also covers how power bonuses combine and how synergies
 * depend on slot placement, the specs gauges, and repairing, scavenging and destroying a
 * technology. A last test checks the embryo tied to the Embryo technology. The tests rely on the
 * ship NewGame installs, with the drill, space folder and telescope already present.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class TechnologyTests : GameTest
	{
		/// <summary>
		/// Scene path prefix of the cargo slot buttons; slot object names do not match FindSlot
		/// indices, as Slot22 is slot 10.
		/// </summary>
		const string Slots = "Canvas/SpaceShipView/SpaceShip/Nomad(Clone)/Cargo/Slots/";

		[Fact]
		public void AnEmptySlotListsTheKnownTechnologiesAndBuildsOneFromTheCargo()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			player.ListKnownTechnologies.Add(TechnologyType.SolarSails);
			ship.AddResource(ResourceType.Carbon, 3);
			// The wait lets the technology popup create its bars, one for each of the 26
			// technologies.
			Type("wait 1.2");
			Assert.Equal(26, View.Instance.PopupTechnology.ui.TechnologyBar.Count);

			Type("click Canvas/HUD ShowSpaceShipView", "click " + Slots + "Slot22 Select", "wait 0.1");
			// Clicking an empty slot records it as the current empty slot, which BuildTechnology
			// later fills.
			Assert.Same(ship.FindSlot(10), GameplayManager.Instance.CurrentEmptySlot);
			List<TechnologyBar> bars = View.Instance.PopupTechnology.ui.TechnologyBar.FindAll(b => b.gameObject.activeSelf);
			// Only known technologies get an active bar.
			Assert.Equal(player.ListKnownTechnologies.Count, bars.Count);
			TechnologyBar sails = bars.Find(b => b.TechnologyType == TechnologyType.SolarSails);
			// The 3 carbon added above are enough to build the sails, and the build spends all of
			// them, as checked below.
			Assert.True(sails.ui.BuildButton.interactable);
			Assert.True(sails.ui.ButtonContainer.gameObject.activeSelf);
			// The drill is already installed, so its bar hides the build buttons and shows the
			// installed text.
			TechnologyBar drill = bars.Find(b => b.TechnologyType == TechnologyType.Drill);
			Assert.False(drill.ui.ButtonContainer.gameObject.activeSelf);
			Assert.True(drill.ui.TextInstalled.gameObject.activeSelf);

			sails.BuildTechnology();
			Assert.Same(Data.Instance.Technologies.Find(t => t.Type == TechnologyType.SolarSails), ((TechnologyItem)ship.FindSlot(10).Item).Technology);
			Assert.Equal(0, ship.GetResourceCount(ResourceType.Carbon));
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("craftCompleted"), View.Instance.ModalPanelPopup.GetComponentInChildren<PopupMessage>().Text.text);
			// After the wait the popup has closed and every bar has been hidden again.
			Type("wait 0.3");
			Assert.False(View.Instance.PopupTechnology.gameObject.activeSelf);
			Assert.True(bars.TrueForAll(b => !b.gameObject.activeSelf));
		}

		[Fact]
		public void ABuildIsOfferedOnlyWhenEveryCostIsMet()
		{
			Player player = NewGame();
			player.SpaceShip.AddResource(ResourceType.Iron, 4);
			// A bar is instantiated from its prefab and initialised directly, without opening the
			// popup.
			TechnologyBar bar = Object.Instantiate(RenderingReference.Instance.RenderingData.PrefabTechnologyBar.Reference).GetComponent<TechnologyBar>();
			Technology shield = Data.Instance.Technologies.Find(t => t.Type == TechnologyType.ShieldGenerator);
			bar.Init(shield, true);
			Assert.False(bar.ui.BuildButton.interactable);
			// Cost rows: a met cost is white, an unmet one fades to alpha 0.4, and unused rows are
			// hidden; 4 iron meets the first cost, while the second row waits for platinum.
			Assert.Equal(Color.white, bar.ui.ResourceQuantities[0].color);
			Assert.Equal(0.4f, bar.ui.ResourceQuantities[1].color.a);
			Assert.False(bar.ui.ResourceQuantities[2].gameObject.activeSelf);
			player.SpaceShip.AddResource(ResourceType.Platinum, 1);
			bar.Init(shield, true);
			Assert.True(bar.ui.BuildButton.interactable);
			// A broken installed technology shows the broken text on its bar.
			player.SpaceShip.GetTechnology(TechnologyType.Drill).SetOutOfService();
			bar.Init(Data.Instance.Technologies.Find(t => t.Type == TechnologyType.Drill), true);
			Assert.True(bar.ui.TextBroken.gameObject.activeSelf);
		}

		[Fact]
		public void BonusesAreProductsAndSynergiesCountEdgeNeighboursOnly()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			// Sails in slots 10 and 11 multiply the power bonus: 0.8 × 0.85 = 0.68.
			ship.CreateTechnologyItem(TechnologyType.SolarSails, 10);
			ship.CreateTechnologyItem(TechnologyType.GravitationalSails, 11);
			Assert.Equal(0.8f * 0.85f, ship.BonusPower, 4);
			// With the space folder broken, the power bonus falls back to 1 and the folder range
			// to 0; it is repaired so the later checks start from a working ship.
			ship.GetTechnology(TechnologyType.SpaceFolder).SetOutOfService();
			Assert.Equal(1f, ship.BonusPower);
			Assert.Equal(0, player.SpaceFolderRange);
			ship.GetTechnology(TechnologyType.SpaceFolder).SetWorking();

			// In slot 9 the interferometer gets no synergy and the range is 4 × 64; rebuilt in
			// slot 8 it gains the telescope synergy and 5 × 64.
			ship.CreateTechnologyItem(TechnologyType.Interferometer, 9);
			Assert.Equal(4 * 64, player.TelescopeRange);
			Assert.False(ship.GetTechnology(TechnologyType.Interferometer).ui.SynergyIcon.gameObject.activeSelf);
			ship.GetTechnology(TechnologyType.Interferometer).Destroy(false);
			ship.CreateTechnologyItem(TechnologyType.Interferometer, 8);
			Assert.Equal(5 * 64, player.TelescopeRange);
			Assert.True(ship.GetTechnology(TechnologyType.Interferometer).ui.SynergyIcon.gameObject.activeSelf);
			Assert.NotNull(ship.GetTechnology(TechnologyType.Telescope).ui.Synergy);
			// The first synergy also records an achievement key in PlayerPrefs.
			Assert.True(PlayerPrefs.HasKey("AchievementSynergie"));

			// Without a slot index the ship picks the slot itself; the expected capacity is 1.5 ×
			// 2 × 1.2 = 3.6.
			ship.CreateTechnologyItem(TechnologyType.PlanetaryExpansion);
			// It lands under the drill, whose synergy with it adds 1.2.
			Assert.Equal(1.5f * 2f * 1.2f, player.DrillCapacity, 4);
		}

		[Fact]
		public void SpecsCurvesGiveTheirStatedPoints()
		{
			NewGame();
			Specs specs = View.Instance.SpaceShipView.ui.Specs;
			// Power falls as its input grows (1 → 7, 3 → 1), ecosystem also falls (1.35 → 10, 2.35
			// → 8), and resistance rises (1 → 0, 15 → 10).
			Assert.Equal(7, specs.ComputePowerValue(1f));
			Assert.Equal(1, specs.ComputePowerValue(3f));
			Assert.Equal(10, specs.ComputeEcosystemValue(1.35f));
			Assert.Equal(8, specs.ComputeEcosystemValue(2.35f));
			Assert.Equal(0, specs.ComputeResistanceValue(1f));
			Assert.Equal(10, specs.ComputeResistanceValue(15f));
			Transform power = specs.transform.Find("Power");
			int lit = 0;
			// Children 1 to 10 of Power are the gauge segments, and child 0 is skipped; segments
			// in the no-problem colour must number the ship's computed power value.
			for (int i = 1; i <= 10; i++)
			{
				if (power.GetChild(i).GetComponent<UnityEngine.UI.Image>().color == RenderingReference.Instance.RenderingData.ColorNoProblem) lit++;
			}
			Assert.Equal(specs.ComputePowerValue(GameplayManager.Instance.Player.SpaceShip.GetPower()), lit);
		}

		[Fact]
		public void TheOptionsPopupRepairsScavengesAndShowsTheCosts()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			TechnologyItem drill = ship.GetTechnology(TechnologyType.Drill);
			drill.SetOutOfService();
			// A broken technology lights the HUD warning icon.
			Assert.True(MainView.Instance.ui.WarningIcon.gameObject.activeSelf);
			Type("click Canvas/HUD ShowSpaceShipView", "click " + Slots + "Slot20 Select");
			PopupTechnologyOptions options = View.Instance.PopupTechnologyOptions;
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("stateBroken"), options.ui.State.text);
			// With no iron and no omega in cargo, repair is disabled and the omega panel is
			// hidden.
			Assert.False(options.ui.RepareButton.interactable);
			Assert.False(options.ui.PanelRepairOmega.gameObject.activeSelf);

			ship.AddResource(ResourceType.Iron, 3);
			ship.AddResource(ResourceType.Omega, 1);
			// Show runs again so the popup rereads the cargo after the resources are added.
			options.Show(drill);
			Assert.True(options.ui.RepareButton.interactable);
			Assert.True(options.ui.PanelRepairOmega.gameObject.activeSelf);
			Type("click Canvas/Popups/PopupTechnologyOptions RepareTechnology");
			Assert.True(drill.IsWorking);
			// The repair spent 1 of the 3 iron.
			Assert.Equal(2, ship.GetResourceCount(ResourceType.Iron));
			Assert.False(MainView.Instance.ui.WarningIcon.gameObject.activeSelf);

			drill.SetOutOfService();
			options.Show(drill);
			// The omega repair uses up the single omega and records its achievement.
			options.RepareTechnologyWithOmega();
			Assert.True(drill.IsWorking);
			Assert.Equal(0, ship.GetResourceCount(ResourceType.Omega));
			Assert.True(PlayerPrefs.HasKey("AchievementRepairWithOmega"));

			options.Show(drill);
			// Scavenging only happens once the confirm popup is confirmed; it removes the drill
			// and returns 2 iron (2 → 4).
			options.ShowPopupConfirmScavangeTechnolgy();
			View.Instance.PopupConfirm.Confirm();
			Assert.Null(ship.GetTechnology(TechnologyType.Drill));
			Assert.Equal(4, ship.GetResourceCount(ResourceType.Iron));

			// The tooltip for a technology swaps the options panel for the required panel, which
			// names the technology stored under the key TE.
			options.ShowTooltip(TechnologyType.Interferometer);
			Assert.False(options.ui.PanelOptions.gameObject.activeSelf);
			Assert.True(options.ui.PanelRequired.gameObject.activeSelf);
			Assert.Equal(LanguageDictionary.Instance.GetTechnologyName("TE"), options.ui.Required.text);
		}

		[Fact]
		public void DestroyingMayLeaveABrokenSlotAndGivesTheScavengedResources()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			Type("click Canvas/HUD ShowSpaceShipView");
			bool brokenSeen = false, freeSeen = false;
			// Destroy has a random outcome, so the loop tries seeds until both a broken slot and a
			// free slot have been seen, giving up after seed 99.
			for (int seed = 1; seed < 100 && !(brokenSeen && freeSeen); seed++)
			{
				TechnologyItem item = ship.CreateTechnologyItem(TechnologyType.GeoScan, 11);
				// The seed is set after creating the item and just before Destroy, so that call's
				// outcome depends on it.
				Random.seed = seed;
				List<Result> results = item.Destroy(true);
				Assert.Equal("get", results[0].Action);
				// Scavenging the GeoScan always yields a get result named C;1 first, whichever way
				// the slot ends.
				Assert.Equal("C;1", results[0].ResultName);
				EmptySlot slot = ship.FindSlot(11);
				if (slot.transform.childCount > 0)
				{
					brokenSeen = true;
					Assert.NotNull(slot.transform.GetChild(0).GetComponent<BrokenSlotItem>());
					// A broken slot is repaired with 1 iron through the current empty slot, so
					// slot 11 is free for the next round.
					ship.AddResource(ResourceType.Iron, 1);
					GameplayManager.Instance.CurrentEmptySlot = slot;
					ship.RepairSlot();
				}
				else
				{
					freeSeen = true;
				}
				// One carbon is removed each round.
				ship.LoseResource(ResourceType.Carbon, 1);
			}
			Assert.True(brokenSeen && freeSeen);
		}

		[Fact]
		public void AWorkingEmbryoIsCreatedOnceAndKilledWhenItBreaks()
		{
			Player player = NewGame();
			SpaceShip ship = player.SpaceShip;
			TechnologyItem embryo = ship.CreateTechnologyItem(TechnologyType.Embryo);
			// Creating the technology registers exactly one embryo id, and recomputing bonuses
			// must not replace it.
			string id = ship.aliveEmbryoId;
			Assert.False(string.IsNullOrEmpty(id));
			Assert.Equal(new List<string> { id }, EmbryoManager.Instance.ListEmbyos);
			ship.ComputeBonus();
			Assert.Equal(id, ship.aliveEmbryoId);
			embryo.SetOutOfService();
			Assert.Null(ship.aliveEmbryoId);
			Assert.Empty(EmbryoManager.Instance.ListEmbyos);

			embryo.SetWorking();
			// The scavenge list is cleared so the destroy returns nothing; destroying a working
			// embryo still kills it.
			embryo.Technology.ToScavenge.Clear();
			embryo.Destroy(false);
			Assert.Null(ship.aliveEmbryoId);
			Assert.Empty(EmbryoManager.Instance.ListEmbyos);
		}
	}
}
