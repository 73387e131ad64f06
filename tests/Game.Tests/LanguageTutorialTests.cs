/*
 * Checks the language switch in the options popup, the tutorial's step sequence, and several small
 * scene behaviours: achievement creation, the adaptive scroll area, platform exclusion, arrow-key
 * scrolling, the probe depth label and particle scaling. Tests click through the host by object
 * path. They then read back texts, fonts and the PlayerPrefs keys the game writes.
 */
using Assets.Code.Model;
using Assets.Code.Model.Others;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class LanguageTutorialTests : GameTest
	{
		[Fact]
		public void ChangingTheLanguageRefreshesEveryTextAndTheFont()
		{
			NewGame(tutorial: true);
			Text galaxy = View.Instance.GalaxyButton.GetComponentInChildren<Text>();
			// The technology bar prefab's Installed text is read too, so the switch is seen
			// reaching the prefab and not only live scene objects.
			Text bar = RenderingReference.Instance.RenderingData.PrefabTechnologyBar.Reference.Find("Installed").GetComponent<Text>();
			string english = galaxy.text;
			Type("click Canvas/HUD ShowOptions");
			Assert.Equal("en", MainView.Instance.ui.PopupOptions.ui.Language.text);
			Assert.True(MainView.Instance.ui.PopupOptions.ui.Music.isOn);

			// Switching to Russian stores the language, rewrites the HUD, prefab and tutorial
			// texts, and swaps in the Russian font.
			Type("click Canvas/Popups/PopupOptions ChangeLanguage ru");
			Assert.Equal(Language.ru, GameplayManager.Instance.Parameters.Language);
			Assert.Equal((int)Language.ru, PlayerPrefs.GetInt("Language"));
			Assert.NotEqual(english, galaxy.text);
			Assert.Equal(LanguageDictionary.Instance.GetValue("interface", "installed"), bar.text);
			Assert.Equal(LanguageDictionary.Instance.GetValue("tutorial", "step0"), TutorialView.Instance.Text.text);
			Assert.Equal("Russian", galaxy.font.name);
			Assert.Equal("Russian", bar.font.name);

			Type("click Canvas/Popups/PopupOptions ChangeLanguage es");
			// Spanish goes back to the Normal font, and turning music off writes 0 to MusicState.
			Assert.Equal("Normal", galaxy.font.name);
			MainView.Instance.ui.PopupOptions.SetMusicState(false);
			Assert.Equal(0, PlayerPrefs.GetInt("MusicState"));
		}

		[Fact]
		public void TheTutorialLeadsToAProbeAndAnEmptyCargoSlotThenGivesTheButtonsBack()
		{
			Player player = NewGame(tutorial: true);
			TutorialView tutorial = TutorialView.Instance;
			MainView hud = MainView.Instance;
			Assert.Equal(LanguageDictionary.Instance.GetValue("tutorial", "step0"), tutorial.Text.text);
			// The tutorial hides the galaxy button, and ShowButtons still keeps the solar system
			// button hidden.
			Assert.False(hud.GalaxyButtonVisibility);
			hud.ShowButtons();
			Assert.False(hud.SolarSystemButtonVisibility);
			// Opening pause moves the modal popup panel to sibling 2 and hiding it returns it to
			// 1; give up is not interactable during the tutorial.
			hud.ShowPausePanel();
			Assert.Equal(2, View.Instance.ModalPanelPopup.transform.GetSiblingIndex());
			Assert.False(hud.ui.PauseGiveUpButton.interactable);
			hud.HidePausePanel();
			Assert.Equal(1, View.Instance.ModalPanelPopup.transform.GetSiblingIndex());

			// NoAdventure makes the travel to Star1 land straight in its solar system, where the
			// probe step is expected.
			DebugMode.Instance.NoAdventure = true;
			Type("click Canvas/HUD/TutorialView ReadStep", "click Canvas/GalaxyView/Moveable/Stars/Star1 onClick",
				"click Canvas/HUD/TutorialView ReadStep", "click Canvas/GalaxyView Travel",
				"click Canvas/HUD/TutorialView ReadStep");
			Assert.Contains(LanguageDictionary.Instance.GetInterfaceDesc("probe").ToLower(), tutorial.Text.text.ToLower());
			// Selects the star, orbits it, opens the probe popup and launches, which brings the
			// tutorial to step4.
			Type("click Canvas/SolarSystemView/Star Select", "click Canvas/SolarSystemView ChooseOrbitSpatialObject",
				"click Canvas/OrbitalStarView ShowPopupProbe", "click Canvas/ProbeView LaunchProbe", "click Canvas/HUD/TutorialView ReadStep");
			Assert.Equal(LanguageDictionary.Instance.GetValue("tutorial", "step4"), tutorial.Text.text);
			// Selecting the empty cargo slot 21 opens the technology popup at step5. Reading that
			// step ends the tutorial and restores the galaxy button.
			Type("click Canvas/SpaceShipView/SpaceShip/Nomad(Clone)/Cargo/Slots/Slot21 Select", "wait 0.1");
			Assert.True(View.Instance.PopupTechnology.IsVisible);
			Assert.Equal(LanguageDictionary.Instance.GetValue("tutorial", "step5"), tutorial.Text.text);
			Type("click Canvas/HUD/TutorialView ReadStep");
			Assert.False(player.IsPlayingTutorial);
			Assert.Equal(0, PlayerPrefs.GetInt("IsPlayingTutorial"));
			Assert.False(tutorial.gameObject.activeSelf);
			Assert.True(hud.GalaxyButtonVisibility);
		}

		[Fact]
		public void TheAchievementCreatorMakesTheFiftyEightAchievementsFromItsIds()
		{
			NewGame();
			// The creator holds 58 Achievement components built from its id lists. The seventh has
			// type 7, an Apple id ending in .007 and the Google id achievement_007.
			AchievementCreator creator = Object.FindObjectOfType<AchievementCreator>();
			Achievement[] achievements = creator.GetComponents<Achievement>();
			Assert.Equal(58, achievements.Length);
			Assert.Equal((AchievementType)7, achievements[6].Type);
			Assert.EndsWith(".007", achievements[6].AppleID);
			Assert.Equal("achievement_007", achievements[6].GoogleID);
			// Disabling and re-enabling the object after changing GoogleIDs rebuilds the
			// achievements with the new prefix, still 58 of them.
			creator.GoogleIDs = creator.GoogleIDs.Replace("achievement_", "id_");
			creator.gameObject.SetActive(false);
			creator.gameObject.SetActive(true);
			achievements = creator.GetComponents<Achievement>();
			Assert.Equal(58, achievements.Length);
			Assert.Equal("id_058", achievements[57].GoogleID);
		}

		[Fact]
		public void TheScrollAreaFitsItsContentUpToItsMaximum()
		{
			NewGame();
			View.Instance.PopupTechnology.Show();
			AdaptScrollRect scroll = View.Instance.PopupTechnology.ui.AdaptScrollRect;
			RectTransform content = scroll.transform.GetChild(0).GetComponent<RectTransform>();
			Type("wait 0.1");
			// Content 900 high caps the preferred height at 600 and shows the scrollbar; each wait
			// lets the layout update.
			content.sizeDelta = new Vector2(100, 900);
			scroll.PopupEnabled();
			Type("wait 0.1");
			Assert.Equal(600, scroll.GetComponent<LayoutElement>().preferredHeight);
			Assert.True(scroll.Scrollbar.gameObject.activeSelf);

			// Content 250 high fits, so the height follows it, the scrollbar hides, and both the
			// scrollbar value and the content position reset.
			content.sizeDelta = new Vector2(100, 250);
			content.anchoredPosition = new Vector2(0, 40);
			scroll.Scrollbar.value = 0.5f;
			scroll.PopupEnabled();
			Type("wait 0.1");
			Assert.Equal(250, scroll.GetComponent<LayoutElement>().preferredHeight);
			Assert.False(scroll.Scrollbar.gameObject.activeSelf);
			Assert.Equal(0, scroll.Scrollbar.value);
			Assert.Equal(Vector2.zero, content.anchoredPosition);
		}

		[Fact]
		public void TheSmallBehavioursOfTheScenesDoTheirPart()
		{
			Player player = NewGame();
			Assert.Equal("game.example.space", BundleIdentificator.Instance.bundleIdentifier);
			Assert.NotNull(ExcludeOnMobile.Instance);
			Assert.True(MainView.Instance.ui.PausePanel.transform.Find("ButtonForum") != null);
			ExcludeOnPC pc = Object.FindObjectOfType<ExcludeOnPC>();
			// Forcing the PC exclusion removes the debug button from the HUD.
			pc._force = true;
			pc.Proceed();
			Assert.True(MainView.Instance.ui.DebugButton == null);

			Vector3 map = View.Instance.GalaxyMoveable.localPosition;
			// One frame of RightArrow moves the map by 300 times the frame time, checked to three
			// decimals.
			Type("key RightArrow");
			Assert.Equal(map.x + 300 * Engine.FrameTime, View.Instance.GalaxyMoveable.localPosition.x, 3);

			// Setting the slider writes its value into the probe popup's Depth label.
			View.Instance.ProbeView.PopupProbe.ui.Slider.value = 3;
			Assert.Equal("3", View.Instance.ProbeView.PopupProbe.transform.Find("Depth").GetComponent<Text>().text);

			SpaceShip mini = View.Instance.CurrentMiniSpaceShip.transform.parent.GetComponent<SpaceShip>();
			// The particle start size follows the scaler's scale, so a scale of 2 gives a size of
			// 2.
			mini.ui.ParticleSystemsScaler[0].transform.localScale = Vector3.one * 2;
			mini.UpdateParticleSize();
			Assert.Equal(2f, mini.ui.ParticleSystemsScaler[0].GetComponent<ParticleSystem>().startSize);
		}
	}
}
