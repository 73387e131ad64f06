/*
 * Builds the scene objects of the player's current star system each time the view loads, reusing
 * the two scene-placed star and black hole objects and instantiating a prefab for every other
 * body, laid out in a row by index. LoadView and UnloadView are private and run by name when
 * ViewConfiguration.ChangeView broadcasts them to this view. The objects built are kept in one
 * list, which the next load clears and HideSelection walks. Choosing the orbit reads
 * Player.SelectedSpatialObjectInfo, charges the trip through GameplayManager, then hands over to
 * the orbital view that fits the body and the star type.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;

/// <summary>
/// The current star's system: the star or black hole and the objects around it, the spatial-object
/// popup, and the choice of the object to orbit.
/// </summary>
public class SolarSystemView : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public SOStar Star;
        public SpatialObject BlackHole;
        public PopupSpatialObject PopupSpatialObject;
        public Transform SpatialObjects;
        public float Spacing = 220f;
    }

    public static SolarSystemView Instance;

    public UI ui;

    /// <summary>
    /// Holds the objects of the loaded system. The star or black hole in it is the scene object
    /// itself, so clearing the list must not destroy those two.
    /// </summary>
    private readonly List<SpatialObject> _spatialObjects = new List<SpatialObject>();

    public void OnEnable()
    {
        Instance = this;
    }

    private void LoadView()
    {
        Star star = GameplayManager.Instance.Player.CurrentStar;
        star.CreateSolarSystem();

        // Only copies made by an earlier load are destroyed. The shared star and black hole stay
        // in the scene and are reused.
        foreach (SpatialObject old in _spatialObjects)
        {
            if (old != ui.Star && old != ui.BlackHole)
            {
                // Destroy takes effect at the end of the frame, so detaching first takes the old
                // object out of SpatialObjects at once.
                old.transform.SetParent(null);
                Destroy(old.gameObject);
            }
        }
        _spatialObjects.Clear();

        bool isBlackHole = star.Type == SolarSystemType.BlackHole;
        // Both are hidden so that the one left from the previous system does not show. The star
        // entry of the list then picks one of them, by whether this system is a black hole.
        ui.Star.gameObject.SetActive(false);
        ui.BlackHole.gameObject.SetActive(false);
        RenderingReferenceData renderingData = RenderingReference.Instance.RenderingData;

        foreach (SpatialObjectInfo info in star.ListSpatialObjectInfos)
        {
            SpatialObject spatialObject;
            switch (info.Type)
            {
                case SpatialObjectType.Star:
                    spatialObject = isBlackHole ? ui.BlackHole : ui.Star;
                    break;
                case SpatialObjectType.TerrestrialPlanet:
                case SpatialObjectType.GasPlanet:
                case SpatialObjectType.GardenPlanet:
                    // Instantiated under SpatialObjects and added to the list below, so the next
                    // LoadView finds and destroys it.
                    spatialObject = Instantiate(renderingData.PrefabPlanet.Reference, ui.SpatialObjects).GetComponent<SpatialObject>();
                    break;
                case SpatialObjectType.AbandonedSpaceShip:
                    spatialObject = Instantiate(renderingData.PrefabAdadonnedShip.Reference, ui.SpatialObjects).GetComponent<SpatialObject>();
                    break;
                default:
                    // Every type not listed above, the station types included, gets the station
                    // prefab.
                    spatialObject = Instantiate(renderingData.PrefabSpaceStation.Reference, ui.SpatialObjects).GetComponent<SpatialObject>();
                    break;
            }

            // Only instantiated copies are renamed, for example "GasPlanet2" for a gas planet at
            // index 2. The two scene objects keep their names.
            if (spatialObject != ui.Star && spatialObject != ui.BlackHole)
            {
                spatialObject.name = info.Type.ToString() + info.Index;
            }
            spatialObject.Info = info;
            // Bodies sit in a row by index: with the default Spacing of 220, index 0 is at x 0 and
            // index 3 at x 660.
            spatialObject.ui.Rect.anchoredPosition = new Vector2(info.Index * ui.Spacing, 0);
            spatialObject.Show();
            // Only planet objects get the planet rendering. The cast takes the info of any
            // SOPlanet to be a PlanetInfo.
            if (spatialObject is SOPlanet)
            {
                ((SOPlanet)spatialObject).SetRendering((PlanetInfo)info);
            }
            _spatialObjects.Add(spatialObject);
        }

        // Runs after the loop and colours ui.Star even when the black hole is the object in use.
        ApplyColorCorrection();
    }

    private void UnloadView()
    {
        // Closes the popup when the view is left, so it is not left open over the next view.
        if (ui.PopupSpatialObject.IsVisible)
        {
            ui.PopupSpatialObject.Hide();
        }
    }

    public void ShowPopup()
    {
        ui.PopupSpatialObject.Show();
    }

    public void HideSelection()
    {
        foreach (SpatialObject spatialObject in _spatialObjects)
        {
            spatialObject.HideSelection();
        }
    }

    /// <summary>
    /// The current star type's light colour on the star and its halo.
    /// </summary>
    public void ApplyColorCorrection()
    {
        // The colour comes from the Data entry whose Type equals the current star's type.
        SolarSystem solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == GameplayManager.Instance.Player.CurrentStar.Type);
        ui.Star.uiStar.Light.color = solarSystem.MainColor;
        ui.Star.uiStar.Halo.color = solarSystem.MainColor;
    }

    /// <summary>
    /// Orbits the selected object: moving to another object pays the trip, and the hull damage where
    /// the popup warns of it; then the orbital view that fits the object opens.
    /// </summary>
    public void ChooseOrbitSpatialObject()
    {
        Player player = GameplayManager.Instance.Player;
        SpatialObjectInfo info = player.SelectedSpatialObjectInfo;

        // Choosing the body already orbited costs nothing and goes straight to its view.
        if (info.Index != player.IndexOrbitSpatialObject)
        {
            // Fuel and oxygen are paid before the damage and before the game-over check, so a trip
            // that drains them can end the game.
            GameplayManager.Instance.ChangeFuel(-GameplayManager.Instance.ComputeFuelConsumptionTravelToSpatialObject());
            GameplayManager.Instance.ChangeOxygen(-GameplayManager.Instance.ComputeOxygenConsumptionTravelToSpatialObject());
            int damages = ComputeOrbitDamages(info);
            // Bodies without a hull risk get 0 from ComputeOrbitDamages, and then ChangeHull is
            // not called.
            if (damages > 0)
            {
                GameplayManager.Instance.ChangeHull(-damages);
            }
            // Set before the game-over check, so the move is recorded even when the game ends.
            player.IndexOrbitSpatialObject = info.Index;
            if (GameplayManager.Instance.ShowGameOver())
            {
                // On game over the popup, the orbit sound and the orbital view are all skipped.
                return;
            }
        }

        if (ui.PopupSpatialObject.IsVisible)
        {
            ui.PopupSpatialObject.Hide();
        }
        SoundReference.Instance.PlayOrbit();

        switch (info.Type)
        {
            case SpatialObjectType.Star:
                if (player.CurrentStar.Type == SolarSystemType.BlackHole)
                {
                    View.Instance.OrbitalBlackHoleView.ChangeView();
                }
                else
                {
                    View.Instance.OrbitalStarView.ChangeView();
                }
                break;
            case SpatialObjectType.TerrestrialPlanet:
            case SpatialObjectType.GasPlanet:
            case SpatialObjectType.GardenPlanet:
                // The three planet subviews share OrbitalView, and exactly one of them is active.
                // For a gas planet, for example, rocky and garden are off and gas is on.
                View.Instance.OrbitalRockyView.gameObject.SetActive(info.Type == SpatialObjectType.TerrestrialPlanet);
                View.Instance.OrbitalGasView.gameObject.SetActive(info.Type == SpatialObjectType.GasPlanet);
                View.Instance.OrbitalGardenView.gameObject.SetActive(info.Type == SpatialObjectType.GardenPlanet);
                View.Instance.OrbitalView.GetComponent<ViewConfiguration>().ChangeView();
                break;
            case SpatialObjectType.AbandonedSpaceShip:
                View.Instance.AbandonedSpaceShipView.GetComponent<ViewConfiguration>().ChangeView();
                break;
            case SpatialObjectType.SpaceStationLegacy:
                // The legacy view is instantiated on the first visit only. The flag is set first,
                // and later visits open the plain station view.
                if (!player.IsLegacyRedViewed)
                {
                    player.IsLegacyRedViewed = true;
                    View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabLegacyRed.Reference, true);
                }
                else
                {
                    View.Instance.SpaceStationView.GetComponent<ViewConfiguration>().ChangeView();
                }
                break;
            default:
                View.Instance.SpaceStationView.GetComponent<ViewConfiguration>().ChangeView();
                break;
        }
    }

    /// <summary>
    /// The hull damage of orbiting the body, for the bodies whose popup shows the hull warning.
    /// </summary>
    private int ComputeOrbitDamages(SpatialObjectInfo info)
    {
        GameplayManager gameplay = GameplayManager.Instance;
        switch (info.Type)
        {
            case SpatialObjectType.GasPlanet:
                return gameplay.ComputeDamagesOrbitGasPlanet();
            // This station type takes the same damage as an ordinary star.
            case SpatialObjectType.JAStation:
                return gameplay.ComputeDamagesOrbitStar();
            case SpatialObjectType.Star:
                // For the star, the damage formula follows the current star's type. Any type not
                // listed uses the ordinary star's.
                switch (gameplay.Player.CurrentStar.Type)
                {
                    case SolarSystemType.NeutronStar:
                        return gameplay.ComputeDamagesOrbitNeutronStar();
                    case SolarSystemType.RedDwarf:
                        return gameplay.ComputeDamagesOrbitRedDwarf();
                    case SolarSystemType.BlueGiant:
                        return gameplay.ComputeDamagesOrbitBlueGiant();
                    case SolarSystemType.BlackHole:
                        return gameplay.ComputeDamagesOrbitBlackHole();
                    default:
                        return gameplay.ComputeDamagesOrbitStar();
                }
            default:
                // Every other type costs no hull, including the planets that are not gas planets.
                return 0;
        }
    }
}
