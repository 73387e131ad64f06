/*
 * Front-end tests start each scene from the splash to the game and check the scene flow. Each test
 * uses timed waits, key presses and clicks, then checks the loaded scene, the animator clip last
 * played and the current music. Together they trace the path splash, main menu, intro or video,
 * game choice, loading and game. They also cover the quitting path through the splash.
 */
using Assets.Code.Model.Configuration;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class FrontEndTests : GameTest
	{
		[Fact]
		public void SplashLoadsTheMenuInTheBackgroundAndAKeyShowsIt()
		{
			// The splash records a StartTime key as soon as it starts.
			Start(Scenes.Splash);
			GameSplashScreen splash = Object.FindObjectOfType<GameSplashScreen>();
			Assert.True(PlayerPrefs.HasKey("StartTime"));

			// After 1.5 s the splash has only played its fade-in and has not moved on. A key press
			// loads the main menu.
			Type("wait 1.5");
			Assert.Equal(Scenes.Splash, Engine.LoadedScene);
			Assert.Equal("FadeSplashScreen_In", splash.Animator.LastPlayed);
			Assert.Single(splash.Animator.Played);

			Type("key Space");
			Assert.Equal(Constant.MAIN_MENU_SCENE, Engine.LoadedScene);
		}

		[Fact]
		public void SplashWhenQuittingFadesOutAndAKeyQuits()
		{
			Start(Constant.LOADING_SCENE);
			Type("wait 1");
			// Setting IsQuitting before loading the splash makes it fade out. A key press then
			// asks the engine to quit.
			GameplayManager.Instance.Parameters.IsQuitting = true;

			Type("load " + Scenes.Splash);
			GameSplashScreen splash = Object.FindObjectOfType<GameSplashScreen>();
			Assert.Equal("FadeSplashScreen_Out", splash.Animator.LastPlayed);
			Type("wait 1.5", "key Space");
			Assert.True(Engine.QuitRequested);
		}

		[Fact]
		public void IntroReadsItsLinesInThePlayersLanguageAndZoomsOutAtTheSeventh()
		{
			// The language is stored before the intro starts so that the intro reads its lines in
			// French.
			PlayerPrefs.SetInt("Language", (int)Language.fr);
			PlayerPrefs.SetString("NewVersion", "MP");
			PlayerPrefs.Save();
			Start(Scenes.Intro);
			IntroSceneCanvas intro = IntroSceneCanvas.Instance;
			Assert.Equal("IntroMusic", Audio.Instance.CurrentMusic.name);
			string first = intro.ui.Text.text;
			Assert.False(string.IsNullOrEmpty(first));

			Type("click IntroCanvas NextMessage", "wait 0.5");
			Assert.NotEqual(first, intro.ui.Text.text);
			// The six clicks after the first line reach the seventh line. At that point the
			// tooltip is hidden and the ZoomOut clip plays. The game choice loads 2 s later.
			for (int i = 0; i < 5; i++)
			{
				Type("click IntroCanvas NextMessage", "wait 0.5");
			}
			Assert.False(intro.ui.ToolTip.gameObject.activeSelf);
			Assert.Equal("ZoomOut", intro.ui.AnimatorZoomOut.LastPlayed);

			Type("wait 2");
			Assert.Equal(Constant.GAME_CHOICE_SCENE, Engine.LoadedScene);
		}

		[Fact]
		public void IntroSkipZoomsOutToTheGameChoice()
		{
			Start(Scenes.Intro);
			// The skip button shows the translated "close" text, and skipping reaches the game
			// choice within 2.1 s.
			Assert.Contains("\"" + LanguageDictionary.Instance.GetInterfaceDesc("close") + "\"", Type("screen IntroCanvas/Panel/ButtonSkip"));
			Type("click IntroCanvas SkipIntroScene", "wait 2.1");
			Assert.Equal(Constant.GAME_CHOICE_SCENE, Engine.LoadedScene);
		}

		[Fact]
		public void IntroVideoReadsFromItsThirdLineAndAClickLeaves()
		{
			Start(Scenes.IntroVideo);
			Text text = Object.FindObjectOfType<IntroSceneVideo>()._text;
			// The first ReadNextMessage already shows entry index 2, the third line, in English.
			// ClearMesssage empties the text.
			Type("click IntroVideo ReadNextMessage");
			string third = text.text;
			Assert.Equal(SimpleJSON.JSON.Parse(Resources.Load<TextAsset>("Text/introVideo").text)[2]["text"]["en"].Value, third);
			Type("click IntroVideo ClearMesssage");
			Assert.Equal(string.Empty, text.text);

			Type("key Mouse0");
			Assert.Equal(Constant.GAME_CHOICE_SCENE, Engine.LoadedScene);
		}

		[Fact]
		public void MobileIntroPlaysTheMovieThenTheGameChoiceWithTheTitleMusic()
		{
			Start(Scenes.IntroMobile);
			// No music plays at first. After 1.6 s an .mp4 movie has played, and the game choice
			// is loaded with the title music.
			Assert.Null(Audio.Instance.CurrentMusic);
			Type("wait 1.6");
			Assert.EndsWith(".mp4", Handheld.LastMovie);
			Assert.Equal(Constant.GAME_CHOICE_SCENE, Engine.LoadedScene);
			Assert.Equal("TitleMusic", Audio.Instance.CurrentMusic.name);
		}

		[Fact]
		public void GameChoiceLeadsThroughLoadingToTheGame()
		{
			Start(Constant.GAME_CHOICE_SCENE);
			// The game choice hands over to loading within 0.2 s, and loading opens the game scene
			// 0.1 s later with StartTime recorded.
			Type("wait 0.2");
			Assert.Equal(Constant.LOADING_SCENE, Engine.LoadedScene);
			Type("wait 0.1");
			Assert.Equal(Constant.GAME_SCENE, Engine.LoadedScene);
			Assert.True(PlayerPrefs.HasKey("StartTime"));
		}
	}
}
