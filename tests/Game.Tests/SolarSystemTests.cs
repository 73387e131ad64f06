/*
 * Drives the solar system screen through typed commands and direct calls. It checks that the star
 * and its bodies are drawn, and that selecting a body updates the player's selection, highlight
 * and popup. It also checks that choosing an orbit charges the trip and opens the view that
 * matches the body. Each test starts from AtStarTwo, so the child indices used below refer to the
 * order of that system's bodies.
 */
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.UI2.Presenter.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class SolarSystemTests : GameTest
	{
		/// <summary>A new game moved to star 2, whose system is a rocky, a gas and a rocky planet.</summary>
		Player AtStarTwo()
		{
			// The HUD click opens the system view, so the bodies exist as children of
			// SpatialObjects before any test reads them.
			Player player = NewGame();
			player.Warp("forward", "2");
			Type("click Canvas/HUD ShowSolarSystemView");
			return player;
		}

		[Fact]
		public void SolarSystemViewShowsTheStarAndItsBodies()
		{
			Player player = AtStarTwo();
			string screen = Type("screen Canvas/SolarSystemView");
			Assert.Contains("Star", screen);
			Assert.Equal(3, View.Instance.SolarSystemView.ui.SpatialObjects.childCount);
			SOPlanet gas = View.Instance.SolarSystemView.ui.SpatialObjects.GetChild(1).GetComponent<SOPlanet>();
			// Child 1 pairs with info 2 because info 0 is the star itself, which opens the star
			// view further down and is not among these children.
			Assert.Same(player.CurrentStar.ListSpatialObjectInfos[2], gas.Info);
			PlanetInfo info = (PlanetInfo)gas.Info;
			// Assert.Same demands the very material held for the gas type at this planet's
			// rendering index, not an equal copy.
			Assert.Same(PlanetTexture.Instance.GetRendering(PlanetType.Gas, info.IndexRendering).InSolarSystem, gas.uiPlanet.PlanetSurface.GetComponent<Renderer>().material);
			// The light colour is looked up by matching the current star's type against the solar
			// system data entries.
			Assert.Equal(Data.Instance.SolarSystems.Find(s => s.Type == player.CurrentStar.Type).MainColor, SolarSystemView.Instance.ui.Star.uiStar.Light.color);
		}

		[Fact]
		public void SelectingABodyShowsItsPopupAndMovesTheHighlight()
		{
			Player player = AtStarTwo();
			Transform bodies = View.Instance.SolarSystemView.ui.SpatialObjects;
			// The click path is built from the child's runtime name, since the command addresses
			// objects by path.
			Type("click Canvas/SolarSystemView/SpatialObjects/" + bodies.GetChild(1).name + " Select");
			SpatialObject gas = bodies.GetChild(1).GetComponent<SpatialObject>();
			Assert.Same(gas.Info, player.SelectedSpatialObjectInfo);
			Assert.True(gas.ui.Selection.GetBool("Selected"));
			string popup = Type("screen Canvas/SolarSystemView/PopupPlace/PopupSpatialObject");
			Assert.Contains(LanguageDictionary.Instance.GetValue("interface", "gaseous"), popup);
			// The popup shows the fuel cost of reaching the selected body in quotes, using the
			// same computation the trip charges.
			Assert.Contains("Fuel \"" + GameplayManager.Instance.ComputeFuelConsumptionTravelToSpatialObject() + "\"", popup);
			Assert.Contains("HullWarning", popup);

			// Selecting gas and then rocky checks that the highlight moves: only the latest
			// selection keeps its Selected flag.
			gas.Select();
			SpatialObject rocky = bodies.GetChild(0).GetComponent<SpatialObject>();
			rocky.Select();
			Assert.False(gas.ui.Selection.GetBool("Selected"));
			Assert.True(rocky.ui.Selection.GetBool("Selected"));
			// The wait lets the popup refresh for the rocky planet, which carries no hull warning,
			// before its text is read.
			Assert.DoesNotContain("HullWarning", Type("wait 0.1", "screen Canvas/SolarSystemView/PopupPlace/PopupSpatialObject"));
		}

		[Fact]
		public void ABodysDescriptionShowsItsAlienWordUntilItIsLearnt()
		{
			Player player = AtStarTwo();
			// Info 1 backs child 0, so this turns the first drawn body into a garden planet before
			// it is selected.
			player.CurrentStar.ListSpatialObjectInfos[1].Type = SpatialObjectType.GardenPlanet;
			View.Instance.SolarSystemView.ui.SpatialObjects.GetChild(0).GetComponent<SpatialObject>().Select();
			PopupSpatialObject popup = View.Instance.SolarSystemView.ui.PopupSpatialObject;
			Assert.EndsWith(" kelu.", popup.ui.SpaceObjectDescription.text);
			player.Learn("word", "kelu");
			// Show is called again so the description is rebuilt once the word is known.
			popup.Show();
			Type("wait 0.1");
			Assert.EndsWith(" water.", popup.ui.SpaceObjectDescription.text);
		}

		[Fact]
		public void OrbitingAnotherBodyPaysTheTripAndOpensItsOrbit()
		{
			Player player = AtStarTwo();
			SpatialObject gas = View.Instance.SolarSystemView.ui.SpatialObjects.GetChild(1).GetComponent<SpatialObject>();
			gas.Select();
			// Both expected totals are computed while the gas planet is selected and before the
			// trip, because the consumption depends on the chosen target.
			int fuel = player.Fuel - GameplayManager.Instance.ComputeFuelConsumptionTravelToSpatialObject();
			int oxygen = player.Oxygen - GameplayManager.Instance.ComputeOxygenConsumptionTravelToSpatialObject();
			Type("click Canvas/SolarSystemView ChooseOrbitSpatialObject");
			Assert.Equal(fuel, player.Fuel);
			Assert.Equal(oxygen, player.Oxygen);
			Assert.True(player.Hull < 100);
			Assert.Equal(gas.Info.Index, player.IndexOrbitSpatialObject);
			Assert.Equal(View.Instance.OrbitalView, View.Instance.CurrentView);
			Assert.True(View.Instance.OrbitalGasView.gameObject.activeSelf);
			Assert.False(View.Instance.OrbitalRockyView.gameObject.activeSelf);

			// Selecting the body already orbited must not charge again: fuel and hull stay as they
			// are and the orbital view stays current.
			int hull = player.Hull;
			Type("click Canvas/HUD ShowSolarSystemView");
			gas = View.Instance.SolarSystemView.ui.SpatialObjects.GetChild(1).GetComponent<SpatialObject>();
			gas.Select();
			Assert.Equal(View.Instance.OrbitalView, View.Instance.CurrentView);
			Assert.Equal(fuel, player.Fuel);
			Assert.Equal(hull, player.Hull);
		}

		[Fact]
		public void EachBodyOpensTheViewThatFitsIt()
		{
			Player player = AtStarTwo();
			SolarSystemView view = View.Instance.SolarSystemView;
			// Info 0 is the star, so orbiting it opens the star view.
			player.SelectedSpatialObjectInfo = player.CurrentStar.ListSpatialObjectInfos[0];
			view.ChooseOrbitSpatialObject();
			Assert.Equal(View.Instance.OrbitalStarView.transform, View.Instance.CurrentView);

			SpaceStationInfo station = new SpaceStationInfo();
			station.TypeJauge = SpaceShipResourceType.Fuel;
			player.CurrentStar.AddSpatialObjectInfo(station);
			// Fuel is lowered by 50 first so the fuel station's refill back to 100 can be seen.
			GameplayManager.Instance.ChangeFuel(-50);
			player.SelectedSpatialObjectInfo = station;
			view.ChooseOrbitSpatialObject();
			Assert.Equal(View.Instance.SpaceStationView, View.Instance.CurrentView);
			Assert.Equal(100, player.Fuel);

			// The legacy station shows its one-off scene on the first choice, marks it viewed, and
			// opens the normal station view on the second.
			SpaceStationInfo legacy = new SpaceStationInfo();
			legacy.Type = SpatialObjectType.SpaceStationLegacy;
			player.CurrentStar.AddSpatialObjectInfo(legacy);
			player.SelectedSpatialObjectInfo = legacy;
			view.ChooseOrbitSpatialObject();
			Assert.True(player.IsLegacyRedViewed);
			Assert.Equal("LegacyRed(Clone)", View.Instance.CurrentView.name);
			view.ChooseOrbitSpatialObject();
			Assert.Equal(View.Instance.SpaceStationView, View.Instance.CurrentView);

			// With the star turned into a black hole, the same info 0 opens the black hole view
			// instead.
			player.CurrentStar.Type = SolarSystemType.BlackHole;
			player.SelectedSpatialObjectInfo = player.CurrentStar.ListSpatialObjectInfos[0];
			view.ChooseOrbitSpatialObject();
			Assert.Equal(View.Instance.OrbitalBlackHoleView.transform, View.Instance.CurrentView);
		}
	}
}
