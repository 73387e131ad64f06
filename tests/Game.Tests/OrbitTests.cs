/*
 * Drives the orbital views end to end. Each test starts a fresh game, warps to star 2, opens the
 * solar system view and orbits one body picked by its list index. It then acts through Type
 * commands or direct calls, and checks views, popups, resources and counters. A Type command is a
 * "click" with an object path and method, a "wait" in seconds, or a "screen" dump. Orbit stores
 * the player in _player, which OrbitBody reads, so OrbitBody works only after Orbit has run. Popup
 * checks read the first PopupMessage under the modal panel, so a popup left open would be read in
 * place of a later one.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.UI2.Presenter.Gameplay;
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class OrbitTests : GameTest
	{
		/// <summary>
		/// Set by Orbit and read by OrbitBody. xUnit builds a new instance for each test, so no
		/// test sees another test's player.
		/// </summary>
		Player _player;

		/// <summary>A new game at star 2 (a rocky, a gas and a rocky planet), orbiting the given body.</summary>
		Player Orbit(int index, int seed = 1234)
		{
			// The fixed default seed gives the same galaxy on every run. The index-based picks and
			// the casts in the tests depend on that.
			_player = NewGame(seed: seed);
			_player.Warp("forward", "2");
			Type("click Canvas/HUD ShowSolarSystemView");
			// The tests treat index 0 as the star, cast to StarInfo. They treat 1 and 2 as
			// planets, cast to PlanetInfo, which open the rocky and gas views.
			OrbitBody(_player.CurrentStar.ListSpatialObjectInfos[index]);
			return _player;
		}

		void OrbitBody(SpatialObjectInfo info)
		{
			// Set first because the tests later read the orbited body back from
			// SelectedSpatialObjectInfo.
			_player.SelectedSpatialObjectInfo = info;
			SolarSystemView.Instance.ChooseOrbitSpatialObject();
		}

		string PopupText()
		{
			// Throws a NullReferenceException when no message popup is open, since
			// GetComponentInChildren then returns null.
			return View.Instance.ModalPanelPopup.GetComponentInChildren<PopupMessage>().Text.text;
		}

		[Fact]
		public void OrbitingAStarShowsItsButtonsBackgroundAndShipColour()
		{
			// Orbiting the star also unlocks an achievement, which is checked below through its
			// PlayerPrefs key.
			Player player = Orbit(0);
			OrbitalViewStar star = View.Instance.OrbitalStarView.GetComponent<OrbitalViewStar>();
			// Looks up the configured solar system by the current star's type, to compare its
			// background and ship colour.
			SolarSystem system = Data.Instance.SolarSystems.Find(s => s.Type == player.CurrentStar.Type);
			Assert.True(star.ui.Panel.IsVisible);
			Assert.False(star.ui.ButtonDeathSeed.gameObject.activeSelf);
			Assert.Same(system.Orbit.Reference, View.Instance.Background.sprite);
			Assert.Equal(system.ColorStartShip, View.Instance.CurrentMiniSpaceShip.color);
			Assert.True(PlayerPrefs.HasKey("AchievementOrbitAStar"));
			// Going back to the solar system view is expected to reset the mini ship colour to
			// white.
			Type("click Canvas/HUD ShowSolarSystemView");
			Assert.Equal(Color.white, View.Instance.CurrentMiniSpaceShip.color);
		}

		[Fact]
		public void DeathSeedNeedsAnOmegaThenTurnsTheStarIntoABlackHole()
		{
			Player player = Orbit(0);
			// The death seed item is given first, so the Omega is the only missing requirement.
			player.SpaceShip.CreateTechnologyItem(TechnologyType.DeathSeed);
			Type("click Canvas/OrbitalStarView PlantDeathSeed");
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"), PopupText());
			// Closing the popup and waiting clears it, so the next popup check cannot read this
			// one.
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");

			player.SpaceShip.AddResource(ResourceType.Omega, 1);
			// With one Omega, planting asks for confirmation. Confirming spends the Omega, counts
			// one destroyed star and switches to the black hole view.
			Type("click Canvas/OrbitalStarView PlantDeathSeed", "click Canvas/Popups/PopupConfirm Confirm");
			Assert.False(player.HasResource(ResourceType.Omega));
			Assert.Equal(1, player.CountStarsDestroyed);
			Assert.Equal(SolarSystemType.BlackHole, player.CurrentStar.Type);
			Assert.Equal(View.Instance.OrbitalBlackHoleView.transform, View.Instance.CurrentView);
		}

		[Fact]
		public void DeathSeedOnTheBlueObjectiveIsTheBlueEnding()
		{
			Player player = Orbit(0);
			// Marking the star as the blue objective turns the same confirmation into the blue
			// ending.
			player.CurrentStar.IsBlueObjective = true;
			player.SpaceShip.AddResource(ResourceType.Omega, 1);
			View.Instance.OrbitalStarView.GetComponent<OrbitalViewStar>().PlantDeathSeed();
			View.Instance.PopupConfirm.Confirm();
			Assert.Equal("BlueEnding(Clone)", View.Instance.CurrentView.name);

			// Closing the ending view is expected to record GameOver as BlueEnding and show the
			// game over view.
			Type("click Canvas/BlueEnding(Clone) Close");
			Assert.Equal(GameOverType.BlueEnding, player.GameOver);
			Assert.Equal("GameOver(Clone)", View.Instance.CurrentView.name);
		}

		[Fact]
		public void WormholeJumpSpendsAnOmegaIntoBlackHoleModeOrTheRedEnding()
		{
			Player player = Orbit(0);
			// Turning the star into a black hole and orbiting index 0 again brings up the black
			// hole view without planting a seed.
			player.CurrentStar.Type = SolarSystemType.BlackHole;
			OrbitBody(player.CurrentStar.ListSpatialObjectInfos[0]);
			OrbitalViewBlackHole blackHole = View.Instance.OrbitalBlackHoleView.GetComponent<OrbitalViewBlackHole>();
			// The wormhole button starts hidden, so EnterBlackHole is called directly.
			Assert.False(blackHole.ui.ButtonWormhole.gameObject.activeSelf);
			blackHole.EnterBlackHole();
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"), PopupText());

			// Two Omegas are added. The first jump spends one, and the later EnterBlackHole call
			// still has Omega to use.
			player.SpaceShip.AddResource(ResourceType.Omega, 2);
			blackHole.EnterBlackHole();
			Assert.Equal(1, player.CountWormholeJumps);
			Assert.True(GameplayManager.Instance.IsInBlackHoleMode);
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);
			// Black hole mode is expected to give the fuel icon and the star sprite the invert
			// material, and to draw the fuel text black.
			Assert.Same(RenderingReference.Instance.RenderingData.InvertCurrentImageColor, MainView.Instance.ui.FuelIcon.material);
			Assert.Same(RenderingReference.Instance.RenderingData.InvertCurrentImageColor, player.CurrentStar.Sprite.material);
			Assert.Equal(Color.black, MainView.Instance.ui.FuelText.color);

			// Putting the current star on the green objective is not enough for the red ending.
			// IsLegacyRedViewed must also be set, and one more Omega given.
			player.CurrentStar.Index = GameplayManager.Instance.PositionGreenObjective;
			blackHole.EnterBlackHole();
			Assert.False(player.IsRedEnding);
			player.IsLegacyRedViewed = true;
			player.SpaceShip.AddResource(ResourceType.Omega, 1);
			blackHole.EnterBlackHole();
			Assert.True(player.IsRedEnding);
			Assert.Equal("RedEnding(Clone)", View.Instance.CurrentView.name);
			// The red ending puts the Earth rendering on the planet surface.
			Assert.Same(RenderingReference.Instance.RenderingData.RenderingEarth.InSolarSystem, View.Instance.PlanetSurface.GetComponent<Renderer>().material);
		}

		[Fact]
		public void RockyOrbitShowsItsPlanetAndTheLifeSeedTerraformsIt()
		{
			Player player = Orbit(1);
			// Orbit(1) leaves the rocky planet selected. The cast throws if the seed puts another
			// kind of body at that index.
			PlanetInfo planet = (PlanetInfo)player.SelectedSpatialObjectInfo;
			OrbitalViewRocky rocky = View.Instance.OrbitalRockyView.GetComponent<OrbitalViewRocky>();
			Assert.Same(PlanetTexture.Instance.GetRendering(PlanetType.Rocky, planet.IndexRendering).InSolarSystem, View.Instance.PlanetSurface.GetComponent<Renderer>().material);
			Assert.Equal(SolarSystemView.Instance.ui.Star.uiStar.Light.color, View.Instance.OrbitalView.Find("FrontLight").GetComponent<Light>().color);
			Assert.True(View.Instance.CameraOrbital.gameObject.activeSelf);
			// The life seed button starts hidden, so PlantLifeSeed is called directly.
			Assert.False(rocky.ui.ButtonLifeSeed.gameObject.activeSelf);

			rocky.PlantLifeSeed();
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"), PopupText());
			player.SpaceShip.AddResource(ResourceType.Omega, 1);
			rocky.PlantLifeSeed();
			// The seed is set between asking and confirming, so any random draw made on confirming
			// starts from a known state. The expected IndexRendering of 2 relies on this.
			Random.seed = 99;
			View.Instance.PopupConfirm.Confirm();
			Assert.Equal(2, planet.IndexRendering);
			Assert.Equal(SpatialObjectType.GardenPlanet, planet.Type);
			Assert.Equal(1, player.CountPlanetsTerraformed);
			Assert.Equal("Planet_Terraformation", rocky.ui.PlanetAnimator.LastPlayed);
			// After two seconds the terraforming has finished, and the garden view and the clouds
			// are active.
			Type("wait 2");
			Assert.True(View.Instance.OrbitalGardenView.gameObject.activeSelf);
			Assert.True(View.Instance.PlanetClouds.gameObject.activeSelf);
		}

		[Fact]
		public void GasOrbitKeepsTheSurfaceTurnWhenBackFromTheResourcesFound()
		{
			Player player = Orbit(2);
			PlanetInfo planet = (PlanetInfo)player.SelectedSpatialObjectInfo;
			// Rings are shown exactly when the planet's ring id is above zero. For example, id 0
			// must leave them hidden.
			Assert.Equal(planet.GetRingId() > 0, View.Instance.PlanetRings.gameObject.activeSelf);
			Type("click Canvas/OrbitalView/OrbitalGasView ShowPopupProbe", "click Canvas/ProbeView LaunchProbe");
			// The surface is turned while the resources found view is up. This shows that
			// returning keeps the turn instead of resetting it.
			View.Instance.PlanetSurface.rotation = Quaternion.Euler(0, 0, 33);
			Type("click Canvas/ResourceFoundView HideResourceFoundView", "wait 0.6");
			Assert.Equal(View.Instance.OrbitalView, View.Instance.CurrentView);
			// Compared to one decimal place, because euler angles read back from a quaternion are
			// not exact.
			Assert.Equal(33f, View.Instance.PlanetSurface.rotation.eulerAngles.z, 1);
		}

		[Fact]
		public void LandingNeedsTheReactorAndPaysOrAsksTheLastChance()
		{
			Player player = Orbit(1);
			OrbitalViewRocky rocky = View.Instance.OrbitalRockyView.GetComponent<OrbitalViewRocky>();
			// With the reactor out of service, asking to land shows a popup that names the
			// reactor.
			player.SpaceShip.GetTechnology(TechnologyType.InterplanetaryReactor).SetOutOfService();
			Type("click Canvas/OrbitalView/OrbitalRockyView ShowPopupLand");
			Assert.Contains(LanguageDictionary.Instance.GetTechnologyName("IR"), PopupText());
			// The panel is hidden by hand, to show that closing the popup makes it visible again.
			rocky.ui.Panel.Hide();
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");
			Assert.True(rocky.ui.Panel.IsVisible);

			player.SpaceShip.GetTechnology(TechnologyType.InterplanetaryReactor).SetWorking();
			Type("click Canvas/OrbitalView/OrbitalRockyView ShowPopupLand");
			int cost = GameplayManager.Instance.ComputeFuelConsumptionLandOnRocky();
			Assert.Equal(cost.ToString(), rocky.ui.FuelText.text);
			Assert.False(((PopupLand)rocky.ui.PopupLanding).ui.HullText.gameObject.activeSelf);
			Type("click Canvas/OrbitalView/OrbitalRockyView/PopupLanding Land");
			// Fuel after landing is the new game's 100, less the travel to the planet, less the
			// landing cost. For example, travel 3 and cost 5 leave 92.
			Assert.Equal(100 - GameplayManager.Instance.ComputeFuelConsumptionTravelToSpatialObject() - cost, player.Fuel);
			Assert.Equal(View.Instance.LandView, View.Instance.CurrentView);
			Assert.False(rocky.ui.PopupLanding.gameObject.activeSelf);

			// With no fuel, landing from the popup asks for the last chance instead. A direct Land
			// call is expected to leave fuel at zero.
			player.Fuel = 0;
			rocky.ui.PopupLanding.Show();
			((PopupLand)rocky.ui.PopupLanding).Land();
			Assert.True(View.Instance.PopupLastChance.IsVisible);
			rocky.Land();
			Assert.Equal(0, player.Fuel);
		}

		[Fact]
		public void DoActionWithTechnologyActsOrSaysWhyNot()
		{
			// No orbit is needed. The new game's ship has a working Drill and no GeoScan, which
			// gives one case of each outcome.
			Player player = NewGame();
			int done = 0, closed = 0;
			GameplayManager.Instance.DoActionWithTechnology(TechnologyType.Drill, () => done++, () => closed++);
			Assert.Equal(1, done);
			GameplayManager.Instance.DoActionWithTechnology(TechnologyType.GeoScan, () => done++, () => closed++);
			// A missing technology gives the isMissing text, formatted with the technology's name.
			Assert.Equal(string.Format(LanguageDictionary.Instance.GetInterfaceDesc("isMissing"), LanguageDictionary.Instance.GetTechnologyName("GEO")), PopupText());
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");
			player.SpaceShip.GetTechnology(TechnologyType.Drill).SetOutOfService();
			GameplayManager.Instance.DoActionWithTechnology(TechnologyType.Drill, () => done++, () => closed++);
			Assert.Equal(string.Format(LanguageDictionary.Instance.GetInterfaceDesc("isBroken"), LanguageDictionary.Instance.GetTechnologyName("DR")), PopupText());
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");
			// The action ran only for the working Drill. Each of the two refusals called the
			// second callback once.
			Assert.Equal(1, done);
			Assert.Equal(2, closed);
		}

		[Fact]
		public void ProbingAStarSpendsTheDepthInFuelAndShowsTheResourcesFound()
		{
			Player player = Orbit(0);
			StarInfo star = (StarInfo)player.SelectedSpatialObjectInfo;
			// A single known stack of 60 tons makes the found amount computable.
			star.ListResourceQuantity = new List<ResourceQuantity> { new ResourceQuantity(ResourceType.Hydrogen, 60) };
			int fuel = player.Fuel;
			Type("click Canvas/OrbitalStarView ShowPopupProbe");
			PopupProbe popup = View.Instance.ProbeView.PopupProbe;
			Assert.True(popup.IsVisible);
			// The slider maximum is 10 here. Two Add clicks are expected to end at 7, shown as 7
			// fuel with the warning colour.
			Assert.Equal(10, popup.ui.Slider.maxValue);
			Type("click Canvas/ProbeView/PopupProbe Add", "click Canvas/ProbeView/PopupProbe Add");
			Assert.Equal(7, popup.ui.Slider.value);
			Assert.Equal("7", popup.ui.FuelText.text);
			Assert.Equal(RenderingReference.Instance.RenderingData.ColorWarning, popup.ui.SlideBar.color);

			Type("click Canvas/ProbeView LaunchProbe");
			// The probe costs fuel equal to its depth, 7 here, and that depth becomes LevelMine.
			Assert.Equal(fuel - 7, player.Fuel);
			Assert.Equal(7, GameplayManager.Instance.LevelMine);
			Assert.Equal(View.Instance.ResourceFoundView.transform, View.Instance.CurrentView);
			Assert.True(PlayerPrefs.HasKey("AchievementProbeAStarForFuel"));
			int found = 0;
			foreach (ResourceItem item in View.Instance.ResourceFoundView.ui.EmptySlots.GetComponentsInChildren<ResourceItem>())
			{
				Assert.InRange(item.Tons, 1, 20);
				found += item.Tons;
			}
			// Found tons are the stack's tons times the depth over ten, with integer division and
			// at least 1: 60 * 7 / 10 = 42. They are spread over items of 1 to 20 tons each.
			Assert.Equal(Mathf.Max(60 * 7 / 10, 1), found);
			// The star keeps the rest: 60 - 42 = 18.
			Assert.Equal(60 - found, star.ListResourceQuantity[0].Tons);

			Type("click Canvas/ResourceFoundView HideResourceFoundView", "wait 0.6");
			Assert.Equal(View.Instance.OrbitalStarView.transform, View.Instance.CurrentView);
			// Inactive children are counted too, so the slots must really be emptied, not just
			// hidden.
			Assert.Equal(0, View.Instance.ResourceFoundView.ui.EmptySlots.GetComponentsInChildren<ResourceItem>(true).Length);
		}

		[Fact]
		public void AFoundStackPlacedIntoTheCargoStaysAfterTheFoundViewCloses()
		{
			Player player = Orbit(0);
			((StarInfo)player.SelectedSpatialObjectInfo).ListResourceQuantity = new List<ResourceQuantity> { new ResourceQuantity(ResourceType.Hydrogen, 60) };
			Type("click Canvas/OrbitalStarView ShowPopupProbe", "click Canvas/ProbeView LaunchProbe");
			// The first found stack is kept in a variable, so it can be compared after it moves
			// into the cargo.
			ResourceItem found = View.Instance.ResourceFoundView.ui.EmptySlots.GetChild(0).GetComponentInChildren<ResourceItem>();
			int tons = found.Tons;
			// Selecting the found slot and then cargo Slot11 moves the stack into the ship. The
			// test expects it in the slot that FindSlot(5) returns.
			Type("click Canvas/ResourceFoundView/EmptySlots/FoundSlot0 Select", "click Canvas/SpaceShipView/SpaceShip/Nomad(Clone)/Cargo/Slots/Slot11 Select");
			Assert.Same(found, player.SpaceShip.FindSlot(5).Item);
			Assert.Null(GameplayManager.Instance.SelectedResourceItem);
			Assert.False(View.Instance.PopupSplitOrDrop.IsVisible);

			Type("click Canvas/ResourceFoundView HideResourceFoundView", "wait 0.6");
			// Unity's overloaded == is used rather than Assert.NotNull, so a stack destroyed when
			// the found view closes would fail here.
			Assert.True(found != null);
			Assert.Equal(tons, player.SpaceShip.GetResourceCount(ResourceType.Hydrogen));
		}

		[Fact]
		public void ProbeAndDrillRefuseDryBodiesAndDepthZeroAndCapTheDepthAtTheFuel()
		{
			Player player = Orbit(1);
			PlanetInfo planet = (PlanetInfo)player.SelectedSpatialObjectInfo;
			// An empty resource list counts as a dry planet.
			planet.ListResourceQuantity = new List<ResourceQuantity>();
			// The null is cast to pick the Panel overload of ShowPopupDrill.
			View.Instance.DrillView.ShowPopupDrill((Panel)null);
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("planetDry"), PopupText());
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");

			planet.ListResourceQuantity.Add(new ResourceQuantity(ResourceType.Iron, 30));
			// With fuel 4 the depth slider is capped at 4 and starts there, since each level of
			// depth costs one fuel.
			player.Fuel = 4;
			View.Instance.DrillView.ShowPopupDrill((Panel)null);
			Slider slider = View.Instance.DrillView.ui.PopupDrill.ui.Slider;
			Assert.Equal(4, slider.maxValue);
			Assert.Equal(4, slider.value);
			// A depth of zero is refused without spending any fuel.
			slider.value = 0;
			View.Instance.DrillView.Drill();
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("mineErrorDepth0"), PopupText());
			Assert.Equal(4, player.Fuel);
		}

		[Fact]
		public void DrillingTheLandedPlanetGivesResourcesAndADrillAgainAction()
		{
			Player player = Orbit(1);
			PlanetInfo planet = (PlanetInfo)player.SelectedSpatialObjectInfo;
			planet.ListResourceQuantity = new List<ResourceQuantity> { new ResourceQuantity(ResourceType.Iron, 30) };
			// The land view is made current first, so opening the drill popup from it hides its
			// panel.
			View.Instance.LandView.GetComponent<ViewConfiguration>().ChangeView();
			Type("click Canvas/DrillView ShowPopupDrill Canvas/LandView/Panel");
			Assert.False(View.Instance.LandView.Find("Panel").gameObject.activeSelf);
			Type("click Canvas/DrillView Drill");
			Assert.Equal(5, GameplayManager.Instance.LevelMine);
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("drill"), View.Instance.ResourceFoundView.ui.TextActionButton.text);
			// Removed tons are the stack's tons times the depth, divided by ten over the drill
			// capacity, and at least 1. With capacity 1: 30 * 5 / 10 = 15.
			Assert.Equal(Mathf.Max((int)(30 * 5 / (10f / player.DrillCapacity)), 1), 30 - planet.ListResourceQuantity[0].Tons);
			// The found view's second action, labelled drill, reopens the drill popup.
			Type("click Canvas/ResourceFoundView SecondAction");
			Assert.True(View.Instance.DrillView.ui.PopupDrill.IsVisible);
			Type("click Canvas/DrillView HidePopupDrill", "click Canvas/ResourceFoundView HideResourceFoundView", "wait 0.6");
			Assert.Equal(View.Instance.LandView, View.Instance.CurrentView);
			// The screen dump of the land view must still list its drill button.
			Assert.Contains("ButtonDrill", Type("screen Canvas/LandView"));
		}

		[Fact]
		public void MiningDeepMayBreakOrDestroyTheProbeOrFindSomethingExtraordinary()
		{
			Player player = Orbit(1);
			PlanetInfo planet = (PlanetInfo)player.SelectedSpatialObjectInfo;
			GameplayManager gameplay = GameplayManager.Instance;
			// At depth 3, seeds 1 to 59 must never raise a popup, so shallow searches never break
			// the probe in these runs.
			for (int seed = 1; seed < 60; seed++)
			{
				planet.ListResourceQuantity = new List<ResourceQuantity> { new ResourceQuantity(ResourceType.Gold, 40) };
				Random.seed = seed;
				gameplay.SearchResource(3);
				Assert.Null(View.Instance.ModalPanelPopup.GetComponentInChildren<PopupMessage>());
			}
			bool broken = false, destroyed = false, extraordinary = false;
			// At depth 10, seeds are tried up to 199 until each of the three outcome popups has
			// been seen at least once.
			for (int seed = 1; seed < 200 && !(broken && destroyed && extraordinary); seed++)
			{
				// Resources are reset every round, so earlier draws cannot empty the planet.
				planet.ListResourceQuantity = new List<ResourceQuantity> { new ResourceQuantity(ResourceType.Iron, 40) };
				Random.seed = seed;
				gameplay.SearchResource(10);
				PopupMessage popup = View.Instance.ModalPanelPopup.GetComponentInChildren<PopupMessage>();
				if (popup == null)
				{
					continue;
				}
				string text = popup.Text.text;
				broken |= text == LanguageDictionary.Instance.GetInterfaceDesc("mineDrillBroken");
				destroyed |= text == LanguageDictionary.Instance.GetInterfaceDesc("mineDrillDestroyed");
				extraordinary |= text == LanguageDictionary.Instance.GetInterfaceDesc("mineDrillExtraordinary");
				// Unity destroys objects at the end of the frame. The popup is detached first, or
				// the next GetComponentInChildren would still find it.
				popup.transform.SetParent(null);
				Object.Destroy(popup.gameObject);
			}
			Assert.True(broken && destroyed && extraordinary);

			planet.ListResourceQuantity = new List<ResourceQuantity> { new ResourceQuantity(ResourceType.Gold, 40) };
			// Seed 5 at depth 10 on a gold stack is expected to unlock the gold achievement.
			Random.seed = 5;
			gameplay.SearchResource(10);
			Assert.True(PlayerPrefs.HasKey("AchievementGetGold"));
		}
	}
}
