/*
 * Drives a popup where a slider picks an amount of fuel, showing it in a localized description, in
 * a number text and in a bar colored by how high the value is.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

/// <summary>
/// Contain informations shown in the menu which contain a  list of item and a popup
/// </summary>
public  class PopupDrill : Popup
{
    #region key field


    [Serializable]
    public class UI
    {

        /// <summary>
        /// Slider
        /// </summary>        
        public Slider Slider;

        /// <summary>
        /// Popup description
        /// </summary>        
        public Text Description;

        /// <summary>
        /// Fuel usage
        /// </summary>
        public Text FuelText;

        public Image SlideBar;

    }

    public UI ui;
    #endregion

    /// <summary>
    /// float.MinValue marks that no value has been set yet, so Awake falls back to 5.
    /// </summary>
    private float _value = float.MinValue;

    public override void Awake()
    {
        base.Awake();

        if (_value == float.MinValue)
            _value = 5;

        Slider_ValueChanged(_value);
    }

    public void Add()
    {
        ui.Slider.value++;
    }

    public void Subtract()
    {
        ui.Slider.value--;
    }

    public void Slider_ValueChanged(float value)
    {
        _value = value;

        if (LanguageDictionary.Instance != null)
        {
            ui.Description.text = string.Format(LanguageDictionary.Instance.GetInterfaceDesc("mineFuel"), (int)value);
            ui.FuelText.text = ((int)value).ToString();

            Color c = RenderingReference.Instance.RenderingData.ColorNoProblem;

            // Above 7 the bar uses the problem color, above 4 the warning color, otherwise the
            // normal color: 5 shows as a warning and 8 as a problem. Both texts use the value
            // truncated to an int.
            if (value > 7)
                c = RenderingReference.Instance.RenderingData.ColorProblem;
            else if (value > 4)
                c = RenderingReference.Instance.RenderingData.ColorWarning;


            ui.SlideBar.color = c;
        }
    }

}
