using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of an adventure's results: what happened, to what, how much.
/// </summary>
public class AdventureResultValueBar : MonoBehaviour
{
    [System.Serializable]
    public class UI
    {
        public Text Description;
        public Text Key;
        public Text Quantity;
        public Image Icon;
    }

    public UI ui;

    /// <summary>
    /// A quantity of -1 is not shown; a technology's icon is framed as equipment.
    /// </summary>
    public void Init(string desc, string key, Sprite icon, int quantity, bool isTechnology)
    {
        ui.Description.text = desc;
        ui.Key.text = key;
        ui.Quantity.text = quantity >= 0 ? quantity.ToString() : string.Empty;
        ui.Icon.sprite = icon;
        ui.Icon.gameObject.SetActive(icon != null);
        ui.Icon.color = isTechnology ? RenderingReference.Instance.RenderingData.ColorNoProblem : Color.white;
    }

    /// <summary>
    /// Detached at once, so the panel's child count drops straight away.
    /// </summary>
    public void Destroy()
    {
        transform.SetParent(null);
        Destroy(gameObject);
    }
}
