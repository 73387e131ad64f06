/*
 * Animates a resource gauge toward a target percentage, resizing a bar and its number text each
 * frame until the shown value arrives. SetValue starts a timed move from an old value, while
 * SetValueNoAnimation jumps and redraws at once. Each redraw runs CheckWarning, which recolors the
 * bar, sets the animator's warning state, plays a sound once per dip and unlocks low-resource
 * achievements.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Assets.Code.Model;

public class Gauge : MonoBehaviour
{
    #region key field


    [Serializable]
    public class UI
    {

        /// <summary>
        /// Bar who reprsent percentage
        /// </summary>          
        public RectTransform PercentageBar;

        public Image PercentageBarImage;

        /// <summary>
        /// Quantity text
        /// </summary>
        public Text Text;

        public Animator Animator;
    }

    public UI ui;



    /// <summary>
    /// _initialValue is where the current move began, _newValue is its target and _value is the
    /// integer shown now.
    /// </summary>
    private int _initialValue;
    private int _newValue;
    private int _value;
    private float _startTime;

    public SpaceShipResourceType SpaceShipResourceType;

	public float UnitPerSecond = 200;
    private bool _isWarning;
    #endregion

    private float _initialWidth = 66;

    private void Update()
    {

        if (_value != _newValue)
        {
            //Smooth transition
            float time = Time.time - _startTime;
            float dist = _initialValue - _newValue;
            // The move lasts |dist| / UnitPerSecond seconds. Example: from 80 to 40 at 200 units
            // per second, after 0.1 s the ratio is 200 * 0.1 / 40 = 0.5 and the gauge shows 60;
            // after 0.2 s it clamps to 1 and the branch ends.
            float ratio = UnitPerSecond * Mathf.Abs(time / dist);

            ratio = Mathf.Clamp(ratio, 0, 1);

            _value = (int)Mathf.Lerp(_initialValue, _newValue, ratio);

            // Values are treated as percentages of _initialWidth, so 50 gives a bar 33 units wide.
            ui.PercentageBar.sizeDelta = new Vector2(_initialWidth * _value / 100, ui.PercentageBar.sizeDelta.y);
            ui.Text.text = _value.ToString();
            CheckWarning();
        }
        else
            if (ui.Text.text != _value.ToString())
            {
                // Catches a value that changed without a redraw, so the text and bar resync once
                // and then stay idle.
                ui.Text.text = _value.ToString();
                ui.PercentageBar.sizeDelta = new Vector2(_initialWidth * _value / 100, ui.PercentageBar.sizeDelta.y);
            CheckWarning();
        }

    }

    private void CheckWarning()
    {
        if (_value >= 50)
        {
            _isWarning = false;
            ui.PercentageBarImage.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
        }
        else
        {
            // _isWarning latches, so the sound plays once when the value first drops to 25 or
            // below and rearms only after it climbs back to 50.
            if (!_isWarning && _value <= 25)
            {
                SoundReference.Instance.PlayWarning();
                _isWarning = true;
            }

            ui.PercentageBarImage.color = RenderingReference.Instance.RenderingData.ColorProblem;

            if (_value >= 1 && _value <= 5)
            {
                if(SpaceShipResourceType == SpaceShipResourceType.Fuel)
                    AchievementManager.Instance.UnlockAchievement(AchievementType.FuelBelow5);
                else if (SpaceShipResourceType == SpaceShipResourceType.Oxygen)
                    AchievementManager.Instance.UnlockAchievement(AchievementType.OxygenBelow5);
                else if (SpaceShipResourceType == SpaceShipResourceType.Hull)
                    AchievementManager.Instance.UnlockAchievement(AchievementType.HullBelow5);

            }

        }
        ui.Animator.SetBool("Warning", _value < 50);

    }

    public void SetValue(int oldValue, int newValue)
    {
        _startTime = Time.time;
        _value = oldValue;
        _initialValue = oldValue;
        _newValue = newValue;
    }

    public void SetValueNoAnimation(int newValue)
    {
        _value = newValue;
        _newValue = newValue;

        ui.PercentageBar.sizeDelta = new Vector2(_initialWidth * _value / 100, ui.PercentageBar.sizeDelta.y);
        ui.Text.text = _value.ToString();
        CheckWarning();
    }
}
