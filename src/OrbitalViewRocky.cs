/*
 * Drives the orbit screen of a rocky planet: it sets up the 3D planet, lights and cameras, and
 * handles landing and planting a life seed. LoadView and UnloadView switch between the orbital
 * camera and the GUI effects camera. Land and ShowPopupLand both compute the landing fuel cost
 * from GameplayManager, so the amount shown in the popup and the amount charged come from the same
 * call. PlantLifeSeed changes the selected PlanetInfo in place and turns it into a garden planet.
 * Two seconds later, AfterTerraformation hands control back to the solar system view.
 */
using UnityEngine;
using System;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;

public class OrbitalViewRocky : MonoBehaviour
{
	/// <summary>
	/// Inspector-wired references; every field is dereferenced without a null check except
	/// PopupLanding, which ShowPopupLand tests first.
	/// </summary>
	[Serializable]
    public class UI
    {
        public Panel Panel;
        public Popup PopupLanding;
        public UnityEngine.UI.Text FuelText;
        public Transform ButtonScan;
        public Transform ButtonLifeSeed;
        public Animator PlanetAnimator;
    }

    public UI ui;

    public void Land()
    {
        // The cost is recomputed here rather than read from FuelText, so it matches the current
        // game state even if the popup text has gone stale.
        int fuel = GameplayManager.Instance.ComputeFuelConsumptionLandOnRocky();

        // Only a strictly larger cost is refused; with cost 3 and fuel 3 the landing goes ahead
        // and fuel drops to 0.
        if (fuel > GameplayManager.Instance.Player.Fuel)
        {
            GameplayManager.Instance.ShowPopupLastChance();
            return;
        }

        // Reached only when fuel is sufficient; the last-chance popup path returns before any fuel
        // is spent.
        GameplayManager.Instance.ChangeFuel(-fuel, true);
    }

    public void ShowPopupLand()
    {
        if (ui.PopupLanding != null)
        {
            // The first delegate fills and opens the landing popup, and ui.Panel.Show is passed as
            // the second delegate.
            GameplayManager.Instance.DoActionWithTechnology(TechnologyType.InterplanetaryReactor, delegate ()
            {
                ui.FuelText.text = GameplayManager.Instance.ComputeFuelConsumptionLandOnRocky().ToString();
                ui.PopupLanding.Show();
                ui.Panel.Hide();
            }, ui.Panel.Show);
        }
    }

