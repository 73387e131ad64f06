/*
 * Orbit screen for a gas planet. LoadView shows the panel and reveals the scan button only with a
 * working GeoScan. It applies the selected planet's materials and hides clouds and terraformation.
 * Rings are shown and tinted when the planet has a ring id. The planet's initial rotation is
 * restored unless the screen is returning from the resource-found view. The planet is lit from the
 * star or the black hole, and the orbital camera replaces the GUI effects camera until UnloadView
 * swaps them back. Probe launching is handed to ProbeView together with this panel.
 */
using UnityEngine;
using System;
using Assets.Code.Model;
using UnityEngine.Assertions;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Code.Model.Others;

public class OrbitalViewGas : MonoBehaviour
{
    #region Public

    public UI ui;

    #region Methods

    public void ShowPopupProbe()
    {
        // The panel is handed over so ProbeView can act on this screen's panel around the probe
        // popup.
        View.Instance.ProbeView.ShowPopupProbe(this.ui.Panel);
    }

    public void LoadView()
    {
        if (this.gameObject.activeInHierarchy)
        {
            this.ui.Panel.Show();
            this.ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));

            Assets.Code.Model.SolarSystem.PlanetInfo planetInfos = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<Assets.Code.Model.SolarSystem.PlanetInfo>();
            RenderingPlanet3D rendering = PlanetTexture.Instance.GetRendering(Assets.Code.Model.PlanetType.Gas, planetInfos.IndexRendering);

            if (View.Instance.PlanetAtmosphere != null)
            {
                View.Instance.PlanetAtmosphere.GetComponent<Renderer>().material = rendering.Atmosphere;
            }

            View.Instance.PlanetSurface.GetComponent<Renderer>().material = rendering.InSolarSystem;

            View.Instance.PlanetClouds.gameObject.SetActive(false);
            View.Instance.PlanetTerraformation.gameObject.SetActive(false);

            // A ring id of 0 or less means no rings. A positive id n selects RingsTextures[n - 1],
            // so id 1 uses the first texture.
            int ringID = planetInfos.GetRingId();

            if (ringID > 0)
            {
                View.Instance.PlanetRings.gameObject.SetActive(true);
                // Accessing Renderer.material gives the rings their own material instance, so
                // these texture and colour changes do not alter the shared asset.
                View.Instance.PlanetRings.GetComponent<Renderer>().material.SetTexture("_MainTex", RenderingReference.Instance.RenderingData.RingsTextures[ringID - 1]);
                // The ring tint lerps from black toward the star light by 0.5 plus
                // Dice.Range(0.2f, 0.4f). A draw of 0.3 gives a factor of 0.8, or 80% of the light
                // colour.
                Color ambientColor = Color.Lerp(Color.black, SolarSystemView.Instance.ui.Star.uiStar.Light.color, 0.5f + Dice.Range(0.2f, 0.4f));
                View.Instance.PlanetRings.GetComponent<Renderer>().material.SetColor("_Color", ambientColor);
            }
            else
            {
                View.Instance.PlanetRings.gameObject.SetActive(false);
            }

            // When there is no ResourceFoundView instance the rotation is always reset. When
            // coming back from that view the planet keeps its current orientation.
            if (ResourceFoundView.Instance == null || View.Instance.PreviousView != ResourceFoundView.Instance.transform)
            {
                View.Instance.PlanetSurface.rotation = Quaternion.Euler(planetInfos.InitialRotation.x, planetInfos.InitialRotation.y, 0f);
            }

            Light frontLight = this.transform.parent.Find("FrontLight").GetComponent<Light>();
            Light backLight = this.transform.parent.Find("BackLight").GetComponent<Light>();

            // Same lighting rule as the garden view: the front light follows the black hole or the
            // star, and the back light follows the rendering.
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

        public Transform ButtonScan;
    }
}
