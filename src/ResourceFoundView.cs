/*
 * Shows the resources a probe or drill has found as items placed into a fixed set of slots. Start
 * collects the child slots, orders them with EmptySlotComparer and numbers them. LoadView rebuilds
 * that list, clears old items, fills the slots from GameplayManager.ListResourceFound, and binds
 * the action button to drilling or probing depending on which view is active. UnloadView and
 * HideResourceFoundView tear the display down and hide the cargo.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Utils;

public class ResourceFoundView : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public Animator Animator;
        public Transform ProbeSlots;
        public Transform EmptySlots;
        public Panel PanelButton;
        public UnityEngine.UI.Text TextActionButton;
    }

    /// <summary>
    /// Set in OnEnable, so it refers to whichever instance was enabled most recently.
    /// </summary>
    public static ResourceFoundView Instance;

    public UI ui;

    private List<EmptySlot> _listEmptySlot;

    private Action _secondAction;

    public void OnEnable()
    {
        Instance = this;
    }

    /// <summary>
    /// Unity calls this once, and LoadView calls it again on each load, so the slot list is rebuilt
    /// from the current children every time.
    /// </summary>
    private void Start()
    {
        _listEmptySlot = new List<EmptySlot>();

        for (int i = 0; i < ui.EmptySlots.childCount; i++)
        {
            _listEmptySlot.Add(ui.EmptySlots.GetChild(i).GetComponent<EmptySlot>());
        }

        // After sorting, each slot's Index becomes its position in the sorted order, starting at
        // 0.
        _listEmptySlot.Sort(new EmptySlotComparer());
        
        int index = 0;

        _listEmptySlot.ForEach(delegate(EmptySlot slot)
        {
            slot.Index = index++;
        });
    }

    public void LoadView()
    {
        Start();

        DestroyEmptySlots();
        ui.Animator.Play("ResourceFound_Show");
        SetActiveStateEmptySlots(true);
        SearchResource();

        // If none of the four views is active, _secondAction keeps whatever it held from an
        // earlier load.
        if (View.Instance.LandView.gameObject.activeInHierarchy || View.Instance.GardenPlanetView.gameObject.activeInHierarchy)
        {
            ui.TextActionButton.text = LanguageDictionary.Instance.GetInterfaceDesc("drill");
            _secondAction = ShowPopupDrill;
        }
        else if (View.Instance.OrbitalView.gameObject.activeInHierarchy || View.Instance.OrbitalStarView.gameObject.activeInHierarchy)
        {
            ui.TextActionButton.text = LanguageDictionary.Instance.GetInterfaceDesc("probe");
            _secondAction = ShowPopupProbe;
        }
        
        
        ui.Animator.Play("ResourceFound_Show");

        View.Instance.SpaceShipView.ShowOnlyCargoWithAnimation();

        if (ui.PanelButton.IsVisible == false)
        {
            ui.PanelButton.Show();
        }
    }

    private void ShowPopupProbe()
    {
        View.Instance.ProbeView.ShowPopupProbe(null);
    }

    private void ShowPopupDrill()
    {
        View.Instance.DrillView.ShowPopupDrill(null);
    }

    /// <summary>
    /// Runs the search at LevelMine, the depth set by the probe or drill flow, before placing
    /// items.
    /// </summary>
    private void SearchResource()
    {
        GameplayManager.Instance.SearchResource(GameplayManager.Instance.LevelMine);

        int iSlot = 0;

        foreach (ResourceQuantity resourceQuantity in GameplayManager.Instance.ListResourceFound)
        {
            int resourceUnit = resourceQuantity.Tons;

            // Each resource is split into items of at most 20 tons, one per slot, up to six slots
            // in total. For example, 45 tons fills three slots with 20, 20 and 5, and the next
            // resource starts at the fourth slot. Tons left over once six slots are used get no
            // item. This needs at least as many child slots as items placed.
            while (resourceUnit > 0 && iSlot < 6)
            {
                Transform transformResource = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference, _listEmptySlot[iSlot].transform.position, Quaternion.identity) as Transform;
                ResourceItem resourceItem = transformResource.GetComponent<ResourceItem>();

                transformResource.SetParent(_listEmptySlot[iSlot].transform);

                int resourceTons = Math.Min(resourceUnit, 20);
                resourceUnit -= resourceTons;

                resourceItem.Init(_listEmptySlot[iSlot], resourceQuantity.ResourceType, resourceTons);
                // The scale is reset after parenting so the item appears at unit size inside its
                // slot, whatever the slot's scale.
                transformResource.localScale = Vector3.one;

                iSlot++;
            }
        }
    }

    /// <summary>
    /// Runs the action chosen by the last LoadView, which opens the drill or probe popup with no
    /// panel to restore.
    /// </summary>
    public void SecondAction()
    {
        _secondAction.Invoke();
    }

    private void ShowMaintenanceSlot()
    {
        ui.ProbeSlots.gameObject.SetActive(true);
    }

    public void UnloadView()
    {
        View.Instance.SpaceShipView.Hide();

        DestroyEmptySlots();

        SetActiveStateEmptySlots(false);
    }

    private void DestroyEmptySlots()
    {
        foreach (EmptySlot emptySlot in _listEmptySlot)
        {
            for (int i = 0; i < emptySlot.transform.childCount; i++)
            {
                Destroy(emptySlot.transform.GetChild(i).gameObject);
            }

            // Destroy only takes effect at the end of the frame, so detaching empties each slot at
            // once and a refill in the same frame does not find old items.
            emptySlot.transform.DetachChildren();
        }
    }

    private void SetActiveStateEmptySlots(bool isActive)
    {
        foreach (EmptySlot emptySlot in _listEmptySlot)
        {
            emptySlot.gameObject.SetActive(isActive);
        }
    }

    public void HideResourceFoundView()
    {
        ui.Animator.Play("ResourceFound_Hide");

        View.Instance.SpaceShipView.HideCargo();
        ui.PanelButton.Hide();
    }

    /// <summary>
    /// Opens the view that matches the selected object's type: a gas planet, terrestrial planet,
    /// garden planet or star. Any other type changes nothing.
    /// </summary>
    private void ChangeViewExtern()
    {
        if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GasPlanet)
        {
            View.Instance.OrbitalView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
        }
        else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet)
        {
            View.Instance.LandView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
        }
        else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GardenPlanet)
        {
            View.Instance.GardenPlanetView.gameObject.GetComponent<ViewConfiguration>().ChangeView();
        }
        else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.Star)
        {
            View.Instance.OrbitalStarView.ChangeView();
        }        
    }
}
