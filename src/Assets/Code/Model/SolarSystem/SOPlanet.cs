/*
 * Draws a planet in the solar-system view from its PlanetInfo. SetRendering first hides the cloud
 * and ring layers. It then picks materials by planet type, turns the clouds on for garden planets
 * and a tinted ring for gas planets that have one. It applies the saved rotation and the size, and
 * hides the atmosphere on mobile. Update resets this object's UI scale every frame.
 */
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Model.SolarSystem
{
    public class SOPlanet : SpatialObject
    {
        [System.Serializable]
        public class UI
        {
            public Transform PlanetSurface;
            public Transform Atmosphere;
            public Transform EnemyIcon;
            public Transform Clouds;
            public Transform Rings;
        }
        public UI uiPlanet;

        public void Update()
        {
            // The planet's own size is applied to ui.Render3D, not to this transform, which stays
            // at scale one.
            this.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        public void SetRendering(PlanetInfo planetInfo)
        {
            //garden overlay
            this.uiPlanet.Clouds.gameObject.SetActive(false);
            //gas ring
            this.uiPlanet.Rings.gameObject.SetActive(false);
            RenderingPlanet3D renderingPlanet;
            if (planetInfo.Type == SpatialObjectType.GardenPlanet)
            {
                renderingPlanet = PlanetTexture.Instance.GetRendering(PlanetType.Garden, planetInfo.IndexRendering);
                this.uiPlanet.Clouds.gameObject.SetActive(true);
            }
            else if (planetInfo.Type == SpatialObjectType.GasPlanet)
            {
                renderingPlanet = PlanetTexture.Instance.GetRendering(PlanetType.Gas, planetInfo.IndexRendering);
                // GetRingId decides the ring only once per planet, so redrawing keeps the same
                // ring.
                int RingId = planetInfo.GetRingId();
                this.uiPlanet.Rings.gameObject.SetActive(RingId > 0);
                if (RingId > 0)
                {
                    // Ring ids start at 1, so RingId 2 uses texture index 1.
                    this.uiPlanet.Rings.GetComponent<Renderer>().material.SetTexture("_MainTex", RenderingReference.Instance.RenderingData.RingsTextures[RingId - 1]);
                    //On ajoute un peu de la couleur de la planète à l'anneau
                    Color c = Color.Lerp(new Color(1.0f,0.4f,0.1f), SolarSystemView.Instance.ui.Star.uiStar.Light.color, 0.4f+ Dice.Range(0.2f,0.4f));
                    this.uiPlanet.Rings.GetComponent<Renderer>().material.SetColor("_Color", c);
                }
            }
            else
            {
                renderingPlanet = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, planetInfo.IndexRendering);
            }

            //assignation de l'atmosphere
            this.uiPlanet.Atmosphere.GetComponent<Renderer>().material = renderingPlanet.Atmosphere;
            this.uiPlanet.PlanetSurface.GetComponent<Renderer>().material = renderingPlanet.InSolarSystem;
    
            // rotation de la planète
            this.uiPlanet.PlanetSurface.rotation = Quaternion.Euler(planetInfo.InitialRotation.x, planetInfo.InitialRotation.y, 0);

            // enleve l'atmosphere sur mobile
            this.uiPlanet.Atmosphere.gameObject.SetActive(!GameplayManager.IsMobile());

            // When the objective is hidden, the enemy icon is not touched and keeps its previous
            // state.
            if(GameplayManager.Instance.IsBlueObjectiveVisible())
            {
                this.uiPlanet.EnemyIcon.gameObject.SetActive(planetInfo.IsOccupiedByEnemy);
            }

            this.ui.Render3D.transform.localScale = Vector3.one *  planetInfo.Size;
            
            
        }
    }
}
