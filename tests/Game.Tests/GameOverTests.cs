/*
 * Drives the end of a run: empty gauges, the end popup, the score view, the last-chance roll,
 * giving up, and leaving. Each test starts from NewGame and sets player counters or flags
 * directly. It then calls ShowGameOverView or clicks through the host, and reads the score back
 * from the CurrentScore and BestScore PlayerPrefs keys. GameOver looks the score view up among
 * View's children, so it is null until the view exists.
 */
using Assets.Code.Model;
using Assets.Code.Model.Configuration;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameOverTests : GameTest
	{
		GameOverView GameOver()
		{
			// GetComponentInChildren yields null when no active GameOverView is below View, which
			// TheGameOverViewFollowsTheLastEmbryo relies on.
			return View.Instance.GetComponentInChildren<GameOverView>();
		}

		[Fact]
		public void RunningOutOfFuelShowsTheEndPopupThenTheScore()
		{
			Player player = NewGame();
			// The run warps to star 3 and saves. This lets the test check that the save file is
			// gone and a drifting ship is left at index 3 after game over.
			player.Warp("forward", "3");
			SaveManager.Instance.SaveGame();
			// Taking exactly 100 leaves fuel at zero without ending the run; one more unit
			// triggers OutOfFuel.
			GameplayManager.Instance.ChangeFuel(-100);
			Assert.Equal(GameOverType.None, player.GameOver);
			GameplayManager.Instance.ChangeFuel(-1);
			Assert.Equal(GameOverType.OutOfFuel, player.GameOver);
			MainView.UI hud = MainView.Instance.ui;
			Assert.True(hud.PopupEnd.IsVisible);
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("noFuel"), hud.EndOfAdventureTitle.text);

			// The host clicks GameplayManager's ShowGameOverView, which switches to the score view
			// and hides the gauges and the pause button.
			Type("click GameplayManager ShowGameOverView");
			Assert.True(player.IsGameOver);
			GameOverView view = GameOver();
			Assert.Equal(view.transform, View.Instance.CurrentView);
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("outOfFuelTitle"), view.ScoreTitle.text);
			Assert.Equal("1", view.StarSystemsVisited.text);
			Assert.False(View.Instance.Gauges.gameObject.activeSelf);
			Assert.False(hud.PauseButton.gameObject.activeSelf);
			int score = PlayerPrefs.GetInt("CurrentScore");
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("score", score), view.Score.text);
			Assert.Equal(score, LeaderBoardManager.Instance.LastScore);
			Assert.False(SaveManager.Instance.ExistSaveFilePath());
			Assert.Equal("GameOverMusic", Audio.Instance.CurrentMusic.name);
			Assert.True(CemeteryManager.Instance.GetDerivingSpaceShip(3) != null);
			Assert.True(GameplayManager.Instance.ShowGameOver());
		}

		[Fact]
		public void TheScoreAddsTheEndingTheBonusesTheEasyCutAndThenTheHumans()
		{
			Player player = NewGame();
			GameplayManager gameplay = GameplayManager.Instance;
			player.Warp("forward", "10");
			player.CountVisitedStars = 4;
			player.CountStarsDestroyed = 1;
			player.CountSpaceShipUsed = 2;
			player.LastChanceUsed = 1;
			player.SpaceShip.AddResource(ResourceType.Human, 3);
			player.SpaceShip.BonusPower = 0.55f;
			// Easy mode cuts everything except the humans to 70%. That is why the human bonus is
			// added after the cast to int in the expected value.
			gameplay.Parameters.EasyGame = true;
			player.GameOver = GameOverType.YellowEnding;
			gameplay.ShowGameOverView();
			// 10 x 9 + 4 x 99 + 1 x 999 + (9 + 11 + 0) x 99 + 2 x 999 + 1000 + 50000, then 70 % of it, then 3 x 1000.
			int expected = (int)((90 + 396 + 999 + 20 * 99 + 1998 + 1000 + 50000) * 0.7f) + 3 * gameplay.ScorePerHuman;
			Assert.Equal(expected, PlayerPrefs.GetInt("CurrentScore"));
			Assert.Equal("3", GameOver().HumansSaved.text);
			Assert.Contains(LanguageDictionary.Instance.GetInterfaceDesc("easyDiff"), GameOver().Score.text);
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("savior"), GameOver().ScoreTitle.text);
			// With no earlier best stored, this score also becomes the best.
			Assert.Equal(expected, PlayerPrefs.GetInt("BestScore"));
		}

		[Fact]
		public void TheBestScoreIsKeptOverALowerOne()
		{
			// Seeding BestScore before NewGame lets it survive into the run. After a blue ending
			// the stored best stays 900000 and is the one displayed.
			PlayerPrefs.SetInt("BestScore", 900000);
			Player player = NewGame();
			player.GameOver = GameOverType.BlueEnding;
			GameplayManager.Instance.ShowGameOverView();
			int score = PlayerPrefs.GetInt("CurrentScore");
			Assert.True(score >= GameplayManager.Instance.ScoreBlueEnding);
			Assert.Equal(900000, PlayerPrefs.GetInt("BestScore"));
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("best", 900000), GameOver().BestScore.text);
		}

		[Fact]
		public void TheGameOverViewFollowsTheLastEmbryo()
		{
			Player player = NewGame();
			EmbryoManager embryos = EmbryoManager.Instance;
			// This name has no PlayerPrefs entry. The first ShowGameOverView removes it and shows
			// the unviable-embryo popup instead of the score view, leaving one embryo.
			embryos.ListEmbyos.Add("gone.ebr");
			player.SpaceShip.CreateTechnologyItem(TechnologyType.Embryo);
			GameplayManager.Instance.ShowGameOverView();
			Assert.Single(embryos.ListEmbyos);
			Assert.True(MainView.Instance.ui.PopupUnviableEmbryo.IsVisible);
			Assert.Null(GameOver());

			// Once gone.ebr has a value of 2, the next call empties the list and finally shows the
			// score view.
			PlayerPrefs.SetInt("gone.ebr", 2);
			GameplayManager.Instance.ShowGameOverView();
			Assert.Empty(embryos.ListEmbyos);
			Assert.NotNull(GameOver());
			Assert.True(player.IsGameOver);
		}

		[Fact]
		public void TheLastChanceSavesOrLosesTheShipByItsRoll()
		{
			Player player = NewGame();
			GameplayManager gameplay = GameplayManager.Instance;
			bool? consumed = null;
			// A LastChance of 100 passes the roll. It halves to 50, LastChanceUsed counts 1, and
			// the achievement key is written.
			player.LastChance = 100;
			gameplay.ShowPopupLastChance(c => consumed = c);
			Assert.True(View.Instance.PopupLastChance.IsVisible);
			Type("click GameplayManager OkPopupLastChance");
			Assert.Null(consumed);
			Assert.Equal(50, player.LastChance);
			Assert.Equal(1, player.LastChanceUsed);
			Assert.True(PlayerPrefs.HasKey("AchievementSurviveLastChance"));
			// The callback only fires once the message popup closes, and then it receives false.
			Type("click Canvas/ModalPanelPopup/PopupMessage(Clone) Close", "wait 0.3");
			Assert.False(consumed.Value);

			// At 0 the roll fails and the callback receives true at once. A second Ok with no
			// popup shown leaves the count at 2.
			player.LastChance = 0;
			consumed = null;
			gameplay.ShowPopupLastChance(c => consumed = c);
			gameplay.OkPopupLastChance();
			Assert.True(consumed.Value);
			Assert.Equal(2, player.LastChanceUsed);
			gameplay.OkPopupLastChance();
			Assert.Equal(2, player.LastChanceUsed);
		}

		[Fact]
		public void GivingUpFromThePauseEndsTheGameAndForgetsTheEmbryos()
		{
			Player player = NewGame();
			player.SpaceShip.CreateTechnologyItem(TechnologyType.Embryo);
			// GiveUp only opens the confirmation. The game over, hiding the pause panel and
			// clearing the embryos all wait for Confirm.
			Type("key Escape", "click GameplayManager GiveUp");
			Assert.Equal(GameOverType.None, player.GameOver);
			Type("click Canvas/Popups/PopupConfirm Confirm");
			Assert.Equal(GameOverType.GiveUp, player.GameOver);
			Assert.False(MainView.Instance.ui.PausePanel.IsVisible);
			Assert.Empty(EmbryoManager.Instance.ListEmbyos);
			Assert.Equal(LanguageDictionary.Instance.GetInterfaceDesc("giveUpTitle"), GameOver().ScoreTitle.text);
		}

		[Fact]
		public void TheGameOverViewRestartsShowsTheShipSharesAndAsksToSignIn()
		{
			// The run starts in the tutorial so the test can show that Restart turns it off.
			Player player = NewGame(tutorial: true);
			player.GameOver = GameOverType.OutOfHull;
			GameplayManager.Instance.ShowGameOverView();
			GameOverView gameOver = GameOver();
			string view = "Canvas/GameOver(Clone)";
			Type("click " + view + " ShowIOSLeaderboard");
			// The host's counters record the leaderboard sign-in request and the Twitter upload.
			Assert.Equal(1, IOS_GameCenterManager.Instance.AuthenticationsRequested);
			int shares = TwitterHandler.Instance.UploadsRequested;
			Type("click " + view + " PublishScoreOnTwitter");
			Assert.Equal(shares + 1, TwitterHandler.Instance.UploadsRequested);
			// Publishing on Twitter switches to the ship view, and ShowSpaceShip keeps it there.
			Assert.Equal(View.Instance.SpaceShipView.transform, View.Instance.CurrentView);
			gameOver.ShowSpaceShip();
			Assert.Equal(View.Instance.SpaceShipView.transform, View.Instance.CurrentView);

			// Restart reloads the game scene within 0.3 s with a fresh player at star 0 with full
			// hull.
			gameOver.Restart();
			Type("wait 0.3");
			Assert.Equal(Constant.GAME_SCENE, Engine.LoadedScene);
			player = GameplayManager.Instance.Player;
			Assert.False(player.IsPlayingTutorial);
			Assert.False(player.IsGameOver);
			Assert.Equal(0, player.CurrentStar.Index);
			Assert.Equal(100, player.Hull);
		}

		[Fact]
		public void LeavingGoesToTheMenuAfterConfirmationOrQuits()
		{
			NewGame();
			// Leaving for the main menu waits for confirmation, so the scene stays the game scene
			// until Confirm.
			Type("click GameplayManager BackToMainMenu");
			Assert.Equal(Constant.GAME_SCENE, Engine.LoadedScene);
			Type("click Canvas/Popups/PopupConfirm Confirm");
			Assert.Equal(Constant.MAIN_MENU_SCENE, Engine.LoadedScene);
			// The loading scene is reloaded before each click so a GameplayManager exists to
			// receive it.
			Type("load " + Constant.LOADING_SCENE, "wait 0.3", "click GameplayManager ShowMainMenu");
			Assert.Equal(Constant.MAIN_MENU_SCENE, Engine.LoadedScene);
			Type("load " + Constant.LOADING_SCENE, "wait 0.3", "click GameplayManager QuitGame");
			Assert.True(Engine.QuitRequested);
		}
	}
}
