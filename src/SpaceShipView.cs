using System;
using UnityEngine;

/// <summary>
/// The ship screen: the player's ship with its cargo and specs; it makes and removes the ships and
/// their mini ships.
/// </summary>
public class SpaceShipView : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public Specs Specs;
        public Transform BackButton;
        public Transform SpaceShipPlaceHolder;
        public Animator Animator;
    }

    public UI ui;

    /// <summary>
    /// How many drop zones are open: one while a resource is selected.
    /// </summary>
    [HideInInspector]
    public int CountInteractionZone;

    /// <summary>
    /// Instantiates the type's ship in the ship view and its mini ship in the mini ship view.
    /// </summary>
    public SpaceShip CreateSpaceShip(SpaceShipType type, out SpaceShip mini)
    {
        Datas.SpaceShipData data = Data.Instance.SpaceShips.Find(s => s.Type == type);
        SpaceShip spaceShip = Instantiate(data.PrefabSpaceShip.Reference, ui.SpaceShipPlaceHolder).GetComponent<SpaceShip>();
        mini = Instantiate(data.PrefabMiniSpaceShip.Reference, View.Instance.MiniSpaceShipView).GetComponent<SpaceShip>();
        return spaceShip;
    }

    /// <summary>
    /// Removes the ship of that type from the ship view.
    /// </summary>
    public void DestroySpaceShip(SpaceShipType type)
    {
        foreach (Transform child in ui.SpaceShipPlaceHolder)
        {
            SpaceShip spaceShip = child.GetComponent<SpaceShip>();
            if (spaceShip.Type == type)
            {
                spaceShip.transform.SetParent(null);
                Destroy(spaceShip.gameObject);
                return;
            }
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        SpaceShip spaceShip = GameplayManager.Instance.Player.SpaceShip;
        spaceShip.ui.SpaceShipImage.gameObject.SetActive(true);
        spaceShip.ShowCargo();
        ui.Animator.SetTrigger("Show");
    }

    /// <summary>
    /// Leaves the screen, unless it is the current view.
    /// </summary>
    public void Hide()
    {
        ui.Animator.SetTrigger("Hide");
        HideCargo();
        if (View.Instance.CurrentView != transform)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The Back button: the view the ship view replaced comes back, and the ship button is usable
    /// again.
    /// </summary>
    public void Back()
    {
        View.Instance.PreviousView.GetComponent<ViewConfiguration>().ChangeView();
        MainView.Instance.DisableMainButton(null);
    }

    public void HideCargo()
    {
        GameplayManager.Instance.Player.SpaceShip.HideCargo();
    }

    /// <summary>
    /// The cargo alone over another view, as the resources found are shown.
    /// </summary>
    public void ShowOnlyCargoWithAnimation()
    {
        gameObject.SetActive(true);
        SpaceShip spaceShip = GameplayManager.Instance.Player.SpaceShip;
        spaceShip.ui.SpaceShipImage.gameObject.SetActive(false);
        spaceShip.ShowCargo();
        ui.Animator.SetTrigger("ShowCargo");
    }
}
