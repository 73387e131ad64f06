/*
 * Covers the start of a run: galaxy layout, the starting ship and ranges, reproducibility from a
 * seed, the ship view, and gauge clamping and warnings. It also covers consumption formulas, HUD
 * view switching, the pause panel, and how Parameters loads saved settings. Most tests begin with
 * NewGame. The last begins at the splash scene through Start and drives Parameters directly
 * through Load and Save.
 */
using Assets.Code.Model;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class NewGameTests : GameTest
	{
		[Fact]
		public void NewGameMakesTheGalaxyTheShipAndTheGauges()
		{
			Player player = NewGame();
			var stars = View.Instance.GalaxyView.Stars;
			Assert.Equal(View.Instance.GalaxyView.CountStars, stars.Count);
			// Starts at 1 because each star is compared with the one before. Indexes match
			// positions, distance from the origin never drops by more than 0.01, and each size
			// lies within its type's range.
			for (int i = 1; i < stars.Count; i++)
			{
				Assert.Equal(i, stars[i].Index);
				Assert.True(stars[i].RectTransform.anchoredPosition.magnitude >= stars[i - 1].RectTransform.anchoredPosition.magnitude - 0.01f);
				SolarSystem system = Data.Instance.SolarSystems.Find(s => s.Type == stars[i].Type);
				Assert.InRange(stars[i].StarSize, system.StarSizeMin, system.StarSizeMax);
			}
			Assert.True(stars[GameplayManager.Instance.PositionGreenObjective].IsGreenObjective);
			Assert.True(stars[GameplayManager.Instance.PositionBlueObjective].IsBlueObjective);
			Assert.True(stars[GameplayManager.Instance.PositionRedObjective].IsRedObjective);
			Assert.True(stars[GameplayManager.Instance.PositionYellowObjective].IsYellowObjective);
			// Exactly four stars are objectives, one per colour checked above.
			Assert.Equal(4, stars.FindAll(s => s.IsObjective).Count);
			Assert.True(stars[0].IsExplored);
			Assert.Same(stars[0], player.CurrentStar);

			Assert.Equal(DebugMode.Instance.InitialSpaceShipType, player.SpaceShip.Type);
			Assert.Equal(Data.Instance.Technologies.FindAll(t => t.Known).Count, player.ListKnownTechnologies.Count);
			Assert.True(player.SpaceShip.HasWorkingTechnology(TechnologyType.Telescope));
			// The starting ranges are 3 and 2 times 64, the same divisor GalaxyTests uses to turn
			// Light into a travel distance.
			Assert.Equal(3 * 64, player.TelescopeRange);
			Assert.Equal(2 * 64, player.SpaceFolderRange);
			string screen = Type("screen Canvas/HUD/Gauges");
			Assert.Contains("Value \"100\"", screen);
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);
		}

		[Fact]
		public void TheSameSeedMakesTheSameGalaxy()
		{
			// Start clears the singletons and reseeds Random, so the same seed yields the same
			// type and position for every star.
			NewGame(seed: 77);
			var first = View.Instance.GalaxyView.Stars.ConvertAll(s => s.Type + "@" + s.RectTransform.anchoredPosition);
			NewGame(seed: 77);
			Assert.Equal(first, View.Instance.GalaxyView.Stars.ConvertAll(s => s.Type + "@" + s.RectTransform.anchoredPosition));
		}

		[Fact]
		public void ShipViewMakesShowsAndRemovesShips()
		{
			Player player = NewGame();
			SpaceShipView view = View.Instance.SpaceShipView;
			SpaceShip mini;
			// CreateSpaceShip returns the ship and hands back a mini copy under MiniSpaceShipView.
			SpaceShip cube = view.CreateSpaceShip(SpaceShipType.Cube, out mini);
			Assert.Equal(SpaceShipType.Cube, cube.Type);
			Assert.Equal(View.Instance.MiniSpaceShipView, mini.transform.parent);
			view.DestroySpaceShip(SpaceShipType.Cube);
			// Unity destroys objects at the end of the frame, so the wait is needed before the
			// ship compares equal to null; the player's own ship survives.
			Type("wait 0.1");
			Assert.True(cube == null);
			Assert.True(player.SpaceShip != null);

			Type("click Canvas/HUD ShowSpaceShipView");
			Assert.Equal(view.transform, View.Instance.CurrentView);
			Assert.True(player.SpaceShip.ui.Slots.gameObject.activeInHierarchy);
			Assert.False(View.Instance.SpaceShipButton.interactable);
			// HideCargo hides the slots, and ShowOnlyCargoWithAnimation shows them again while
			// hiding the ship image.
			view.HideCargo();
			Assert.False(player.SpaceShip.ui.Slots.gameObject.activeSelf);
			view.ShowOnlyCargoWithAnimation();
			Assert.False(player.SpaceShip.ui.SpaceShipImage.gameObject.activeSelf);
			Assert.True(player.SpaceShip.ui.Slots.gameObject.activeSelf);
			Type("click Canvas/SpaceShipView Back");
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);
			Assert.True(View.Instance.SpaceShipButton.interactable);
		}

		[Fact]
		public void GaugesClampShowOneValuePerUnitAndReturnTheOverflow()
		{
			Player player = NewGame();
			GameplayManager gameplay = GameplayManager.Instance;
			// A change of 30 with 10 as the second argument shows three floating values, leaves
			// 70, and returns no overflow.
			Assert.Equal(0, gameplay.ChangeFuel(-30, 10));
			Assert.Equal(70, player.Fuel);
			Assert.Equal(3, View.Instance.GaugeFuelTextValues.childCount);
			// Adding 55 to 70 reaches the cap of 100 and returns the 25 that did not fit.
			Assert.Equal(25, gameplay.ChangeFuel(55));
			Assert.Equal(100, player.Fuel);
			Type("wait 1.5");
			Assert.Equal(0, View.Instance.GaugeFuelTextValues.childCount);
			Assert.Equal("100", View.Instance.GaugeFuel.ui.Text.text);
			// Removing 130 from 100 shows -100, the amount actually removed.
			gameplay.ChangeFuel(-130, false);
			Assert.Equal("-100", View.Instance.GaugeFuelTextValues.GetChild(0).GetComponent<Text>().text);
		}

		[Fact]
		public void AnEmptiedGaugeDoesNotEndTheGameWithNoGameOverOrWhenItCannot()
		{
			Player player = NewGame();
			DebugMode.Instance.NoGameOver = true;
			// With NoGameOver set, oxygen clamps at 0 and the run goes on.
			GameplayManager.Instance.ChangeOxygen(-150);
			Assert.Equal(0, player.Oxygen);
			Assert.Equal(GameOverType.None, player.GameOver);

			DebugMode.Instance.NoGameOver = false;
			// Hull drained with false as the second argument also stays at 0 without a game over.
			GameplayManager.Instance.ChangeHull(-150, false);
			Assert.Equal(0, player.Hull);
			Assert.Equal(GameOverType.None, player.GameOver);
		}

		[Fact]
		public void GaugeAnimatesWarnsAndUnlocksTheBelowFiveAchievement()
		{
			NewGame();
			Gauge gauge = View.Instance.GaugeOxygen;
			// Oxygen drops from 100 to 3. Shortly afterwards the text is still animating between 4
			// and 99.
			GameplayManager.Instance.ChangeOxygen(-97);
			Type("wait 0.02");
			int shown = int.Parse(gauge.ui.Text.text);
			Assert.InRange(shown, 4, 99);
			Type("wait 1");
			// After a second the text shows 3, which is below 5, so the problem colour, the
			// warning animation, the sound and the achievement key all apply.
			Assert.Equal("3", gauge.ui.Text.text);
			Assert.Equal(RenderingReference.Instance.RenderingData.ColorProblem, gauge.ui.PercentageBarImage.color);
			Assert.True(gauge.ui.Animator.GetBool("Warning"));
			Assert.Equal("Warning", SoundReference.Instance.LastSound.name);
			Assert.True(PlayerPrefs.HasKey("AchievementOxygenBelow5"));
			// Setting 80 without animation restores the no-problem colour.
			gauge.SetValueNoAnimation(80);
			Assert.Equal(RenderingReference.Instance.RenderingData.ColorNoProblem, gauge.ui.PercentageBarImage.color);
		}

		[Fact]
		public void ConsumptionsFollowTheShipsStatsAndEasyMode()
		{
			Player player = NewGame();
			GameplayManager gameplay = GameplayManager.Instance;
			SpaceShip ship = player.SpaceShip;
			// Fuel to a star is ceil(power × bonus × 2 × distance), here at distance 2. Fuel to an
			// object is ceil(power × bonus × 5). Black hole damage is ceil(15 / (resistance ×
			// bonus)).
			Assert.Equal(Mathf.CeilToInt(ship.Power * ship.BonusPower * 2 * 2f), gameplay.ComputeFuelConsumptionTravelToStar(2f));
			Assert.Equal(Mathf.CeilToInt(ship.Power * ship.BonusPower * 5), gameplay.ComputeFuelConsumptionTravelToSpatialObject());
			Assert.Equal(Mathf.CeilToInt(15 / (ship.Resistance * ship.BonusResistance)), gameplay.ComputeDamagesOrbitBlackHole());
			int normal = gameplay.ComputeFuelConsumptionTravelToSpatialObject();
			gameplay.Parameters.EasyGame = true;
			Assert.True(gameplay.ComputeFuelConsumptionTravelToSpatialObject() < normal);
			// For the starting ship, GetResistance is the base resistance plus 3.2.
			Assert.Equal(ship.Resistance + 3.2f, ship.GetResistance());
		}

		[Fact]
		public void HudSwitchesViewsOnlyWhileTheirButtonIsShown()
		{
			NewGame();
			MainView hud = MainView.Instance;
			Assert.True(hud.ui.DebugButton.gameObject.activeSelf);
			Type("click Canvas/HUD ShowSolarSystemView");
			Assert.Equal(View.Instance.SolarSystemView.transform, View.Instance.CurrentView);
			Assert.False(View.Instance.SolarSystemButton.interactable);
			Assert.True(View.Instance.GalaxyButton.interactable);

			// With the buttons hidden, the HUD ignores the galaxy click and the solar system view
			// stays current.
			hud.HideButtons();
			Type("click Canvas/HUD ShowGalaxyView");
			Assert.Equal(View.Instance.SolarSystemView.transform, View.Instance.CurrentView);
			hud.ShowButtons();
			Type("click Canvas/HUD ShowGalaxyView");
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);

			// DisableButtons turns off the button components, including the ship view's back
			// button, and EnableButtons turns them back on.
			hud.DisableButtons();
			Assert.False(View.Instance.GalaxyButton.enabled);
			Assert.False(View.Instance.SpaceShipView.ui.BackButton.GetComponent<Button>().enabled);
			hud.EnableButtons();
			Assert.True(View.Instance.GalaxyButton.enabled);
		}

		[Fact]
		public void EscapeTogglesThePausePanelOnlyWithNoOtherPopupAndNoScroll()
		{
			NewGame();
			MainView hud = MainView.Instance;
			// Escape opens pause with the v1.0 build label and an interactable give up button, and
			// a second Escape closes it.
			Type("key Escape");
			Assert.True(hud.ui.PausePanel.IsVisible);
			Assert.Equal("v1.0", hud.ui.NumeroBuild.text);
			Assert.True(hud.ui.PauseGiveUpButton.interactable);
			Type("key Escape");
			Assert.False(hud.ui.PausePanel.IsVisible);

			// While a message popup is open, Escape does nothing; the wait after Close lets the
			// popup go.
			View.Instance.ShowPopup("planetDry");
			Type("key Escape");
			Assert.False(hud.ui.PausePanel.IsVisible);
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");

			// A scroll start time that is not -1 means a scroll is under way, and Escape is
			// ignored until it is reset.
			View.Instance.GalaxyView.StartTimeScrollingToStar = Time.time + 100;
			Type("key Escape");
			Assert.False(hud.ui.PausePanel.IsVisible);
			View.Instance.GalaxyView.StartTimeScrollingToStar = -1;

			// An application pause opens the panel even after game over, but give up is not
			// interactable then.
			GameplayManager.Instance.Player.GameOver = GameOverType.OutOfFuel;
			hud.OnApplicationPause(true);
			Assert.True(hud.ui.PausePanel.IsVisible);
			Assert.False(hud.ui.PauseGiveUpButton.interactable);
		}

		[Fact]
		public void HudOpensOptionsDebugAndForumAndShowsTheSaveNotice()
		{
			NewGame();
			Type("click Canvas/HUD ShowOptions");
			Assert.True(MainView.Instance.ui.PopupOptions.IsVisible);
			// The D key opens the debug popup, and the forum button opens a URL starting with
			// http.
			Type("key D");
			Assert.True(View.Instance.PopupDebug.IsVisible);
			Type("click Canvas/HUD ShowSteamForum");
			Assert.StartsWith("http", Application.LastOpenedURL);
			MainView.Instance.ShowSpaceshipBreakedIcon();
			Assert.True(MainView.Instance.ui.WarningIcon.gameObject.activeSelf);
			Text notice = MainView.Instance.ui.ProgressSaved.GetComponent<Text>();
			// The notice is made opaque first so the fade to alpha 0 after 4.1 s is visible.
			notice.color = Color.white;
			MainView.Instance.ShowProgressSaved();
			Assert.Equal("ProgressSaved", MainView.Instance.ui.ProgressSaved.LastPlayed);
			Type("wait 4.1");
			Assert.Equal(0f, notice.color.a);
		}

		[Fact]
		public void SettingsTakeTheSystemLanguageOnAFirstRunAndKeepTheSavedOnesAfter()
		{
			// With no saved settings, Load ignores the language set in memory, takes en in this
			// host, and writes NewVersion.
			Start(Scenes.Splash);
			Parameters parameters = Scenes.Assets.Parameters;
			parameters.Language = Language.ru;
			parameters.Load();
			Assert.Equal(Language.en, parameters.Language);
			Assert.Equal("MP", PlayerPrefs.GetString("NewVersion"));

			// Save then Load restores the language, music volume and tutorial flag over the values
			// set in between.
			parameters.Language = Language.es;
			parameters.MusicVolume = 0.25f;
			parameters.IsPlayingTutorial = false;
			parameters.Save();
			parameters.Language = Language.en;
			parameters.MusicVolume = 1f;
			parameters.Load();
			Assert.Equal(Language.es, parameters.Language);
			Assert.Equal(0.25f, parameters.MusicVolume);
			Assert.False(parameters.IsPlayingTutorial);

			// Without NewVersion, Load treats the run as a first start again and ignores the saved
			// fr, giving en.
			PlayerPrefs.DeleteKey("NewVersion");
			PlayerPrefs.SetInt("Language", (int)Language.fr);
			parameters.Load();
			Assert.Equal(Language.en, parameters.Language);
		}
	}
}
