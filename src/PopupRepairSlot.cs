/*
 * Repair popup for the slot held in GameplayManager.CurrentEmptySlot. A caravan slot needs the
 * caravan resource, and any other slot needs the ship's ResourceBrokenSlot. The button shows that
 * resource's maintenance icon and is enabled only when the ship holds at least one unit of it.
 */
using Assets.Code.Model;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PopupRepairSlot : Popup {
    public UI ui;

    public override void Show()
    {
        EmptySlot slot = GameplayManager.Instance.CurrentEmptySlot;
        ResourceType res = slot.IsCaravanSlot ? ResourceType.Caravane : slot.SpaceShip.ResourceBrokenSlot;

        base.Show();
        SoundReference.Instance.PlayEquipment();

        this.ui.RepairButtonIcon.sprite = Data.Instance.Resources.Find(r => r.Type == res).IconMaintenance;

        //la dispo est determine en fonction de la ressource (element ou caravane)
        this.ui.RepairButton.interactable = slot.SpaceShip.HasResourceQuantity(res, 1);
    }

    [System.Serializable]
    public class UI
    {
        public Image RepairButtonIcon;
        public Button RepairButton;
    }
}
