/*
 * Tests the pieces the gameplay views share: the message and confirm popups, view switching and
 * instantiation, the language and alien dictionaries, achievements kept in PlayerPrefs, and sound
 * and music. Each test starts a game or a scene and acts through direct calls or Type commands. A
 * screen or click command returns text that the asserts search.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class SharedPiecesTests : GameTest
	{
		/// <summary>Records the view messages a view's scripts receive.</summary>
		class ViewRecorder : MonoBehaviour
		{
			/// <summary>
			/// Static, so one list collects the calls of both recorders in order. It is cleared
			/// after the recorders are added.
			/// </summary>
			public static readonly List<string> Calls = new List<string>();
			void LoadView() { Calls.Add(name + ".LoadView"); }
			void UnloadView() { Calls.Add(name + ".UnloadView"); }
		}

		[Fact]
		public void MessagePopupShowsTheKeysTextAndRunsItsActionOnceWhenClosed()
		{
			NewGame();
			int closed = 0;
			// The first argument is a dictionary key, and the popup shows its interface text.
			View.Instance.ShowPopup("planetDry", () => closed++);
			string screen = Type("screen Canvas/ModalPanelPopup");
			Assert.Contains(LanguageDictionary.Instance.GetValue("interface", "planetDry"), screen);

			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.5");
			Assert.Equal(1, closed);
			Assert.False(View.Instance.ModalPanelPopup.IsVisible);
			// A second close after the popup is hidden is refused, and the action does not run
			// again.
			Assert.Contains("Cannot do that", Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close"));
			Assert.Equal(1, closed);

			// Text that is not a key is shown as given.
			View.Instance.ShowPopup("A plain text");
			Assert.Contains("\"A plain text\"", Type("screen Canvas/ModalPanelPopup"));
		}

		[Fact]
		public void ChangeViewUnloadsTheCurrentViewThenLoadsTheNewOneThenRunsTheAction()
		{
			NewGame();
			Transform galaxy = View.Instance.GalaxyView.transform;
			Transform ship = View.Instance.SpaceShipView.transform;
			galaxy.gameObject.AddComponent<ViewRecorder>();
			ship.gameObject.AddComponent<ViewRecorder>();
			ViewRecorder.Calls.Clear();

			// Expected order: the old view unloads, the new view loads, then the action runs. The
			// galaxy becomes PreviousView and is deactivated.
			ship.GetComponent<ViewConfiguration>().ChangeView(() => ViewRecorder.Calls.Add("action"));
			Assert.Equal(new[] { "GalaxyView.UnloadView", "SpaceShipView.LoadView", "action" }, ViewRecorder.Calls);
			Assert.Equal(ship, View.Instance.CurrentView);
			Assert.Equal(galaxy, View.Instance.PreviousView);
			Assert.False(galaxy.gameObject.activeSelf);
			Assert.True(ship.gameObject.activeSelf);
		}

		[Fact]
		public void InstantiatedViewGoesIntoTheCanvasAndBecomesCurrentWhenItHidesTheCurrentOne()
		{
			NewGame();
			RenderingReferenceData data = RenderingReference.Instance.RenderingData;
			// With false, the view is placed under the canvas but left inactive, so the galaxy
			// stays current.
			ViewConfiguration waiting = View.Instance.InstantiateView(data.PrefabSOSYellow.Reference, false);
			Assert.Equal(View.Instance.transform, waiting.transform.parent);
			Assert.False(waiting.gameObject.activeSelf);
			Assert.Equal(View.Instance.GalaxyView.transform, View.Instance.CurrentView);

			// With true, the new view replaces the current one, and the galaxy is deactivated.
			ViewConfiguration shown = View.Instance.InstantiateView(data.PrefabNightBeaconGreen.Reference, true);
			Assert.Equal(shown.transform, View.Instance.CurrentView);
			Assert.False(View.Instance.GalaxyView.gameObject.activeSelf);
		}

		[Fact]
		public void PopupShowsThenEndsHiddenAfterItsAnimationAndConfirmRunsOnlyOnConfirm()
		{
			NewGame();
			int confirmed = 0;
			View.Instance.PopupConfirm.Show(() => confirmed++);
			Assert.True(View.Instance.PopupConfirm.IsVisible);
			Assert.Contains(LanguageDictionary.Instance.GetInterfaceDesc("confirmationText"), Type("screen Canvas/Popups/PopupConfirm"));
			Type("click Canvas/Popups/PopupConfirm Cancel");
			Assert.False(View.Instance.PopupConfirm.IsVisible);
			// Cancel hides the popup at once. The object is deactivated only after the wait lets
			// its animation end.
			Type("wait 0.3");
			Assert.False(View.Instance.PopupConfirm.gameObject.activeSelf);
			Assert.Equal(0, confirmed);

			View.Instance.PopupConfirm.Show(() => confirmed++);
			Type("click Canvas/Popups/PopupConfirm Confirm");
			Assert.Equal(1, confirmed);
		}

		[Fact]
		public void DictionaryLooksUpByCategoryFormatsAndFollowsTheLanguage()
		{
			// Set before NewGame, so the dictionary loads German.
			PlayerPrefs.SetInt("Language", (int)Language.de);
			PlayerPrefs.SetString("NewVersion", "MP");
			NewGame();
			LanguageDictionary dictionary = LanguageDictionary.Instance;
			Assert.Equal("Treibstoff", dictionary.GetInterfaceDesc("fuel"));
			Assert.Contains("1234", dictionary.GetInterfaceDesc("score", 1234));
			Assert.NotEqual(dictionary.GetTechnologyName("DR"), dictionary.GetTechnologyDesc("DR"));
			Assert.NotEqual(dictionary.GetResourceName("Iron"), dictionary.GetResourceDesc("Iron"));
			Assert.Equal(dictionary.GetValue("technologyName", "DR"), dictionary.GetTechnologyName("DR"));
			// A missing key gives null from GetValue, but the key itself from GetInterfaceDesc.
			Assert.Null(dictionary.GetValue("interface", "noSuchKey"));
			Assert.Equal("noSuchKey", dictionary.GetInterfaceDesc("noSuchKey"));
		}

		[Fact]
		public void AlienWordsReadAsHumanWordsOnlyOnceKnown()
		{
			Player player = NewGame();
			DebugMode.Instance.DecodeAlienLanguage = false;
			// With decoding off, only known words are translated: kelu becomes water once known.
			// With decoding on, every word is translated.
			Assert.Equal("zorg and kelu", AlienDictionnary.Instance.TranslateGamePhrase("zorg and kelu"));
			player.ListKnownWords.Add("kelu");
			Assert.Equal("zorg and water", AlienDictionnary.Instance.TranslateGamePhrase("zorg and kelu"));
			DebugMode.Instance.DecodeAlienLanguage = true;
			Assert.Equal("star and water", AlienDictionnary.Instance.TranslateGamePhrase("zorg and kelu"));
		}

		[Fact]
		public void AchievementIsUnlockedOnceAndKeptAcrossRuns()
		{
			NewGame();
			AchievementManager.Instance.UnlockAchievement(AchievementType.GetGold);
			// The stored value is changed between the two unlocks, to show that the second unlock
			// leaves it alone.
			PlayerPrefs.SetInt("AchievementGetGold", 7);
			AchievementManager.Instance.UnlockAchievement(AchievementType.GetGold);
			Assert.Equal(7, PlayerPrefs.GetInt("AchievementGetGold"));
			PlayerPrefs.Save();

			// Starting the splash scene shows the key survives a new run, while a key never
			// unlocked stays absent.
			Start(Scenes.Splash);
			Assert.True(PlayerPrefs.HasKey("AchievementGetGold"));
			Assert.False(PlayerPrefs.HasKey("AchievementGetOmega"));
		}

		[Fact]
		public void SoundsAndMusicRecordWhatPlays()
		{
			NewGame();
			SoundReference.Instance.PlayRepair();
			Assert.Equal("Repair", SoundReference.Instance.LastSound.name);
			SoundReference.Instance.NextMusicType = SoundReference.MusicType.GameOver;
			// Setting NextMusicType starts that type's music at once.
			Assert.Equal("GameOverMusic", Audio.Instance.CurrentMusic.name);
			Type("click Canvas/HUD ShowOptions", "click Canvas/Popups/PopupOptions SetMusicState false");
			// With music off, nothing plays, and music changes are ignored until music is turned
			// back on.
			Assert.Null(Audio.Instance.CurrentMusic);
			SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;
			Assert.Null(Audio.Instance.CurrentMusic);
			Type("click Canvas/Popups/PopupOptions SetMusicState true");
			SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;
			Assert.Equal("GameplayMusic", Audio.Instance.CurrentMusic.name);
			// With sound off, PlayDrill leaves LastSound on the earlier Repair.
			GameplayManager.Instance.Parameters.SoundState = false;
			SoundReference.Instance.PlayDrill();
			Assert.Equal("Repair", SoundReference.Instance.LastSound.name);
		}
	}
}
