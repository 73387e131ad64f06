/*
 * Drives the main HUD. It exposes itself through a static Instance set on enable, and toggles the
 * galaxy, solar system and spaceship navigation buttons through animator flags and matching bool
 * fields. Button presses become view changes through ViewConfiguration on the shared View
 * singleton. It also opens the end-of-game and embryo popups, shows the pause panel on Escape or
 * when the application pauses, and runs a timed progress-saved indicator. In black hole mode it
 * recolours the fuel, oxygen and hull gauges. The visibility fields gate ShowGalaxyView,
 * ShowSolarSystemView and the parameterless ShowSpaceShipView, so a button hidden through its
 * Change*Visibility method cannot switch views.
 */
using Assets.Code.Model;
using Assets.Code.Model.Others;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainView : MonoBehaviour
{
    #region Public

    /// <summary>
    /// Inspector-filled bundle of scene references; every widget this class touches is read from
    /// here.
    /// </summary>
    public UI ui;

    /// <summary>
    /// Assigned in OnEnable, so it refers to the most recently enabled MainView;
    /// OrbitalViewBlackHole reaches the HUD through it.
    /// </summary>
    public static MainView Instance;

    /// <summary>
    /// Each of these three flags mirrors the animator's IsShowed parameter for one button. Only the
    /// Change*Visibility methods write them, and view switching checks them.
    /// </summary>
    public bool GalaxyButtonVisibility;
    public bool SolarSystemButtonVisibility;
    public bool SpaceShipButtonVisibility;

    #region Initialiser

    #endregion

    #endregion

    #region Private

    #region Events

    #endregion    


    #endregion

    #region MonoBehaviour Callback

    public void OnEnable()
    {
        Instance = this;
    }

    private void Start()
    {
        // The debug button is shown only in development builds.
        this.ui.DebugButton.gameObject.SetActive(Debug.isDebugBuild);

        // Start reveals all three buttons only when a DebugMode instance exists with
        // ShowTravellingObjective off and the player is not in the tutorial. In every other case
        // Start leaves their visibility untouched.
        if (DebugMode.Instance != null && !DebugMode.Instance.ShowTravellingObjective && !GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            this.ChangeGalaxyButtonVisibility(true);
            this.ChangeSolarSystemButtonVisibility(true);
            this.ChangeSpaceShipButtonVisibility(true);
        }

        GameplayManager.Instance.ChangeFont();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape toggles the pause panel only when two conditions hold. The modal popup
            // container must have exactly one child or the pause panel must already be visible.
            // The galaxy view's StartTimeScrollingToStar must also equal -1.
            if((View.Instance.ModalPanelPopup.transform.childCount== 1 || this.ui.PausePanel.IsVisible) && View.Instance.GalaxyView.StartTimeScrollingToStar == -1f)
            {
                if (!this.ui.PausePanel.IsVisible)
                {
                    this.ShowPausePanel();
                }
                else
                {
                    this.HidePausePanel();
                }
            }
        }
    }

    /// <summary>
    /// Started by name from ShowProgressSaved. After 4 seconds it sets the indicator text's alpha
    /// to zero, keeping red, green and blue. It then sets alpha to zero again every 2 seconds,
    /// forever, until it is stopped by name.
    /// </summary>
    IEnumerator hideProgressIndicator()
    {
        yield return new WaitForSeconds(4);
        Text txt = this.ui.ProgressSaved.gameObject.GetComponent<Text>();
        txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0);

        while (true)
        {
            yield return new WaitForSeconds(2);
            txt.color = new Color(txt.color.r, txt.color.g, txt.color.b, 0);
        }
    }

    #endregion

    #region Events
    #endregion

    #region Public Methods

    #region Main Panel
    /// <summary>
    /// Stopping the coroutine by name before starting it keeps a single hide loop running, and each
    /// save restarts the 4-second delay. For example, saves at 0 s and 3 s hide the text at about 7
    /// s, not 4 s.
    /// </summary>
    public void ShowProgressSaved()
    {
        this.StopCoroutine("hideProgressIndicator");
        this.ui.ProgressSaved.Play("ProgressSaved");
        this.StartCoroutine("hideProgressIndicator");
    }

    #region Buttons

    public void ShowViableEmbryo()
    {
        this.ui.PopupViableEmbryo.Show();
    }

    public void ShowUnviableEmbryo()
    {
        this.ui.PopupUnviableEmbryo.Show();
    }

    /// <summary>
    /// The three end-of-game methods share PopupEnd and differ only in the two localisation keys
    /// written into its title and body.
    /// </summary>
    public void ShowEndOutOfFuel()
    {
        this.ui.PopupEnd.Show();
        
        this.ui.EndOfAdventureTitle.text = LanguageDictionary.Instance.GetInterfaceDesc("noFuel");
        this.ui.EndOfAdventureText.text = LanguageDictionary.Instance.GetInterfaceDesc("gameOverFuel");
    }

    public void ShowEndOutOfOxygen()
    {
        this.ui.PopupEnd.Show();
        
        this.ui.EndOfAdventureTitle.text = LanguageDictionary.Instance.GetInterfaceDesc("noVital");
        this.ui.EndOfAdventureText.text = LanguageDictionary.Instance.GetInterfaceDesc("gameOverVital");
    }

    public void ShowEndOutOfHull()
    {
        this.ui.PopupEnd.Show();
        
        this.ui.EndOfAdventureTitle.text = LanguageDictionary.Instance.GetInterfaceDesc("noHull");
        this.ui.EndOfAdventureText.text = LanguageDictionary.Instance.GetInterfaceDesc("gameOverHull");
    }

    public void ShowEndOfDemo()
    {
        this.ui.PopupEndOfDemo.Show();
    }

    /// <summary>
    /// Makes each main navigation button interactable except the one passed in. Passing null, or a
    /// button that is not one of the three, leaves all three interactable.
    /// </summary>
    public void DisableMainButton(Button button)
    {
        View.Instance.GalaxyButton.interactable = View.Instance.GalaxyButton != button;
        View.Instance.SolarSystemButton.interactable = View.Instance.SolarSystemButton != button;
        View.Instance.SpaceShipButton.interactable = View.Instance.SpaceShipButton != button;
    }

    #endregion

    #region Spaceship

    public void ShowSpaceshipBreakedIcon()
    {
        this.ui.WarningIcon.gameObject.SetActive(true);
    }

    public void HideSpaceshipBreakedIcon()
    {
        this.ui.WarningIcon.gameObject.SetActive(false);
    }
    #endregion

    #region Buttons

    /// <summary>
    /// During the tutorial both ShowButtons and HideButtons do nothing, so button visibility stays
    /// wherever it was last set.
    /// </summary>
    public void ShowButtons()
    {
        if (!GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            this.ChangeGalaxyButtonVisibility(true);
            this.ChangeSolarSystemButtonVisibility(true);
            this.ChangeSpaceShipButtonVisibility(true);
        }
    }

    public void HideButtons()
    {
        if (!GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            this.ChangeGalaxyButtonVisibility(false);
            this.ChangeSolarSystemButtonVisibility(false);
            this.ChangeSpaceShipButtonVisibility(false);
        }
    }
    #endregion

    #region Button States

    /// <summary>
    /// The spaceship view's back button is enabled and disabled together with the three main
    /// buttons.
    /// </summary>
    public void EnableButtons()
    {
        this.ChangeButtonState(this.ui.GalaxyButtonAnimator.transform, true);
        this.ChangeButtonState(this.ui.SolarStemButtonAnimator.transform, true);
        this.ChangeButtonState(this.ui.SpaceShipButtonAnimator.transform, true);
        this.ChangeButtonState(View.Instance.SpaceShipView.ui.BackButton, true);
    }

    public void DisableButtons()
    {
        this.ChangeButtonState(this.ui.GalaxyButtonAnimator.transform, false);
        this.ChangeButtonState(this.ui.SolarStemButtonAnimator.transform, false);
        this.ChangeButtonState(this.ui.SpaceShipButtonAnimator.transform, false);
        this.ChangeButtonState(View.Instance.SpaceShipView.ui.BackButton, false);
    }

    /// <summary>
    /// An EventTrigger on the transform takes precedence, and the Button component is toggled only
    /// when no trigger exists. The transform must carry one of the two, because the Button branch
    /// dereferences it without a null check.
    /// </summary>
    public void ChangeButtonState(Transform button, bool enabled)
    {
        EventTrigger trigger = button.GetComponent<EventTrigger>();

        if (trigger != null)
        {
            trigger.enabled = enabled;
        }
        else
        {
            var b = button.GetComponent<Button>();
            b.enabled = enabled;
        }
    }
    #endregion

    #region Buttons

    /// <summary>
    /// Keeps the bool field and the animator parameter in step. Setting the field directly would
    /// desynchronise the gating in the Show*View methods from what is drawn.
    /// </summary>
    public void ChangeGalaxyButtonVisibility(bool isVisible)
    {
        this.GalaxyButtonVisibility = isVisible;
        this.ui.GalaxyButtonAnimator.SetBool("IsShowed", isVisible);
    }

    public void ChangeSolarSystemButtonVisibility(bool isVisible)
    {
        this.SolarSystemButtonVisibility = isVisible;
        this.ui.SolarStemButtonAnimator.SetBool("IsShowed", isVisible);
    }

    public void ChangeSpaceShipButtonVisibility(bool isVisible)
    {
        this.SpaceShipButtonVisibility = isVisible;
        this.ui.SpaceShipButtonAnimator.SetBool("IsShowed", isVisible);
    }

    public void ShowGalaxyView()
    {
        // Does nothing if the galaxy view is already current or its button is hidden, so
        // DisableMainButton runs only on a real change.
        if (View.Instance.CurrentView != View.Instance.GalaxyView.transform && this.GalaxyButtonVisibility)
        {
            View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView();
            this.DisableMainButton(this.ui.GalaxyButtonAnimator.GetComponent<Button>());
        }
    }

    public void ShowSolarSystemView()
    {
        if (View.Instance.CurrentView != View.Instance.SolarSystemView.transform && this.SolarSystemButtonVisibility)
        {
            View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
            this.DisableMainButton(this.ui.SolarStemButtonAnimator.GetComponent<Button>());
        }
    }

    /// <summary>
    /// Only this overload checks SpaceShipButtonVisibility. Callers of the Action overload can open
    /// the spaceship view while its button is hidden.
    /// </summary>
    public void ShowSpaceShipView()
    {
        if (this.SpaceShipButtonVisibility)
        {
            this.ShowSpaceShipView(null);
        }
    }

    public void ShowSpaceShipView(Action actionAfterLoading)
    {
        if (View.Instance.CurrentView != View.Instance.SpaceShipView.transform)
        {
            // The callback goes to ChangeView, and SpaceShipView.Show is called straight
            // afterwards in the same step.
            View.Instance.SpaceShipView.GetComponent<ViewConfiguration>().ChangeView(actionAfterLoading);
            View.Instance.SpaceShipView.Show();
            this.DisableMainButton(this.ui.SpaceShipButtonAnimator.GetComponent<Button>());
        }
    }
    #endregion

    #endregion

    #region Black Hole
    /// <summary>
    /// Outside black hole mode the icons and percentage backgrounds get a null material, so UI
    /// images fall back to their default material. Labels are then white and values black. In black
    /// hole mode all six images take the invert material and the two text colours swap.
    /// </summary>
    public void UpdateBlackHoleRendering()
    {
        Material mtlInvert = null;
        Color labelColor = Color.white;
        Color valueColor = Color.black;

        if (GameplayManager.Instance.IsInBlackHoleMode)
        {
            mtlInvert = RenderingReference.Instance.RenderingData.InvertCurrentImageColor;
            labelColor = Color.black;
            valueColor = Color.white;
        }

        this.ui.FuelIcon.material = mtlInvert;
        this.ui.OxygenIcon.material = mtlInvert;
        this.ui.HullIcon.material = mtlInvert;

        this.ui.FuelText.color = labelColor;
        this.ui.OxygenText.color = labelColor;
        this.ui.HullText.color = labelColor;

        this.ui.FuelPercentageBackground.material = mtlInvert;
        this.ui.OxygenPercentageBackground.material = mtlInvert;
        this.ui.HullPercentageBackground.material = mtlInvert;

        this.ui.FuelValue.color = valueColor;
        this.ui.OxygenValue.color = valueColor;
        this.ui.HullValue.color = valueColor;
    }
    #endregion

    #region Pause Panel
    public void ShowPausePanel()
    {
        if (GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            // In the tutorial the modal popup container moves to sibling index 2 while paused, and
            // HidePausePanel moves it back to 1. Show and hide must therefore be called in pairs.
            View.Instance.ModalPanelPopup.GetComponent<RectTransform>().SetSiblingIndex(2);
        }

        // Giving up is disabled during the tutorial and once any game over type other than None
        // has been recorded.
        this.ui.PauseGiveUpButton.interactable = !GameplayManager.Instance.Player.IsPlayingTutorial && GameplayManager.Instance.Player.GameOver == GameOverType.None;

        this.ui.NumeroBuild.text = string.Format("v{0}", GameplayManager.Instance.Parameters.Version);

        this.ui.PausePanel.Show();
    }

    public void HidePausePanel()
    {
        if (GameplayManager.Instance.Player.IsPlayingTutorial)
        {
            View.Instance.ModalPanelPopup.GetComponent<RectTransform>().SetSiblingIndex(1);
        }

        this.ui.PausePanel.Hide();
    }

    public void ShowSteamForum()
    {
        Application.OpenURL("http://gameforum.example/f14-beta");
    }

    public void ShowOptions()
    {
        this.ui.PopupOptions.Show();
    }

    public void ShowDebugPopup()
    {
        View.Instance.PopupDebug.Show();
    }
    #endregion

    #region Applications callback
    /// <summary>
    /// Unity calls this when the application is paused or resumed. The panel opens only on pause,
    /// only if it is not already visible, and only while the pause button itself is active.
    /// </summary>
    public void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && !this.ui.PausePanel.IsVisible && this.ui.PauseButton.gameObject.activeSelf)
        {
            this.ShowPausePanel();
        }
    }
    #endregion

    #endregion
    /// <summary>
    /// Serializable so the inspector can assign these references on the MainView component.
    /// </summary>
    [System.Serializable]
    public class UI
    {
        public Transform WarningIcon;

        public Popup PopupEnd;
        public Popup PopupEndOfDemo;

        public PopupOptions PopupOptions;

        public Text EndOfAdventureTitle;
        public Text EndOfAdventureText;

        public Text FuelText;
        public Image FuelIcon;
        public Image FuelPercentageBackground;
        public Text FuelValue;

        public Text OxygenText;
        public Image OxygenIcon;
        public Image OxygenPercentageBackground;
        public Text OxygenValue;

        public Text HullText;
        public Image HullIcon;
        public Image HullPercentageBackground;
        public Text HullValue;

        public Popup PausePanel;
        public Button PauseGiveUpButton;
        public Text NumeroBuild;

        public Animator GalaxyButtonAnimator;
        public Animator SolarStemButtonAnimator;
        public Animator SpaceShipButtonAnimator;

        public CanvasGroup CanvasGroup;

        public Animator ProgressSaved;
        public PressButton DebugButton;
        public Transform PauseButton;

        public Popup PopupViableEmbryo;
        public Popup PopupUnviableEmbryo;
    }
}
