/*
 * Holds the game scene's shared objects behind a static Instance, so other scripts reach views,
 * gauges, popups and cameras through View.Instance. CurrentView and PreviousView are written by
 * ViewConfiguration.ChangeView and read elsewhere, as when SpaceShipView goes back or decides
 * whether to stay active. ShowPopup stacks a new message popup on the modal panel for every call.
 * InstantiateView adds a view prefab to the canvas and either switches to it at once or leaves it
 * inactive for a later ChangeView.
 */
using System;
using Assets.Code.UI2.Presenter.Gameplay;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game scene's canvas: the views, popups, gauges and cameras that the scripts reach, the
/// current and previous views, message popups and views instantiated from prefabs.
/// </summary>
public class View : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable, so it stays null until the canvas is enabled, and the most recently enabled
    /// View replaces it.
    /// </summary>
    public static View Instance;

    [Header("Views")]
    public Transform CurrentView;
    /// <summary>
    /// The view that was current before the last ChangeView; SpaceShipView.Back calls ChangeView on
    /// it to return there.
    /// </summary>
    public Transform PreviousView;
    public Canvas Canvas;
    public MainView MainView;
    public GalaxyView GalaxyView;
    public SolarSystemView SolarSystemView;
    public SpaceShipView SpaceShipView;
    public AbandonedSpaceShipView AbandonedSpaceShipView;
    public AdventureView AdventureView;
    public ResourceFoundView ResourceFoundView;
    public ProbeView ProbeView;
    public DrillView DrillView;
    public ViewConfiguration OrbitalStarView;
    public ViewConfiguration OrbitalBlackHoleView;
    public Transform OrbitalView;
    public Transform OrbitalRockyView;
    public Transform OrbitalGasView;
    public Transform OrbitalGardenView;
    public Transform LandView;
    public Transform GardenPlanetView;
    public Transform SpaceStationView;
    public Transform SpaceShipSpecsView;
    public Transform MiniSpaceShipView;
    public Transform Landscapes;
    public Image Background;

    [Header("Galaxy")]
    public Transform GalaxyMoveable;
    public Transform GalaxyRange;
    public Transform GalaxyInvertColor;
    public RectTransform GalaxyInput;
    public Animator SelectedStarAnimator;
    public SpriteRenderer SelectedStarSprite;

    [Header("HUD")]
    public Transform MainButtons;
    public Button GalaxyButton;
    public Button SolarSystemButton;
    public Button SpaceShipButton;
    public Transform Gauges;
    public Gauge GaugeFuel;
    public Gauge GaugeOxygen;
    public Gauge GaugeHull;
    public Transform GaugeFuelTextValues;
    public Transform GaugeOxygenTextValues;
    public Transform GaugeHullTextValues;
    public SpriteRenderer CurrentMiniSpaceShip;

    [Header("Popups")]
    public Panel ModalPanelPopup;
    /// <summary>
    /// A prefab, instantiated anew under ModalPanelPopup for every ShowPopup call.
    /// </summary>
    public PopupMessage PrefabPopupMessage;
    public PopupConfirm PopupConfirm;
    public Popup PopupLastChance;
    public Popup PopupDebug;
    public PopupTechnology PopupTechnology;
    public PopupTechnologyOptions PopupTechnologyOptions;
    public PopupSplitOrDrop PopupSplitOrDrop;
    public PopupRepairSlot PopupRepairSlot;
    public FadeToBlack FadeToBlack;

    [Header("Planet and cameras")]
    public Transform PlanetSurface;
    public Transform PlanetAtmosphere;
    public Transform PlanetClouds;
    public Transform PlanetRings;
    public Transform PlanetTerraformation;
    public Camera CameraStars;
    public Camera CameraOrbital;
    public Camera CameraGUIFx;
    public Behaviour CameraGUIFxColorCorrection;
    public Behaviour CameraOrbitalFxColorCorrection;
    public Animator AnimatorCameras;

    public void OnEnable()
    {
        Instance = this;
    }

    private void Start()
    {
        // Start follows OnEnable, so Instance is already set when the technology bar begins to be
        // built.
        StartCoroutine(PopupTechnology.CreateTechnologyBar());
    }

    /// <summary>
    /// Shows a message popup over the others: the dictionary's text when textOrKey is a key, else the
    /// text itself. The action runs once the popup is closed.
    /// </summary>
    public void ShowPopup(string textOrKey, Action actionOnClose = null, TextAnchor alignment = TextAnchor.MiddleCenter)
    {
        // A key missing from the interface category yields null, and the argument itself is then
        // shown as the text.
        string text = LanguageDictionary.Instance.GetValue("interface", textOrKey) ?? textOrKey;
        PopupMessage popup = Instantiate(PrefabPopupMessage, ModalPanelPopup.transform);
        popup.Text.alignment = alignment;
        ModalPanelPopup.Show();
        popup.Show(text, delegate
        {
            // The panel is hidden only when no PopupMessage is found under it, so while several
            // messages are stacked it stays up for the others.
            if (ModalPanelPopup.GetComponentsInChildren<PopupMessage>().Length == 0)
            {
                ModalPanelPopup.Hide();
            }
            if (actionOnClose != null)
            {
                actionOnClose();
            }
        });
    }

    /// <summary>
    /// Instantiates a view prefab into the canvas; with hideCurrent it becomes the current view at
    /// once, otherwise it waits, hidden, for its ChangeView.
    /// </summary>
    public ViewConfiguration InstantiateView(ViewConfiguration prefab, bool hideCurrent)
    {
        ViewConfiguration view = Instantiate(prefab, transform);
        // Last sibling in the canvas, so it is drawn over the views already there.
        view.transform.SetAsLastSibling();
        if (hideCurrent)
        {
            view.ChangeView();
        }
        else
        {
            // Stays inactive until its ChangeView activates it and makes it the current view.
            view.gameObject.SetActive(false);
        }
        return view;
    }
}
