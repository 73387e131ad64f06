/*
 * Builds the end-of-game screen. LoadView hides the galaxy, gauge, ship and planet panels and the
 * pause button, then fills the statistic labels from the player record. On its first run for this
 * instance it also calls ComputeScore, which weighs the player's counters, ship bonuses and ending
 * into a score, keeps the best score in PlayerPrefs, fills the score labels and publishes the
 * score. The remaining public methods are button actions, and all shared state is read through the
 * GameplayManager and View singletons.
 */
using System;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameOverView : MonoBehaviour
{
    public Text Score;

    public Text BestScore;

    public Text ScoreTitle;

    public Text StarSystemsVisited;

    public Text TechnosLearned;

    public Text SpaceShipsUsed;

    public Text StarsDestroyed;

    public Text PlanetsTerraformed;

    public Text WormholeJumps;

    public Text AlienRacesDiscovered;

    public Text LastChanceUsed;

    public Text HumansSaved;

    /// <summary>
    /// Static handle reassigned in OnEnable, so it refers to the most recently enabled instance.
    /// </summary>
    public static GameOverView Instance;

    /// <summary>
    /// Set on the first LoadView, so later loads only refresh the labels while scoring, save
    /// deletion and the music change happen once per instance.
    /// </summary>
    private bool gameOverAllreadyShown;

    public void OnEnable()
    {
        Instance = this;
    }

    private void LoadView()
    {
        View.Instance.GalaxyView.gameObject.SetActive(false);
        View.Instance.GaugeFuel.gameObject.SetActive(false);
        View.Instance.GaugeOxygen.gameObject.SetActive(false);
        View.Instance.GaugeHull.gameObject.SetActive(false);
        View.Instance.MainButtons.gameObject.SetActive(false);
        View.Instance.Gauges.gameObject.SetActive(false);
        View.Instance.MiniSpaceShipView.gameObject.SetActive(false);
        View.Instance.OrbitalView.gameObject.SetActive(false);
        View.Instance.LandView.gameObject.SetActive(false);
        View.Instance.GardenPlanetView.gameObject.SetActive(false);
        View.Instance.Landscapes.gameObject.SetActive(false);
        View.Instance.AbandonedSpaceShipView.gameObject.SetActive(false);
        View.Instance.SpaceStationView.gameObject.SetActive(false);

        this.StarSystemsVisited.text = GameplayManager.Instance.Player.CountVisitedStars.ToString();
        this.TechnosLearned.text = GameplayManager.Instance.Player.ListLearnTechnologies.Count.ToString();
        this.SpaceShipsUsed.text = GameplayManager.Instance.Player.CountSpaceShipUsed.ToString();
        this.StarsDestroyed.text = GameplayManager.Instance.Player.CountStarsDestroyed.ToString();
        this.PlanetsTerraformed.text = GameplayManager.Instance.Player.CountPlanetsTerraformed.ToString();
        this.WormholeJumps.text = GameplayManager.Instance.Player.CountWormholeJumps.ToString();
        this.AlienRacesDiscovered.text = GameplayManager.Instance.Player.AlienRacesIdDiscovered.Count.ToString();
        this.LastChanceUsed.text = GameplayManager.Instance.Player.LastChanceUsed.ToString();

        // Only the yellow ending counts the humans aboard the ship as saved, and every other
        // ending shows zero.
        if (GameplayManager.Instance.Player.GameOver == GameOverType.YellowEnding)
        {
            this.HumansSaved.text = GameplayManager.Instance.Player.SpaceShip.GetResourceCount(ResourceType.Human).ToString();
        }
        else
        {
            this.HumansSaved.text = "0";
        }

        View.Instance.MainView.ui.PauseButton.gameObject.SetActive(false);

        if (!this.gameOverAllreadyShown)
        {
            this.gameOverAllreadyShown = true;

            this.ComputeScore();

            // Runs after ComputeScore, so the score is stored in PlayerPrefs before the standard
            // save file is removed.
            SaveManager.Instance.DeleteSavedGame(SaveManager.STD_FILE_NAME);

            SoundReference.Instance.NextMusicType = SoundReference.MusicType.GameOver;
        }
    }

    private void ComputeScore()
    {
        // The ship is recorded in the cemetery at the current star's index before any scoring.
        CemeteryManager.Instance.AddShipToCemetery(GameplayManager.Instance.Player.SpaceShip, GameplayManager.Instance.Player.CurrentStar.Index);

        // Stays 0 when GameOver matches none of the four endings, so no ending bonus is added.
        int bonusEnding = 0;

        if (GameplayManager.Instance.Player.GameOver == GameOverType.GreenEnding)
        {
            bonusEnding = GameplayManager.Instance.ScoreGreenEnding;
        }

        if (GameplayManager.Instance.Player.GameOver == GameOverType.BlueEnding)
        {
            bonusEnding = GameplayManager.Instance.ScoreBlueEnding;
        }

        if (GameplayManager.Instance.Player.GameOver == GameOverType.RedEnding)
        {
            bonusEnding = GameplayManager.Instance.ScoreRedEnding;
        }

        if (GameplayManager.Instance.Player.GameOver == GameOverType.YellowEnding)
        {
            bonusEnding = GameplayManager.Instance.ScoreYellowEnding;
        }

        // A lower BonusPower gives a higher factor, rounded to the nearest whole number. For
        // example, 0.3 gives floor(10 + 0.5) = 10, and 0.55 gives (100 - 10) / 10 = 9, then
        // floor(9.5) = 9.
        float powerBonusFactor = Mathf.Floor(((100 - ((GameplayManager.Instance.Player.SpaceShip.BonusPower - 0.3f) * 40f)) / 10) + 0.5f);

        // This follows the same pattern with base 1.35 and slope 18. A BonusEcosystem of 1.35
        // gives 10, and 1.9 gives (100 - 9.9) / 10 = 9.01, then floor(9.51) = 9.
        float ecosystemBonusFactor = Mathf.Floor(((100 - ((GameplayManager.Instance.Player.SpaceShip.BonusEcosystem - 1.35f) * 18f)) / 10) + 0.5f);

        // A higher BonusResistance gives a higher factor. A value of 1 gives floor(0.5) = 0, and
        // 2.4 gives 140 / 14 / 10 = 1, then floor(1.5) = 1.
        float resistanceBonusFactor = Mathf.Floor(((GameplayManager.Instance.Player.SpaceShip.BonusResistance - 1f) * 100 / 14 / 10) + 0.5f);

        // The weighted sum is rounded up. Each visited star is worth 99, or 198 when
        // StellarTwilight is on, and each of the three bonus factors is worth 99 per point.
        int score = (int)Mathf.Ceil((GameplayManager.Instance.Player.CurrentStar.Index * 9f) +
                                (GameplayManager.Instance.Player.CountVisitedStars * (99f * (GameplayManager.Instance.Parameters.StellarTwilight ? 2 : 1)))
                                + ((GameplayManager.Instance.Player.CountStarsDestroyed + GameplayManager.Instance.Player.CountPlanetsTerraformed) * 999f)
                                + (GameplayManager.Instance.Player.AlienRacesIdDiscovered.Count * 50f)
                                + ((powerBonusFactor + ecosystemBonusFactor + resistanceBonusFactor) * 99f)
                                + (GameplayManager.Instance.Player.ListLearnTechnologies.Count * 999f)
                                + (GameplayManager.Instance.Player.CountSpaceShipUsed * 999f)
                                + (GameplayManager.Instance.Player.LastChanceUsed * 1000f)
                                + (GameplayManager.Instance.Player.CountWormholeJumps * 999f)
                                + bonusEnding);


        // The easy-game multiplier truncates toward zero, so 1001 becomes 700. The yellow-ending
        // human bonus below is added afterwards and is not reduced.
        score = (int)(score * (GameplayManager.Instance.Parameters.EasyGame ? 0.7f : 1f));

        if (GameplayManager.Instance.Player.GameOver == GameOverType.YellowEnding)
        {
            score += (GameplayManager.Instance.Player.SpaceShip.GetResourceCount(ResourceType.Human) * GameplayManager.Instance.ScorePerHuman);
        }

        int best = 0;

        // When no best score has been stored yet, the best score starts at 0.
        if (PlayerPrefs.HasKey("BestScore"))
        {
            best = PlayerPrefs.GetInt("BestScore");
        }

        // BestScore is rewritten only when the new score is strictly higher, while CurrentScore is
        // written every time.
        if (score > best)
        {
            best = score;
            PlayerPrefs.SetInt("BestScore", best);
        }

        PlayerPrefs.SetInt("CurrentScore", score);

        PlayerPrefs.Save();

        this.Score.text = LanguageDictionary.Instance.GetInterfaceDesc("score", score);

        // The easy-difficulty label is appended after the localized score text.
        if (GameplayManager.Instance.Parameters.EasyGame)
        {
            this.Score.text += " (" + LanguageDictionary.Instance.GetInterfaceDesc("easyDiff") + ")";
        }

        this.BestScore.text = LanguageDictionary.Instance.GetInterfaceDesc("best", best);

        this.ScoreTitle.text = GameplayManager.Instance.GetTitleScore();

        LeaderBoardManager.Instance.PublishScore(score);
    }

    public void Restart()
    {
        GameplayManager.Instance.RestartGame();
    }

    public void ShowSpaceShip()
    {
        View.Instance.SpaceShipView.GetComponent<ViewConfiguration>().ChangeView();
    }

    public void Quit()
    {
        GameplayManager.Instance.BackToMainMenuImmediate();
    }

    public void ShowIOSLeaderboard()
    {
        // When the user is not authenticated, this call only starts authentication and does not
        // open the leaderboard.
        if (Social.localUser.authenticated)
        {
            Social.ShowLeaderboardUI(); // Show all leaderboard
        }
        else
        {
            IOS_GameCenterManager.Instance.Authenticate();
        }
    }

    public void PublishScoreOnTwitter()
    {
        // The upload method is passed as a callback to ShowSpaceShipView.
        View.Instance.MainView.ShowSpaceShipView(TwitterHandler.Instance.UploadScreenshotAfterLogin);
    }
}
