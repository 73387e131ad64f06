/*
 * Plays the galaxy map through host commands and direct calls on the GalaxyView, GameplayManager
 * and Star singletons, each test starting from NewGame. Light and ByDistance rank stars by scaled
 * distance from the current star. Tests pick the nearest star this way and derive fuel, oxygen and
 * range values from the same distance the assertions check. Click turns a star's object name into
 * the host's click command. Several tests change player ranges or DebugMode flags partway through,
 * so the order of steps inside each test matters.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.UI2.Presenter.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GalaxyTests : GameTest
	{
		/// <summary>
		/// Multiplies the plain distance between two anchored positions by 1.1275.
		/// RangesDecideAtTheirBoundary divides the same factor back out for the telescope circle.
		/// Travel costs divide the result by 64.
		/// </summary>
		static float Light(Star a, Star b)
		{
			return 1.1275f * Vector3.Distance(a.RectTransform.anchoredPosition, b.RectTransform.anchoredPosition);
		}

		/// <summary>The nearest stars to the current one, nearest first.</summary>
		static List<Star> ByDistance(Player player)
		{
			// FindAll returns a new list without the current star, so index 0 is the nearest other
			// star and sorting leaves GalaxyView's own list untouched.
			List<Star> stars = GalaxyView.Instance.Stars.FindAll(s => s != player.CurrentStar);
			// List.Sort is not stable, so two stars at exactly the same distance may come out in
			// either order.
			stars.Sort((a, b) => Light(a, player.CurrentStar).CompareTo(Light(b, player.CurrentStar)));
			return stars;
		}

		string Click(Star star)
		{
			// The star's GameObject name sits under the Stars container, and onClick names the
			// handler the host invokes; callers here ignore the printed text.
			return Type("click Canvas/GalaxyView/Moveable/Stars/" + star.name + " onClick");
		}

		[Fact]
		public void ClickingAStarInRangeSelectsItWithItsPopupAndScrollsTheMap()
		{
			Player player = NewGame();
			Star star = ByDistance(player)[0];
			Assert.Null(star.ListSpatialObjectInfos);
			Click(star);
			Assert.Same(star, player.SelectedStar);
			Assert.NotNull(star.ListSpatialObjectInfos);
			Assert.True(View.Instance.SelectedStarAnimator.GetBool("Selected"));
			Assert.True(GalaxyView.Instance.ui.PopupStar.IsVisible);
			Assert.True(GalaxyView.Instance.ui.ButtonTravel.gameObject.activeSelf);
			// Half a second lets the scroll finish. The map is then offset by the negated star
			// position, which centres it, and the scroll start time is back to -1.
			Type("wait 0.5");
			Assert.Equal(-(Vector3)star.RectTransform.anchoredPosition, View.Instance.GalaxyMoveable.localPosition);
			Assert.Equal(-1f, GalaxyView.Instance.StartTimeScrollingToStar);
			string popup = Type("screen Canvas/GalaxyView/PopupStar");
			// Matches the fuel cost of TravelPays. For example, a Light of 128 gives a distance of
			// 2, which is passed to the consumption formula.
			float distance = Light(star, player.CurrentStar) / 64f;
			Assert.Contains("Fuel \"" + GameplayManager.Instance.ComputeFuelConsumptionTravelToStar(distance) + "\"", popup);

			// NewGame lays stars out with non-decreasing distance from the origin, so the last one
			// is the farthest. Clicking it keeps the earlier selection but clears the popup, the
			// animator flag and the travel dots.
			Star far = GalaxyView.Instance.Stars[GalaxyView.Instance.Stars.Count - 1];
			Click(far);
			Assert.Same(star, player.SelectedStar);
			Assert.False(View.Instance.SelectedStarAnimator.GetBool("Selected"));
			Assert.False(GalaxyView.Instance.ui.PopupStar.IsVisible);
			Assert.Equal(0, GalaxyView.Instance.ui.Dots.childCount);
		}

		[Fact]
		public void RangesDecideAtTheirBoundary()
		{
			Player player = NewGame();
			Star star = ByDistance(player)[0];
			float distance = Light(star, player.CurrentStar);
			// The telescope range equals the distance exactly while the space folder range falls
			// 0.01 short. The popup therefore shows at the boundary but travel stays hidden.
			player.TelescopeRange = distance;
			player.SpaceFolderRange = distance - 0.01f;
			Click(star);
			Assert.True(GalaxyView.Instance.ui.PopupStar.IsVisible);
			Assert.False(GalaxyView.Instance.ui.ButtonTravel.gameObject.activeSelf);

			// With TravelOutsideSpaceFolder set, showing the popup again enables travel despite
			// the short fold range.
			DebugMode.Instance.TravelOutsideSpaceFolder = true;
			GalaxyView.Instance.ShowPopupStar(false, true);
			Assert.True(GalaxyView.Instance.ui.ButtonTravel.gameObject.activeSelf);

			// Resets the selection so the next click is judged fresh; with the telescope 0.01
			// short, the star is no longer selected.
			player.SelectedStar = player.CurrentStar;
			player.TelescopeRange = distance - 0.01f;
			Click(star);
			Assert.NotSame(star, player.SelectedStar);

			GalaxyView.Instance.UpdateTelescopeRange();
			// The circle's width is twice the range divided by 1.1275; for example, a range of
			// 112.75 gives 200. The comparison is to two decimals.
			Assert.Equal(2 * (distance - 0.01f) / 1.1275f, GalaxyView.Instance.ui.TelescopeRange.sizeDelta.x, 2);
		}

		[Fact]
		public void ClickingTheCurrentStarOpensItsSolarSystem()
		{
			Player player = NewGame();
			// Clicking the star that is already current opens its solar system view instead of
			// selecting it.
			Click(player.CurrentStar);
			Assert.Equal(View.Instance.SolarSystemView.transform, View.Instance.CurrentView);
			string screen = Type("screen Canvas/SolarSystemView");
			Assert.Contains("Star", screen);
		}

		[Fact]
		public void TravelPaysMakesTheStarCurrentAndOpensItsAdventure()
		{
			Player player = NewGame();
			Star star = ByDistance(player)[0];
			Click(star);
			// The expected gauges are computed from the starting 100 before travelling, because
			// afterwards this star is current and Light to it would be zero.
			float distance = Light(star, player.CurrentStar) / 64f;
			int fuel = 100 - GameplayManager.Instance.ComputeFuelConsumptionTravelToStar(distance);
			int oxygen = 100 - GameplayManager.Instance.ComputeOxygenConsumptionTravelToStar(distance);
			Type("click Canvas/GalaxyView Travel");
			Assert.Same(star, player.CurrentStar);
			Assert.Equal(fuel, player.Fuel);
			Assert.Equal(oxygen, player.Oxygen);
			Assert.True(star.IsVisited && star.IsExplored);
			Assert.Equal(1, player.CountVisitedStars);
			// The adventure may open on its choice popup or go straight to its result text, so
			// either one passes.
			Assert.True(View.Instance.AdventureView.ui.PopupAdventure.IsVisible || View.Instance.AdventureView.ui.PopupResultText.IsVisible);
			Assert.Equal(Data.Instance.SolarSystems.Find(s => s.Type == star.Type).Icon.Reference, star.Sprite.sprite);

			// With NoAdventure set, the second travel lands directly in the solar system view and
			// raises the visit count to 2.
			DebugMode.Instance.NoAdventure = true;
			player.SelectedStar = ByDistance(player)[0];
			Type("click Canvas/HUD ShowGalaxyView", "click Canvas/GalaxyView Travel");
			Assert.Equal("SolarSystemView", View.Instance.CurrentView.name);
			Assert.Equal(2, player.CountVisitedStars);
			Type("key Escape");
			Assert.True(MainView.Instance.ui.PausePanel.IsVisible);
		}

		[Fact]
		public void TheCutsceneStarsShowTheirViewOnceAndTheObjective()
		{
			Player player = NewGame();
			// NightBeaconGreen and FirstContactBlue are star indexes. Travelling to one plays its
			// cutscene view and marks it viewed.
			Star beacon = GalaxyView.Instance.Stars[GameplayManager.Instance.NightBeaconGreen];
			player.SelectedStar = beacon;
			Type("click Canvas/GalaxyView Travel");
			Assert.True(player.IsNightBeaconGreenViewed);
			Assert.True(GalaxyView.Instance.ui.GreenObjective.gameObject.activeSelf);
			Assert.Equal("NightBeaconGreen(Clone)", View.Instance.CurrentView.name);
			Type("click Canvas/NightBeaconGreen(Clone) Close");
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);

			player.SelectedStar = GalaxyView.Instance.Stars[GameplayManager.Instance.FirstContactBlue];
			Type("click Canvas/GalaxyView Travel");
			Assert.True(player.IsFirstContactBlueViewed);
			Assert.True(GameplayManager.Instance.IsBlueObjectiveVisible());
			Type("click Canvas/FirstContactBlue(Clone) Close");

			// A second trip to the beacon shows the modal popup instead of replaying the cutscene.
			player.SelectedStar = beacon;
			Type("click Canvas/HUD ShowGalaxyView", "click Canvas/GalaxyView Travel");
			Assert.True(View.Instance.ModalPanelPopup.IsVisible);
		}

		[Fact]
		public void WarpTakesTheMapToTheNewStarAndScrollsInTime()
		{
			Player player = NewGame();
			Star star = GalaxyView.Instance.Stars[40];
			// Warp moves the player to star 40 from its arguments. The map scroll is then started
			// by hand, is running until the wait, and ends centred on the star.
			player.Warp("forward", "40");
			Assert.Same(star, player.CurrentStar);
			GalaxyView.Instance.WarpToStarStart(star);
			Assert.NotEqual(-1f, GalaxyView.Instance.StartTimeScrollingToStar);
			Type("wait 1");
			Assert.Equal(-1f, GalaxyView.Instance.StartTimeScrollingToStar);
			Assert.Equal(-(Vector3)star.RectTransform.anchoredPosition, View.Instance.GalaxyMoveable.localPosition);
		}

		[Fact]
		public void MapZoomsAndShowsTheObjectives()
		{
			NewGame();
			// A scroll delta of 3 leaves the map scale at 1.3, checked to three decimals.
			GalaxyView.Instance.OnScroll(new UnityEngine.EventSystems.PointerEventData { scrollDelta = new Vector2(0, 3) });
			Assert.Equal(1.3f, View.Instance.GalaxyMoveable.localScale.x, 3);
			// The yellow marker is placed on the star at PositionYellowObjective and plays its
			// Show animation.
			GalaxyView.Instance.ShowYellowObjective(true);
			Transform marker = GalaxyView.Instance.ui.YellowObjective;
			Assert.Equal(GalaxyView.Instance.Stars[GameplayManager.Instance.PositionYellowObjective].RectTransform.anchoredPosition, marker.GetComponent<RectTransform>().anchoredPosition);
			Assert.Equal("Show", marker.GetComponent<Animator>().LastPlayed);
		}

		[Fact]
		public void BlackHolesTurnAndTakeTheInvertedMaterialInBlackHoleMode()
		{
			NewGame();
			Star star = GalaxyView.Instance.Stars[5];
			// Sets the type and the mode by hand before ShowStarSprite, which then applies the
			// inverted material and a rotation speed of 5; a second later the z angle has changed.
			star.Type = SolarSystemType.BlackHole;
			GameplayManager.Instance.IsInBlackHoleMode = true;
			star.ShowStarSprite();
			Assert.Equal(RenderingReference.Instance.RenderingData.InvertCurrentImageColor, star.Sprite.material);
			Assert.Equal(5f, star.Sprite.GetComponent<AutoRotate>().Speed);
			Quaternion before = star.Sprite.transform.rotation;
			Type("wait 1");
			Assert.NotEqual(before.eulerAngles.z, star.Sprite.transform.rotation.eulerAngles.z);
		}

		[Fact]
		public void SolarSystemIsGeneratedOnceWithIndexesAtTheirPlace()
		{
			NewGame();
			Star star = GalaxyView.Instance.Stars[9];
			star.CreateSolarSystem();
			List<SpatialObjectInfo> infos = star.ListSpatialObjectInfos;
			// A second call keeps the same list instance, so each star generates its system once.
			star.CreateSolarSystem();
			Assert.Same(infos, star.ListSpatialObjectInfos);
			for (int i = 0; i < infos.Count; i++)
			{
				Assert.Equal(i, infos[i].Index);
			}
			// Entry 0 is the star itself, followed by the other objects with Index equal to their
			// position.
			Assert.IsType<StarInfo>(infos[0]);
			Assert.Contains(infos, i => i.Type == SpatialObjectType.SpaceStation);
			List<float> sizes = new List<float>();
			// Stars 20 to 49 are pooled, so the check only needs one planet under 0.6 anywhere
			// among them.
			for (int s = 20; s < 50; s++)
			{
				GalaxyView.Instance.Stars[s].CreateSolarSystem();
				GalaxyView.Instance.Stars[s].ListSpatialObjectInfos.FindAll(i => i is PlanetInfo).ForEach(i => sizes.Add(((PlanetInfo)i).Size));
			}
			Assert.Contains(sizes, s => s < 0.6f);

			// Star 2's planet types follow the System2And3 composition in order.
			Star second = GalaxyView.Instance.Stars[2];
			second.CreateSolarSystem();
			Assert.Equal(Data.Instance.System2And3.Composition, second.ListSpatialObjectInfos.FindAll(i => i is PlanetInfo).ConvertAll(i => i.Type));

			Star eleventh = GalaxyView.Instance.Stars[11];
			eleventh.CreateSolarSystem();
			// Star 11 holds an abandoned ship that is not a Nomad and carries 100 fuel.
			AbandonnedSpaceShipInfo ship = eleventh.GetSpatialObjectInfo<AbandonnedSpaceShipInfo>();
			Assert.NotEqual(SpaceShipType.Nomad, ship.SpaceShipType);
			Assert.Equal(100, ship.Fuel);
		}

		[Fact]
		public void ObjectiveSystemsArePrepared()
		{
			NewGame();
			List<Star> stars = GalaxyView.Instance.Stars;
			Star green = stars[GameplayManager.Instance.PositionGreenObjective];
			Star red = stars[GameplayManager.Instance.PositionRedObjective];
			Star yellow = stars[GameplayManager.Instance.PositionYellowObjective];
			Star blue = stars[GameplayManager.Instance.PositionBlueObjective];
			green.CreateSolarSystem();
			red.CreateSolarSystem();
			yellow.CreateSolarSystem();
			blue.CreateSolarSystem();
			// Index 1 is the first object after the star in each objective system.
			Assert.Equal(SpatialObjectType.JAStation, green.ListSpatialObjectInfos[1].Type);
			Assert.Equal(SpatialObjectType.SpaceStationLegacy, red.ListSpatialObjectInfos[1].Type);
			PlanetInfo planet = (PlanetInfo)yellow.ListSpatialObjectInfos[1];
			Assert.Equal(ResourceType.Platinum, planet.MainResource.Type);
			// The yellow system holds only the star and one planet, whose main resource is
			// platinum.
			Assert.Equal(2, yellow.ListSpatialObjectInfos.Count);
			// The blue system is its configured composition plus the star, with every planet
			// occupied by the enemy.
			Assert.Equal(Data.Instance.BlueSystem.Composition.Count + 1, blue.ListSpatialObjectInfos.Count);
			Assert.True(blue.ListSpatialObjectInfos.TrueForAll(i => !(i is PlanetInfo) || ((PlanetInfo)i).IsOccupiedByEnemy));

			// The first-contact flag is set before HasEnemies is asked. Die leaves the type
			// unchanged; only Destroy turns the star into a black hole and clears its enemies.
			GameplayManager.Instance.Player.IsFirstContactBlueViewed = true;
			Assert.True(blue.HasEnemies());
			blue.Die();
			Assert.NotEqual(SolarSystemType.BlackHole, blue.Type);
			blue.Destroy();
			Assert.Equal(SolarSystemType.BlackHole, blue.Type);
			Assert.False(blue.HasEnemies());
		}

		[Fact]
		public void PlanetRenderingsAreCountedAndPickedByType()
		{
			NewGame();
			PlanetTexture texture = PlanetTexture.Instance;
			// The counts come from RenderingPlanet3D: three rocky and two gas. Gas index 2 is
			// therefore past the end and yields null, and a garden index falls within 0 to 2.
			Assert.Equal(3, texture.Count(PlanetType.Rocky));
			Assert.Equal(2, texture.Count(PlanetType.Gas));
			Assert.Equal("Rocky1", texture.GetRendering(PlanetType.Rocky, 1).InSolarSystem.name);
			Assert.Null(texture.GetRendering(PlanetType.Gas, 2));
			Assert.InRange(texture.GetRandomIndex(PlanetType.Garden), 0, 2);
			// A fresh component without the garden entries still counts three rocky renderings,
			// even after counting gas first.
			PlanetTexture noGarden = new GameObject("NoGarden").AddComponent<PlanetTexture>();
			noGarden.RenderingPlanet3D = System.Array.FindAll(texture.RenderingPlanet3D, r => r.Type != PlanetType.Garden);
			noGarden.Count(PlanetType.Gas);
			Assert.Equal(3, noGarden.Count(PlanetType.Rocky));

			PlanetInfo gas = new PlanetInfo(SpatialObjectType.GasPlanet);
			// A helium entry of quantity 0 makes HasResources() false but HasResources(Helium)
			// true.
			gas.ListResourceQuantity = new List<Assets.Code.Utils.ResourceQuantity> { new Assets.Code.Utils.ResourceQuantity(ResourceType.Helium, 0) };
			Assert.False(gas.HasResources());
			Assert.True(gas.HasResources(ResourceType.Helium));
			// The ring id lies between 0 and 3 and stays the same on repeated calls.
			int ring = gas.GetRingId();
			Assert.InRange(ring, 0, 3);
			Assert.Equal(ring, gas.GetRingId());
		}
	}
}