    /// <summary>
    /// Requires at least one Omega resource; otherwise a localized "omegaNeeded" popup is shown and
    /// nothing changes.
    /// </summary>
    public void PlantLifeSeed()
    {
        if (GameplayManager.Instance.Player.HasResource(ResourceType.Omega))
        {
            View.Instance.PopupConfirm.Show(delegate ()
            {
                SoundReference.Instance.PlayLifeSeed();
            	
                GameplayManager.Instance.Player.SpaceShip.LoseResource(ResourceType.Omega, 1);
                GameplayManager.Instance.Player.CountPlanetsTerraformed++;

                ui.PlanetAnimator.Play("Planet_Terraformation");

                // MonoBehaviour.Invoke finds the method by its string name after 2 seconds, so
                // renaming AfterTerraformation silently breaks the return to the solar system
                // view.
                Invoke("AfterTerraformation", 2);

                // The selected object info is changed in place, so every other reader of this
                // PlanetInfo sees the garden planet type and the new rendering indices.
                PlanetInfo planetInfo = GameplayManager.Instance.Player.SelectedSpatialObjectInfo as PlanetInfo;
                planetInfo.Type = SpatialObjectType.GardenPlanet;

                // When the current star's index equals PositionYellowObjective, fixed rendering
                // and background indices are used; any other star gets a random rocky rendering.
                if (GameplayManager.Instance.Player.CurrentStar.Index == GameplayManager.Instance.PositionYellowObjective)
                {
                    planetInfo.IndexRendering = 1;
                    planetInfo.IndexBackground = 0;
                }
                else
                {
                	planetInfo.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Rocky);

					RenderingPlanet3D compoundRenderingPlanet = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, planetInfo.IndexRendering);
                    
                    // The background index is drawn from the chosen rendering's Surfaces count, so
                    // it depends on IndexRendering having been set on the line above.
                    planetInfo.IndexBackground = Dice.Range(0, compoundRenderingPlanet.Surfaces.Count);
                }

                AchievementManager.Instance.UnlockAchievement(AchievementType.UseLifeSeed);
            });
        }
        else
        {
            View.Instance.ShowPopup(LanguageDictionary.Instance.GetInterfaceDesc("omegaNeeded"));
        }
    }

    private void AfterTerraformation()
    {
        SolarSystemView.Instance.ChooseOrbitSpatialObject();
    }

    public void LoadView()
    {
        // Does nothing when the object is inactive in the hierarchy, so calling it on a hidden
        // view leaves cameras and materials untouched.
        if (this.gameObject.activeInHierarchy)
        {
        	View.Instance.CameraOrbital.gameObject.SetActive(true);
        	View.Instance.CameraGUIFx.gameObject.SetActive(false);

            PlanetInfo planetInfo = null;
            RenderingPlanet3D planet3d = null;

            // On the red ending the panel is hidden and the planet is built from a fresh
            // TerrestrialPlanet info tilted -90 on x with the Earth rendering, instead of the
            // selected planet.
            if (GameplayManager.Instance.Player.IsRedEnding)
            {
                ui.Panel.gameObject.SetActive(false);

                planetInfo = new PlanetInfo(SpatialObjectType.TerrestrialPlanet);
                planetInfo.InitialRotation = new Vector2(-90, 0);

                planet3d = RenderingReference.Instance.RenderingData.RenderingEarth;

                // Both colour-correction components are optional references, so each one is
                // disabled only when it is present.
                if (View.Instance.CameraGUIFxColorCorrection != null)
                {
                    View.Instance.CameraGUIFxColorCorrection.enabled = false;
                }

                if (View.Instance.CameraOrbitalFxColorCorrection != null)
                {
                    View.Instance.CameraOrbitalFxColorCorrection.enabled = false;
                }
            }
            else
            {
                ui.Panel.Show();
                // The scan and life-seed buttons show only while the matching technology is
                // working, and they are re-evaluated on every load.
                ui.ButtonScan.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.GeoScan));
                ui.ButtonLifeSeed.gameObject.SetActive(GameplayManager.Instance.Player.HasWorkingTechnology(TechnologyType.LifeSeed));

                planetInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<PlanetInfo>();
                planet3d = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, planetInfo.IndexRendering);
            }

            // The atmosphere object is optional, while PlanetSurface, PlanetClouds, PlanetRings
            // and PlanetTerraformation are used without a null check.
            if (View.Instance.PlanetAtmosphere != null)
            {
                View.Instance.PlanetAtmosphere.GetComponent<Renderer>().material = planet3d.Atmosphere;
            }
            
            View.Instance.PlanetSurface.GetComponent<Renderer>().material = planet3d.InSolarSystem;

            View.Instance.PlanetClouds.gameObject.SetActive(false);
            View.Instance.PlanetRings.gameObject.SetActive(false);
            View.Instance.PlanetTerraformation.gameObject.SetActive(false);

            View.Instance.PlanetSurface.rotation = Quaternion.Euler(planetInfo.InitialRotation.x, planetInfo.InitialRotation.y, 0);

            // The lights are looked up by the sibling names "FrontLight" and "BackLight" under the
            // parent, so renaming them in the scene breaks this method.
            Light frontLight = transform.parent.Find("FrontLight").GetComponent<Light>();
            Light backLight = transform.parent.Find("BackLight").GetComponent<Light>();

            // Around a black hole the front light copies the colour of the black hole's "Light"
            // child; otherwise it copies the star's light. The back light always comes from the
            // planet rendering.
            if (GameplayManager.Instance.Player.CurrentStar.Type == SolarSystemType.BlackHole)
            {
                frontLight.color = SolarSystemView.Instance.ui.BlackHole.transform.FindChild("Light").GetComponent<Light>().color;
                backLight.color = planet3d.BackLight;
            }
            else
            {
                frontLight.color = SolarSystemView.Instance.ui.Star.uiStar.Light.color;
                backLight.color = planet3d.BackLight;
            }
        	
        	View.Instance.CameraOrbital.gameObject.SetActive(true);
        	View.Instance.CameraGUIFx.gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Reverses the camera switch made by LoadView: the orbital camera goes off and the GUI effects
    /// camera comes back on.
    /// </summary>
    public void UnloadView()
    {
    	View.Instance.CameraOrbital.gameObject.SetActive(false);
    	View.Instance.CameraGUIFx.gameObject.SetActive(true);
    }
}
