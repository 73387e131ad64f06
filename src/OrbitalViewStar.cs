/*
 * Drives the orbit screen of a star. LoadView shows the panel, shows only the scan, probe and
 * death-seed buttons whose technology is working, and sets the background and ship tint from the
 * Data entry whose type matches the current star. ShowPopupProbe hands the panel to ProbeView so
 * the probe flow can hide it and restore it later. PlantDeathSeed spends Omega to destroy the star
 * and then changes to the ending view or the black hole view. UnloadView resets the mini ship
 * tint.
 */
using System;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

public class OrbitalViewStar : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public Panel Panel;
        public Transform ButtonScan;
        public Transform ButtonProbe;
        public Transform ButtonDeathSeed;
    }

    public UI ui;

    public void ShowPopupProbe()
    {
        // Passing ui.Panel lets ProbeView hide this panel while its popup is open and show it
        // again afterwards.
        View.Instance.ProbeView.ShowPopupProbe(ui.Panel);
    }

    public void PlantDeathSeed()
    {
        if (GameplayManager.Instance.Player.HasResource(ResourceType.Omega))
        {
            View.Instance.PopupConfirm.Show(delegate ()
            {
                // Everything in this block runs only after the confirm popup is accepted;
                // declining leaves the Omega count and the star unchanged.
                GameplayManager.Instance.Player.SpaceShip.LoseResource(ResourceType.Omega, 1);
                GameplayManager.Instance.Player.CountStarsDestroyed++;
                GameplayManager.Instance.Player.CurrentStar.Destroy();

                // IsBlueObjective is read after Destroy, so the choice between the blue ending and
                // the black hole view depends on how the star reports this flag once destroyed.
                if (GameplayManager.Instance.Player.CurrentStar.IsBlueObjective)
                {
                    View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabBlueEnding.Reference, true);
                }
                else
                {
                    View.Instance.OrbitalBlackHoleView.ChangeView();
                }
            });
        }
        else
        {
            View.Instance.ShowPopup(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"));
        }
    }

    public void LoadView()
    {
        if (this.gameObject.activeSelf)
        {
            ui.Panel.Show();

            ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));
            ui.ButtonProbe.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.Ultraprobe));
            ui.ButtonDeathSeed.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.DeathSeed));

            // Takes the first SolarSystem in Data whose Type matches the current star's type; its
            // Orbit sprite becomes the background.
            SolarSystem solarSystem = Data.Instance.SolarSystems.Find((SolarSystem ss) => { return ss.Type == GameplayManager.Instance.Player.CurrentStar.Type; });
            View.Instance.Background.sprite = solarSystem.Orbit.Reference;

            if (View.Instance.CurrentMiniSpaceShip != null)
            {
                // The tint is applied only when a mini ship exists, and UnloadView sets it back to
                // white.
                View.Instance.CurrentMiniSpaceShip.color = solarSystem.ColorStartShip;
            }

            AchievementManager.Instance.UnlockAchievement(AchievementType.OrbitAStar);
        }
    }

    public void UnloadView()
    {
        if (View.Instance.CurrentMiniSpaceShip != null)
        {
            View.Instance.CurrentMiniSpaceShip.color = Color.white;
        }
    }
}
