using Assets.Code.Model.Configuration;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The game's scenes by name: the front end (splash, intro, game choice, loading, the main menu
	/// whose scripts are not in the project) and the game scene.
	/// </summary>
	public static class Scenes
	{
		public const string Splash = "Splash";
		public const string Intro = "Intro";
		public const string IntroVideo = "IntroVideo";
		public const string IntroMobile = "IntroMobile";

		/// <summary>The assets every scene shares, made once per start.</summary>
		public static GameAssets Assets { get; private set; }

		/// <summary>A fresh start of the player at the scene.</summary>
		public static void Start(string firstScene)
		{
			Engine.Reset();
			Assets = new GameAssets();
			Engine.RegisterScene(Splash, BuildSplash);
			Engine.RegisterScene(Intro, BuildIntro);
			Engine.RegisterScene(IntroVideo, BuildIntroVideo);
			Engine.RegisterScene(IntroMobile, BuildIntroMobile);
			Engine.RegisterScene(Constant.MAIN_MENU_SCENE, () => { });
			Engine.RegisterScene(Constant.GAME_CHOICE_SCENE, () => new GameObject("GameChoice").AddComponent<GameChoice>());
			Engine.RegisterScene(Constant.LOADING_SCENE, BuildLoading);
			Engine.RegisterScene(Constant.GAME_SCENE, () => GameScene.Build(Assets));
			Engine.LoadScene(firstScene);
		}

		static void BuildSplash()
		{
			GameObject go = new GameObject("SplashScreen");
			GameSplashScreen splash = go.AddComponent<GameSplashScreen>();
			splash.Animator = go.AddComponent<Animator>();
			// The fade clips end by letting a key through, as their animated canSkip does.
			splash.Animator.AddClipEvent("FadeSplashScreen_In", 1f, a => a.GetComponent<GameSplashScreen>().canSkip = true);
			splash.Animator.AddClipEvent("FadeSplashScreen_Out", 1f, a => a.GetComponent<GameSplashScreen>().canSkip = true);
		}

		static void BuildIntro()
		{
			Build.GameplayManager(Assets.Parameters);
			new GameObject("Audio").AddComponent<Audio>();
			new GameObject("LanguageDictionary").AddComponent<LanguageDictionary>();
			GameObject canvas = Build.Go("IntroCanvas", null);
			canvas.AddComponent<IntroScene>();
			IntroSceneCanvas intro = canvas.AddComponent<IntroSceneCanvas>();
			intro.IntroMusic = new AudioClip("IntroMusic");
			intro.ui = new IntroSceneCanvas.UI();
			intro.ui.Panel = Build.Go("Panel", canvas.transform).transform;
			intro.ui.Text = Build.Label("Text", intro.ui.Panel);
			GameObject tooltip = Build.Go("ToolTip", intro.ui.Panel);
			tooltip.AddComponent<IntroTooltip>();
			intro.ui.ToolTip = tooltip.transform;
			intro.ui.Animator = tooltip.AddComponent<Animator>();
			// The tooltip's show clip reads the next line at its end.
			intro.ui.Animator.AddClipEvent("Show", 0.5f, a => a.SendMessage("ReadNextMessage"));
			intro.ui.AnimatorZoomOut = canvas.AddComponent<Animator>();
			// The zoom-out clip ends on the game choice.
			intro.ui.AnimatorZoomOut.AddClipEvent("ZoomOut", 2f, a => a.SendMessage("LoadGameChoice"));
			Build.Button("ButtonNext", intro.ui.Panel, "continue");
			Build.Button("ButtonSkip", intro.ui.Panel, "close");
		}

		static void BuildIntroVideo()
		{
			Build.GameplayManager(Assets.Parameters);
			GameObject go = Build.Go("IntroVideo", null);
			go.AddComponent<IntroSceneVideo>()._text = Build.Label("Text", go.transform);
		}

		static void BuildIntroMobile()
		{
			new GameObject("Audio").AddComponent<Audio>();
			new GameObject("IntroVideoMobile").AddComponent<IntroSceneVideoMobile>().TitleMusic = new AudioClip("TitleMusic");
		}

		static void BuildLoading()
		{
			Build.GameplayManager(Assets.Parameters);
			new GameObject("Loading").AddComponent<LoadingScene>();
		}
	}
}
