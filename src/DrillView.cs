/*
 * Lets the player pick a drilling depth on a slider and start mining. ShowPopupDrill hides the
 * calling panel and refuses dry planets; otherwise it sizes the slider from fuel before opening
 * the popup. Drill spends fuel equal to the depth and moves to the resource-found view. The panel
 * passed in is remembered, so error and cancel paths can restore it through ShowPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Code.Model.SolarSystem;
using System;

public class DrillView : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public PopupDrill PopupDrill;
    }

    /// <summary>
    /// Panel hidden while the popup is open and restored afterwards; null when none was given.
    /// </summary>
    private Panel _panel;

    public UI ui;

    #region MonoBehaviour

    public void Awake()
    {
        ui.PopupDrill.Awake();
    }

    #endregion

    #region Drill UI
    /// <summary>
    /// A depth of 0 shows an error and then returns to the stored panel. The sound and view switch
    /// sit outside the delegate given to DoActionWithTechnology.
    /// </summary>
    public void Drill()
    {
        if (ui.PopupDrill.ui.Slider.value > 0)
        {
            GameplayManager.Instance.DoActionWithTechnology(TechnologyType.Drill, delegate
            {
                // Fuel drops by the chosen depth, so depth 4 costs 4 fuel, and the same depth
                // becomes LevelMine.
                GameplayManager.Instance.ChangeFuel(-(int)ui.PopupDrill.ui.Slider.value, true);
                GameplayManager.Instance.LevelMine = (int)ui.PopupDrill.ui.Slider.value;
            });
            SoundReference.Instance.PlayDrill();
            View.Instance.ResourceFoundView.GetComponent<ViewConfiguration>().ChangeView();
        }
        else
        {
            View.Instance.ShowPopup("mineErrorDepth0", ShowPanel);
        }
    }

    public void ShowPopupDrill(Panel panel)
    {
        Awake();
        _panel = panel;
        ShowPopupDrill();
    }

    private void ShowPopupDrill()
    {
        HidePanel();
        var planet = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<PlanetInfo>();
        if (!planet.HasResources())
        {
            if (_panel != null)
            {
                View.Instance.ShowPopup("planetDry", _panel.Show);
            }
            else
            {
                View.Instance.ShowPopup("planetDry", null);
            }
        }
        else
        {
            GameplayManager.Instance.DoActionWithTechnology(TechnologyType.Drill, delegate
            {
                // Depth is capped at 10 and at current fuel. With fuel 4 the range is 0 to 4, and
                // a leftover value of 7 clamps to 4.
                ui.PopupDrill.ui.Slider.maxValue = Mathf.Min(10, GameplayManager.Instance.Player.Fuel);
                ui.PopupDrill.ui.Slider.minValue = Mathf.Min(0, ui.PopupDrill.ui.Slider.maxValue);
                ui.PopupDrill.ui.Slider.value = Mathf.Clamp(ui.PopupDrill.ui.Slider.value, ui.PopupDrill.ui.Slider.minValue, ui.PopupDrill.ui.Slider.maxValue);
                gameObject.SetActive(true);
                ui.PopupDrill.Show();
            }, ShowPanel);
        }
    }

    public void HidePopupDrill()
    {
        ui.PopupDrill.Hide();
    }

    public void HidePanel()
    {
        if (_panel != null)
        {
            _panel.Hide();
        }
    }

    /// <summary>
    /// Clears _panel after showing it, so later calls do not reopen it.
    /// </summary>
    public void ShowPanel()
    {
        if (_panel != null)
        {
            _panel.Show();
        }
        _panel = null;
    }
    #endregion
}
