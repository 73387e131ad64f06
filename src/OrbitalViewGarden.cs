/*
 * Orbit screen for a garden planet. LoadView shows the panel and reveals the scan button only with
 * a working GeoScan. It applies the selected planet's materials and initial rotation, shows clouds
 * and hides rings and terraformation. The planet is lit from the star or the black hole, and the
 * orbital camera replaces the GUI effects camera. UnloadView swaps the two cameras back.
 * ShowPopupLand runs through the interplanetary reactor technology check before showing landing
 * costs.
 */
using UnityEngine;
using System;
using Assets.Code.Model;
using UnityEngine.Assertions;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Code.Model.Others;

public class OrbitalViewGarden : MonoBehaviour
{
    #region Public

    public UI ui;
    #region Methods

    public void ShowPopupLand()
    {
        if (this.ui.PopupLanding != null)
        {
            // The first delegate fills in the computed fuel and hull costs, opens the landing
            // popup and hides the panel. Panel.Show is passed as the second delegate.
            GameplayManager.Instance.DoActionWithTechnology(TechnologyType.InterplanetaryReactor, () =>
            {
                this.ui.FuelText.text = GameplayManager.Instance.ComputeFuelConsumptionLandOnGarden().ToString();
                this.ui.HullText.text = GameplayManager.Instance.ComputeDamagesLandOnGarden().ToString();
                this.ui.PopupLanding.Show();
                this.ui.Panel.Hide();
            }, this.ui.Panel.Show);
        }
    }

    public void LoadView()
    {
        // Uses activeInHierarchy, so the whole parent chain must be active.
        if (this.gameObject.activeInHierarchy)
        {
            this.ui.Panel.Show();
            this.ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));

            // IndexRendering from the current star's selected planet chooses which garden
            // rendering supplies the atmosphere, surface material and back light.
            Assets.Code.Model.SolarSystem.PlanetInfo planetInfos = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<Assets.Code.Model.SolarSystem.PlanetInfo>();
            RenderingPlanet3D rendering = PlanetTexture.Instance.GetRendering(Assets.Code.Model.PlanetType.Garden, planetInfos.IndexRendering);

            // The atmosphere object is optional, while the surface renderer is required.
            if (View.Instance.PlanetAtmosphere != null)
            {
                View.Instance.PlanetAtmosphere.GetComponent<Renderer>().material = rendering.Atmosphere;
            }

            View.Instance.PlanetSurface.GetComponent<Renderer>().material = rendering.InSolarSystem;

            View.Instance.PlanetClouds.gameObject.SetActive(true);
            View.Instance.PlanetRings.gameObject.SetActive(false);
            View.Instance.PlanetTerraformation.gameObject.SetActive(false);

            View.Instance.PlanetSurface.rotation = Quaternion.Euler(planetInfos.InitialRotation.x, planetInfos.InitialRotation.y, 0f);

            // Both lights are looked up by name on the parent, so renaming either child breaks
            // LoadView.
            Light frontLight = this.transform.parent.Find("FrontLight").GetComponent<Light>();
            Light backLight = this.transform.parent.Find("BackLight").GetComponent<Light>();

            // The front light copies the colour of the black hole's Light child or of the star
            // light; the back light always comes from the planet rendering.
            if (GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.BlackHole)
            {
                frontLight.color = SolarSystemView.Instance.ui.BlackHole.transform.FindChild("Light").GetComponent<Light>().color;
                backLight.color = rendering.BackLight;
            }
            else
            {
                frontLight.color = SolarSystemView.Instance.ui.Star.uiStar.Light.color;
                backLight.color = rendering.BackLight;
            }

            // UnloadView reverses this camera swap exactly.
            View.Instance.CameraOrbital.gameObject.SetActive(true);
            View.Instance.CameraGUIFx.gameObject.SetActive(false);
        }
    }

    public void UnloadView()
    {
        View.Instance.CameraOrbital.gameObject.SetActive(false);
        View.Instance.CameraGUIFx.gameObject.SetActive(true);
    }
    #endregion
    #endregion

    [System.Serializable]
    public class UI
    {
        public Panel Panel;
        public Popup PopupLanding;

        public Text FuelText;
        public Text HullText;

        public Transform ButtonScan;
    }
}
