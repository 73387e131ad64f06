/*
 * Runs the hydrogen probe popup. A caller opens it with ShowPopupProbe, optionally passing the
 * panel to hide while it is open. LaunchProbe turns the slider value into a fuel cost and into
 * GameplayManager.LevelMine, which ResourceFoundView then reads to search for resources. _panel is
 * the one piece of shared state: HidePanel hides it, and ShowPanel shows it again and then clears
 * it, so a panel is restored at most once per opening.
 */
using UnityEngine;
using System.Linq;
using Assets.Code.Utils;
using Assets.Code.Model.SolarSystem;

public class ProbeView : MonoBehaviour
{
    public PopupProbe PopupProbe;

    private Panel _panel;

    public void Awake()
    {
        PopupProbe.Awake();
    }

    public void LaunchProbe()
    {
        // A slider value of 0 is rejected with the "mineErrorDepth0" popup, and closing that popup
        // brings the stored panel back.
        if (PopupProbe.ui.Slider.value > 0)
        {
            GameplayManager.Instance.DoActionWithTechnology(TechnologyType.HydrogenProbe, delegate ()
            {
                // The slider value is truncated to int and used twice: as the fuel spent and as
                // the mine depth stored in LevelMine.
                GameplayManager.Instance.ChangeFuel(-(int)PopupProbe.ui.Slider.value, true);
                GameplayManager.Instance.LevelMine = (int)PopupProbe.ui.Slider.value;
            });

            // The sound, the switch to the resource-found view and the achievement check all sit
            // outside the technology callback.
            SoundReference.Instance.PlayProbe();
            View.Instance.ResourceFoundView.GetComponent<ViewConfiguration>().ChangeView();

            if (View.Instance.PreviousView == View.Instance.OrbitalStarView.transform)
            {
                AchievementManager.Instance.UnlockAchievement(AchievementType.ProbeAStarForFuel);
            }
        }
        else
        {
            View.Instance.ShowPopup("mineErrorDepth0", ShowPanel);
        }
    }

    public void ShowPopupProbe(Panel panel)
    {
        // Awake is run again on every opening, so the popup is re-initialized each time before the
        // panel is stored.
        Awake();
        _panel = panel;
        ShowPopupProbe();
    }
    
    public void ShowPopupProbe()
    {
        HidePanel();

        // The selected spatial object is cast to IHasResources. When it has no resources, a
        // "planetDry" popup is shown instead, and it restores the panel when one was given.
        IHasResources resourceInfo = (IHasResources)GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<SpatialObjectInfo>();
        if (!resourceInfo.HasResources())
        {
            if (_panel != null)
            {
                View.Instance.ShowPopup("planetDry", _panel.Show);
            }
            else
            {
                View.Instance.ShowPopup("planetDry");
            }
            return;
        }

        GameplayManager.Instance.DoActionWithTechnology(TechnologyType.HydrogenProbe, delegate ()
        {
            // The slider is capped at 10 or the player's fuel, whichever is lower: with fuel 4 the
            // range is 0 to 4, and with fuel 25 it is 0 to 10. The previous value is then clamped
            // into that range.
            PopupProbe.ui.Slider.maxValue = Mathf.Min(10, GameplayManager.Instance.Player.Fuel);
            PopupProbe.ui.Slider.minValue = Mathf.Min(0, PopupProbe.ui.Slider.maxValue);
            PopupProbe.ui.Slider.value = Mathf.Clamp(PopupProbe.ui.Slider.value, PopupProbe.ui.Slider.minValue, PopupProbe.ui.Slider.maxValue);
            PopupProbe.Show();
        }, ShowPanel);
    }

    public void HidePopupProbe()
    {
        PopupProbe.Hide();
    }

    public void HidePanel()
    {
        if (_panel != null)
        {
            _panel.Hide();
        }
    }

    public void ShowPanel()
    {
        if (_panel != null)
        {
            _panel.Show();
        }

        // Clearing the reference after showing it keeps a later ShowPanel or HidePanel from acting
        // on a panel from an earlier opening.
        _panel = null;
    }
}
