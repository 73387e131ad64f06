/*
 * Orbit screen for a black hole. LoadView shows the panel and shows the wormhole button only when
 * a working wormhole generator is present. It then switches the HUD to black-hole colours and
 * tints the mini ship with the matching solar system's colour, and UnloadView resets that tint to
 * white. EnterBlackHole spends one Omega to jump. At the green objective star, once the legacy red
 * has been viewed, it builds the red ending view; otherwise it enables black hole mode and returns
 * to the galaxy view.
 */
using UnityEngine;
using System;
using Assets.Code.Model;
using UnityEngine.UI;

public class OrbitalViewBlackHole : MonoBehaviour
{
    #region Public

    public UI ui;

    #region Methods

    public void EnterBlackHole()
    {
        // Without Omega nothing is spent or recorded; a localised popup states the requirement
        // instead.
        if (GameplayManager.Instance.Player.HasResource(ResourceType.Omega))
        {
            // The Omega is removed, the achievement unlocked and the jump counter incremented
            // before choosing the destination, so both branches pay the same cost.
            GameplayManager.Instance.Player.SpaceShip.LoseResource(ResourceType.Omega, 1);
            AchievementManager.Instance.UnlockAchievement(AchievementType.TravelThroughWormhole);
            GameplayManager.Instance.Player.CountWormholeJumps++;

            if (GameplayManager.Instance.Player.CurrentStar.Index == GameplayManager.Instance.PositionGreenObjective && GameplayManager.Instance.Player.IsLegacyRedViewed)
            {
                GameplayManager.Instance.Player.IsRedEnding = true;

                // The ending view is instantiated first so that its ChangeView method can be
                // handed to the orbital view's ChangeView as the follow-up action.
                ViewConfiguration viewConfig = View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabRedEnding.Reference,false);
                // Only the rocky orbital view is left active, and it is loaded before the view
                // change.
                View.Instance.OrbitalRockyView.gameObject.SetActive(true);
                View.Instance.OrbitalGasView.gameObject.SetActive(false);
                View.Instance.OrbitalGardenView.gameObject.SetActive(false);

                OrbitalViewRocky rocky = View.Instance.OrbitalRockyView.GetComponent<OrbitalViewRocky>();
                rocky.LoadView();

                View.Instance.OrbitalView.gameObject.GetComponent<ViewConfiguration>().ChangeView(viewConfig.ChangeView);
            }
            else
            {
                // UpdateBlackHoleRendering reads this flag to invert the HUD gauges.
                GameplayManager.Instance.IsInBlackHoleMode = true;
                View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView();
            }
        }
        else
        {
            View.Instance.ShowPopup(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"), null, TextAnchor.UpperCenter);
        }
    }

    public void LoadView()
    {
        // An inactive object skips everything, including the OrbitABlackHole achievement.
        if (this.gameObject.activeSelf)
        {
            this.ui.Panel.Show();

            this.ui.ButtonWormhole.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.WormholeGenerator));

            MainView.Instance.UpdateBlackHoleRendering();

            // The first SolarSystem whose type matches the current star's type supplies the ship
            // tint. If none matches, solarSystem is null and reading its colour throws when a mini
            // ship exists.
            SolarSystem solarSystem = Data.Instance.SolarSystems.Find((ss) => { return ss.Type == GameplayManager.Instance.Player.CurrentStar.Type; });

            if (View.Instance.CurrentMiniSpaceShip != null)
            {
                View.Instance.CurrentMiniSpaceShip.color = solarSystem.ColorStartShip;
            }

            AchievementManager.Instance.UnlockAchievement(AchievementType.OrbitABlackHole);
        }
    }

    public void UnloadView()
    {
        if (View.Instance.CurrentMiniSpaceShip != null)
        {
            View.Instance.CurrentMiniSpaceShip.color = Color.white;
        }
    }

    #endregion
    #endregion

    [System.Serializable]
    public class UI
    {
        public Panel Panel;
        public Transform ButtonWormhole;
    }
}
