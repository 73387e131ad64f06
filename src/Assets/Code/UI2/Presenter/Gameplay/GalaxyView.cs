using System;
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Code.UI2.Presenter.Gameplay
{
    /// <summary>
    /// The galaxy map: its stars, the range rings, the selected star's popup and travel, the path
    /// dots and the objectives.
    /// </summary>
    public class GalaxyView : MonoBehaviour
    {
        [Serializable]
        public class UI
        {
            public Transform Stars;
            public Transform Dots;
            public RectTransform TelescopeRange;
            public RectTransform SpaceFolderRange;
            public Popup PopupStar;
            public Text PopupStarName;
            public Text PopupStarFuel;
            public Text PopupStarOxygen;
            public Transform ButtonTravel;
            public Transform GreenObjective;
            public Transform BlueObjective;
            public Transform YellowObjective;
        }

        public static GalaxyView Instance;

        public UI ui;
        public int CountStars = 260;
        /// <summary>
        /// Distance of star n from star 0 is DistanceStep times the square root of n.
        /// </summary>
        public float DistanceStep = 60f;
        public float DistanceDot = 20f;
        public float ScrollDuration = 0.5f;
        public float RatioStarSizeDiscovered = 0.01f;

        [HideInInspector]
        public List<Star> Stars = new List<Star>();

        /// <summary>
        /// -1 when no scroll to a star runs.
        /// </summary>
        [HideInInspector]
        public float StartTimeScrollingToStar = -1f;

        private bool _starsInBlackHoleMode;
        private Vector3 _scrollFrom;
        private Vector3 _scrollTo;

        /// <summary>
        /// A light unit is this many map units.
        /// </summary>
        public const float LightFactor = 1.1275f;

        /// <summary>
        /// Travel distances are counted in range units of 64 light.
        /// </summary>
        public const float RangeUnit = 64f;

        public void OnEnable()
        {
            Instance = this;
        }

        /// <summary>
        /// The HUD takes the black-hole rendering when that mode is on, and the stars shown are
        /// drawn again once the mode has changed (each drawing adds its components to a star).
        /// </summary>
        public void LoadView()
        {
            MainView.Instance.UpdateBlackHoleRendering();
            if (_starsInBlackHoleMode != GameplayManager.Instance.IsInBlackHoleMode)
            {
                _starsInBlackHoleMode = GameplayManager.Instance.IsInBlackHoleMode;
                Stars.FindAll(s => s.IsExplored).ForEach(s => s.ShowStarSprite());
            }
        }

        /// <summary>
        /// A scroll still running when another view replaces the map ends at once.
        /// </summary>
        public void UnloadView()
        {
            if (StartTimeScrollingToStar >= 0f)
            {
                View.Instance.GalaxyMoveable.localPosition = _scrollTo;
                StartTimeScrollingToStar = -1f;
            }
        }

        private void Update()
        {
            if (StartTimeScrollingToStar < 0f)
            {
                return;
            }
            float ratio = (Time.time - StartTimeScrollingToStar) / ScrollDuration;
            View.Instance.GalaxyMoveable.localPosition = Vector3.Lerp(_scrollFrom, _scrollTo, ratio);
            if (ratio >= 1f)
            {
                StartTimeScrollingToStar = -1f;
            }
        }

        #region Creation

        /// <summary>
        /// Makes the stars from the current seed: star n further from star 0 than star n - 1, its
        /// type drawn by the solar systems' probabilities, the objectives at their positions.
        /// </summary>
        public void CreateGalaxy()
        {
            foreach (Star old in Stars)
            {
                old.transform.SetParent(null);
                Destroy(old.gameObject);
            }
            Stars = new List<Star>();

            int totalProbability = 0;
            Data.Instance.SolarSystems.ForEach(ss => totalProbability += ss.Probability);

            for (int i = 0; i < CountStars; i++)
            {
                Transform starTransform = Instantiate(RenderingReference.Instance.RenderingData.PrefabStar.Reference, ui.Stars);
                Star star = starTransform.GetComponent<Star>();
                star.name = "Star" + i;
                star.Index = i;
                star.Type = DrawType(totalProbability);
                SolarSystem solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == star.Type);
                star.StarSize = Dice.Range(solarSystem.StarSizeMin, solarSystem.StarSizeMax + 1);

                float angle = Dice.Range(0f, 2f * Mathf.PI);
                float distance = DistanceStep * Mathf.Sqrt(i);
                star.RectTransform.anchoredPosition = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle)) * distance;

                star.IsGreenObjective = i == GameplayManager.Instance.PositionGreenObjective;
                star.IsBlueObjective = i == GameplayManager.Instance.PositionBlueObjective;
                star.IsRedObjective = i == GameplayManager.Instance.PositionRedObjective;
                star.IsYellowObjective = i == GameplayManager.Instance.PositionYellowObjective;
                Stars.Add(star);
            }

            Stars[0].IsExplored = true;
            Stars[0].ShowStarSprite();
        }

        private SolarSystemType DrawType(int totalProbability)
        {
            int dice = Dice.Range(0, totalProbability);
            foreach (SolarSystem solarSystem in Data.Instance.SolarSystems)
            {
                dice -= solarSystem.Probability;
                if (dice < 0)
                {
                    return solarSystem.Type;
                }
            }
            return Data.Instance.SolarSystems[0].Type;
        }

        /// <summary>
        /// Sets the game going on the galaxy: a new game gets star 0, its ship and the known
        /// technologies; a loaded one keeps what was loaded. Then the gauges and the ranges.
        /// </summary>
        public void InitGame()
        {
            Player player = GameplayManager.Instance.Player;
            if (player.SpaceShip == null)
            {
                player.CurrentStar = Stars[0];
                player.SelectedStar = Stars[0];
                player.CurrentStar.IsVisited = true;
                player.CurrentStarPosition = player.CurrentStar.transform.position;

                SpaceShipType type = DebugMode.Instance != null ? DebugMode.Instance.InitialSpaceShipType : SpaceShipType.Nomad;
                SpaceShip mini;
                player.SpaceShip = View.Instance.SpaceShipView.CreateSpaceShip(type, out mini);
                player.SpaceShip.Init(View.Instance.SpaceShipView.ui.Specs);
                View.Instance.CurrentMiniSpaceShip = mini.ui.SpaceShipImage.GetComponent<SpriteRenderer>();

                player.ListKnownTechnologies = Data.Instance.Technologies.FindAll(t => t.Known).ConvertAll(t => t.Type);
                foreach (TechnologyType technologyType in player.ListKnownTechnologies)
                {
                    player.SpaceShip.CreateTechnologyItem(technologyType);
                }
            }

            player.SpaceShip.ComputeBonus();
            player.SpaceShip.RefreshWarningIcon();
            GameplayManager.Instance.SetGaugeValues(player.Fuel, player.Oxygen, player.Hull);
            ShowRanges();
        }

        #endregion

        #region Selection and travel

        /// <summary>
        /// The selected star's popup: its type, and the travel costs with the travel button when it
        /// is in space-folder range (anywhere with DebugMode.TravelOutsideSpaceFolder).
        /// </summary>
        public void ShowPopupStar(bool isInSpaceFolderRange, bool isInTelescopeRange)
        {
            Star star = GameplayManager.Instance.Player.SelectedStar;
            float distance = DistanceToCurrentStar(star);
            string type = star.Type.ToString();
            ui.PopupStarName.text = LanguageDictionary.Instance.GetValue("interface", type.Substring(0, 1).ToLower() + type.Substring(1));
            ui.PopupStarFuel.text = GameplayManager.Instance.ComputeFuelConsumptionTravelToStar(distance).ToString();
            ui.PopupStarOxygen.text = GameplayManager.Instance.ComputeOxygenConsumptionTravelToStar(distance).ToString();
            bool canTravel = isInSpaceFolderRange || (DebugMode.Instance != null && DebugMode.Instance.TravelOutsideSpaceFolder);
            ui.ButtonTravel.gameObject.SetActive(canTravel);
            ui.PopupStar.Show();
        }

        public void HidePopupStar()
        {
            if (ui.PopupStar.IsVisible)
            {
                ui.PopupStar.Hide();
            }
        }

        /// <summary>
        /// Distance from the current star in range units.
        /// </summary>
        private float DistanceToCurrentStar(Star star)
        {
            float distanceLight = LightFactor * Vector3.Distance(star.RectTransform.anchoredPosition, GameplayManager.Instance.Player.CurrentStar.RectTransform.anchoredPosition);
            return distanceLight / RangeUnit;
        }

        /// <summary>
        /// The travel button: pays the trip, the selected star becomes current, then its story view,
        /// its adventure or its solar system.
        /// </summary>
        public void Travel()
        {
            Star star = GameplayManager.Instance.Player.SelectedStar;
            float distance = DistanceToCurrentStar(star);
            GameplayManager.Instance.ChangeFuel(-GameplayManager.Instance.ComputeFuelConsumptionTravelToStar(distance));
            GameplayManager.Instance.ChangeOxygen(-GameplayManager.Instance.ComputeOxygenConsumptionTravelToStar(distance));
            ArriveAtStar(star);
            WarpToStarStart(star);

            if (GameplayManager.Instance.ShowGameOver())
            {
                return;
            }

            RenderingReferenceData renderingData = RenderingReference.Instance.RenderingData;
            if (star.Index == GameplayManager.Instance.NightBeaconGreen && !GameplayManager.Instance.Player.IsNightBeaconGreenViewed)
            {
                GameplayManager.Instance.Player.IsNightBeaconGreenViewed = true;
                ShowGreenObjective(true);
                View.Instance.InstantiateView(renderingData.PrefabNightBeaconGreen.Reference, true);
            }
            else if (star.Index == GameplayManager.Instance.FirstContactBlue && !GameplayManager.Instance.Player.IsFirstContactBlueViewed)
            {
                GameplayManager.Instance.Player.IsFirstContactBlueViewed = true;
                ShowBlueObjective(true);
                View.Instance.InstantiateView(renderingData.PrefabFirstContactBlue.Reference, true);
            }
            else if (DebugMode.Instance == null || !DebugMode.Instance.NoAdventure)
            {
                View.Instance.AdventureView.LoadView();
            }
            else
            {
                View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
            }
        }

        /// <summary>
        /// Makes a star the current one, as a trip or a warp does.
        /// </summary>
        public void ArriveAtStar(Star star)
        {
            Player player = GameplayManager.Instance.Player;
            if (!star.IsVisited)
            {
                player.CountVisitedStars++;
            }
            star.IsVisited = true;
            if (!star.IsExplored)
            {
                star.IsExplored = true;
                star.ShowStarSprite();
            }
            star.CreateSolarSystem();
            player.CurrentStar = star;
            player.SelectedStar = star;
            player.CurrentStarPosition = star.transform.position;
            player.IndexOrbitSpatialObject = 0;
            player.SelectedSpatialObjectInfo = null;
            View.Instance.SelectedStarAnimator.SetBool("Selected", false);
            ShowRanges();
        }

        /// <summary>
        /// Moves the map towards the star and shows the dots of the path from the current star.
        /// </summary>
        public void ScrollToStarStart(Star star)
        {
            HideDots(false);
            Vector2 from = GameplayManager.Instance.Player.CurrentStar.RectTransform.anchoredPosition;
            Vector2 to = star.RectTransform.anchoredPosition;
            int count = Mathf.FloorToInt(Vector2.Distance(from, to) / DistanceDot);
            for (int i = 1; i < count; i++)
            {
                Transform dot = Instantiate(RenderingReference.Instance.RenderingData.Dot.Reference, ui.Dots);
                dot.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(from, to, (float)i / count);
            }

            _scrollFrom = View.Instance.GalaxyMoveable.localPosition;
            _scrollTo = -(Vector3)to;
            StartTimeScrollingToStar = Time.time;
        }

        public void HideDots(bool animate)
        {
            foreach (Transform dot in ui.Dots)
            {
                dot.SetParent(null);
                Destroy(dot.gameObject);
            }
        }

        /// <summary>
        /// Takes the map to a star that a warp made current.
        /// </summary>
        public void WarpToStarStart(Star star)
        {
            HideDots(false);
            HidePopupStar();
            _scrollFrom = View.Instance.GalaxyMoveable.localPosition;
            _scrollTo = -(Vector3)star.RectTransform.anchoredPosition;
            StartTimeScrollingToStar = Time.time;
            ShowRanges();
        }

        #endregion

        #region Ranges and objectives

        public void ShowRanges()
        {
            UpdateTelescopeRange();
            UpdateSpaceFolderRange();
        }

        public void UpdateTelescopeRange()
        {
            PlaceRange(ui.TelescopeRange, GameplayManager.Instance.Player.TelescopeRange);
        }

        public void UpdateSpaceFolderRange()
        {
            PlaceRange(ui.SpaceFolderRange, GameplayManager.Instance.Player.SpaceFolderRange);
        }

        /// <summary>
        /// A ring around the current star whose radius is the range in map units.
        /// </summary>
        private void PlaceRange(RectTransform ring, float range)
        {
            Star current = GameplayManager.Instance.Player.CurrentStar;
            if (current == null)
            {
                return;
            }
            ring.anchoredPosition = current.RectTransform.anchoredPosition;
            ring.sizeDelta = Vector2.one * 2f * range / LightFactor;
            ring.gameObject.SetActive(range > 0);
        }

        public void ShowGreenObjective(bool animate)
        {
            ShowObjective(ui.GreenObjective, Stars.Find(s => s.IsGreenObjective), animate);
        }

        public void ShowBlueObjective(bool animate)
        {
            ShowObjective(ui.BlueObjective, Stars.Find(s => s.IsBlueObjective), animate);
        }

        public void ShowYellowObjective(bool animate)
        {
            ShowObjective(ui.YellowObjective, Stars.Find(s => s.IsYellowObjective), animate);
        }

        private void ShowObjective(Transform marker, Star star, bool animate)
        {
            marker.gameObject.SetActive(true);
            marker.GetComponent<RectTransform>().anchoredPosition = star.RectTransform.anchoredPosition;
            if (animate)
            {
                marker.GetComponent<Animator>().SetTrigger("Show");
            }
        }

        /// <summary>
        /// The wheel zooms the map in and out.
        /// </summary>
        public void OnScroll(PointerEventData eventData)
        {
            float zoom = Mathf.Clamp(View.Instance.GalaxyMoveable.localScale.x + eventData.scrollDelta.y * 0.1f, 0.5f, 2f);
            View.Instance.GalaxyMoveable.localScale = Vector3.one * zoom;
        }

        #endregion
    }
}
