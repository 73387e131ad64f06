/*
 * Fills a technology detail popup in one of two modes. Show(TechnologyItem) opens the full view
 * for an installed item, with its state, scavenge yield, repair costs and repair buttons;
 * ShowTooltip opens a compact view for a technology type alone. Both call LoadInfo, which fills
 * the texts, toggles panels, orders the visible panels and sizes the popup. The scavenge and
 * repair actions act on the item stored by the last Show(TechnologyItem) call.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

public class PopupTechnologyOptions : Popup
{
    [Serializable]
    public class UI
    {
        public Image Icon;
        public Text Name;
        public Text State;
        public Text Description;
        public Text Required;
        public Image IconRequired;
        public Text Upgrade;
        public Image[] ResourceQuantitiesScavenge = new Image[2];
        public Image[] ResourceQuantitiesRepair = new Image[2];
        public Image ResourceQuantitiesRepairOmega;
        public Text[] QuantitiesTextScavenge = new Text[2];
        public Text[] QuantitiesTextRepair = new Text[2];
        public Button RepareButton;
        public Button RepareWithOmegaButton;
        public RectTransform PanelNameIcon;
        public RectTransform PanelState;
        public RectTransform PanelRequired;
        public RectTransform PanelUpgrade;
        public RectTransform RecDescription;
        public Transform PanelOptions;
        public RectTransform RecPopup;
        public RectTransform PanelRepairOmega;
        public RectTransform PanelRepair;

    }

    public UI ui;

    /// <summary>
    /// Holds the visible panels in display order; each LoadInfo rebuilds it, and it sets both the
    /// sibling order and the compact height.
    /// </summary>
    private List<RectTransform> _listPanels = new List<RectTransform>();
    
    /// <summary>
    /// Full mode uses WidthAllOptions by HeightAllOptions. Compact mode also uses WidthAllOptions
    /// but computes its own height.
    /// </summary>
    public int WidthAllOptions = 900;
    public int WidthNoAllOptions = 900;
    public int HeightAllOptions = 688;

    /// <summary>
    /// Set only by Show(TechnologyItem). ShowTooltip keeps whatever item was stored before, and
    /// compact mode never reads it.
    /// </summary>
    private TechnologyItem _technologyItem;
    private Technology _technology;
    private bool _resizeWindow;
    private bool _showAllOptions;

    public void Show(TechnologyItem technologyItem)
    {
        Show();
        SoundReference.Instance.PlayEquipment();

        _technologyItem = technologyItem;
        _technology = technologyItem.Technology;

        LoadInfo(true);
    }

    public void ShowTooltip(TechnologyType technologyType)
    {
        Show();

        _technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);

        LoadInfo(false);
    }

    private void LoadInfo(bool showAllOptions)
    {
        SpaceShip spaceShip = null;
        // Costs are checked against the current empty slot's ship when there is one, otherwise
        // against the player's ship.
        if (GameplayManager.Instance.CurrentEmptySlot != null && GameplayManager.Instance.CurrentEmptySlot.SpaceShip != null)
        {
            spaceShip = GameplayManager.Instance.CurrentEmptySlot.SpaceShip;
        }
        else
        {
            spaceShip = GameplayManager.Instance.Player.SpaceShip;
        }
        
        ui.Icon.sprite = _technology.Icon;
        ui.Name.text = LanguageDictionary.Instance.GetTechnologyName(_technology.abbreviation);
        ui.Description.text = LanguageDictionary.Instance.GetTechnologyDesc(_technology.abbreviation);
        
        //Options
        ui.PanelOptions.gameObject.SetActive(showAllOptions);

        //Status
        ui.PanelState.gameObject.SetActive(showAllOptions);
        _showAllOptions = showAllOptions;

        if (showAllOptions)
        {
            //Reset scavenge and repair
            ui.ResourceQuantitiesScavenge[0].gameObject.SetActive(false);
            ui.ResourceQuantitiesScavenge[1].gameObject.SetActive(false);
            ui.ResourceQuantitiesRepair[0].gameObject.SetActive(false);
            ui.ResourceQuantitiesRepair[1].gameObject.SetActive(false);

            //Embryo
            if (_technology.Type == TechnologyType.Embryo && !_technologyItem.IsWorking)
            {
                ui.Description.text = LanguageDictionary.Instance.GetInterfaceDesc("embryoLost");;
            }
            
            //Scavenge
            for (int i = 0; i < _technology.ToScavenge.Count; i++)
            {
                var resourceComposition = _technology.ToScavenge[i];
                var resource = Data.Instance.Resources.Find(r => r.Type == resourceComposition.ResourceType);
                
                ui.ResourceQuantitiesScavenge[i].gameObject.SetActive(true);
                ui.ResourceQuantitiesScavenge[i].sprite = resource.IconBuild;
                ui.QuantitiesTextScavenge[i].text = resourceComposition.Quantity.ToString();
            }

            //Repair
            var resourceCountRepair = 0;
            if (_technology.ToRepair.Count > 0)
            {
                ui.PanelRepair.gameObject.SetActive(true);

                for (int i = 0; i < _technology.ToRepair.Count; i++)
                {
                    var resourceComposition = _technology.ToRepair[i];
                    var resource = Data.Instance.Resources.Find(r => r.Type == resourceComposition.ResourceType);

                    //resource required to repare
                    ui.ResourceQuantitiesRepair[i].gameObject.SetActive(true);
                    ui.ResourceQuantitiesRepair[i].sprite = resource.IconBuild;
                    ui.QuantitiesTextRepair[i].text = resourceComposition.Quantity.ToString();
                    // Each repair resource the ship holds in full is drawn white and counted; a
                    // missing one is drawn grey.
                    if (spaceShip.HasResourceQuantity(resourceComposition.ResourceType, resourceComposition.Quantity))
                    {
                        ui.ResourceQuantitiesRepair[i].color = Color.white;
                        resourceCountRepair++;
                    }
                    else
                    {
                        ui.ResourceQuantitiesRepair[i].color = Color.grey;
                    }

                    ui.RepareButton.interactable = true;
                }

                //Repare buttons
                ui.RepareButton.interactable = resourceCountRepair == _technology.ToRepair.Count && !_technologyItem.IsWorking;

                // The Omega repair panel needs both a broken item and the player holding Omega.
                var showRepairPrimer = !_technologyItem.IsWorking;
                if (GameplayManager.Instance.Player.HasResource(ResourceType.Omega))
                {
                    ui.PanelRepairOmega.gameObject.SetActive(showRepairPrimer);
                }
                else
                {
                    showRepairPrimer = false;
                    ui.PanelRepairOmega.gameObject.SetActive(showRepairPrimer);
                }

            }
            else
            {
                // A technology with no repair cost shows neither repair panel.
                ui.PanelRepairOmega.gameObject.SetActive(false);
                ui.PanelRepair.gameObject.SetActive(false);
            }

            //status
            if (_technologyItem.IsWorking)
            {
                ui.State.text = LanguageDictionary.Instance.GetInterfaceDesc("stateWorking");
                ui.State.color = RenderingReference.Instance.RenderingData.ColorNoProblem;
            }
            else
            {
                ui.State.text = LanguageDictionary.Instance.GetInterfaceDesc("stateBroken");
                ui.State.color = RenderingReference.Instance.RenderingData.ColorProblem;
            }
        }


        //Requirements
        var showRequired = _technology.IsUpgradeOf != TechnologyType.None;
        ui.PanelRequired.gameObject.SetActive(showRequired);

        if (showRequired)
        {
            var requiredTechnology = Data.Instance.Technologies.Find(t => t.Type == _technology.IsUpgradeOf);
            ui.Required.text = LanguageDictionary.Instance.GetTechnologyName(requiredTechnology.abbreviation);
            ui.IconRequired.sprite = requiredTechnology.Icon;
        }

        var showUpgrade = false;
        //Upgrade
        if (_technology.Tcc != 0)
        {
            showUpgrade = true;
            ui.Upgrade.text = LanguageDictionary.Instance.GetInterfaceDesc("power");
        }
        else if (_technology.Trv != 0)
        {
            showUpgrade = true;
            ui.Upgrade.text = LanguageDictionary.Instance.GetInterfaceDesc("ecosystem");
        }
        else if (_technology.Res != 0)
        {
            showUpgrade = true;
            ui.Upgrade.text = LanguageDictionary.Instance.GetInterfaceDesc("resistance");
        }

        ui.PanelUpgrade.gameObject.SetActive(showUpgrade);

        _listPanels = new List<RectTransform>();

        _listPanels.Add(ui.PanelNameIcon);

        //only if ( check show all option) show state
        if (showAllOptions)
        {
            _listPanels.Add(ui.PanelState);
            if (showRequired)
            {
                _listPanels.Add(ui.PanelRequired);
            }
            if (showUpgrade)
            {
                _listPanels.Add(ui.PanelUpgrade);
            }
            _listPanels.Add(ui.RecDescription);
        }
        else
        {
            _listPanels.Add(ui.RecDescription);
            if (showRequired)
            {
                _listPanels.Add(ui.PanelRequired);
            }
            if (showUpgrade)
            {
                _listPanels.Add(ui.PanelUpgrade);
            }
        } 


        _resizeWindow = true;

        if(_resizeWindow)
        {
            // The description is rebuilt and marked dirty before the panel heights are read below.
            ui.Description.Rebuild(CanvasUpdate.Layout);
            ui.Description.SetLayoutDirty();

            _resizeWindow = false;

            var popupSize = 150f;
            // Each panel's sibling index is set to its place in the list, so the layout shows them
            // in list order. The compact height is 150 plus each panel's height plus 20; for
            // example, panels of 100, 200 and 50 give 560.
            for(int i = 0; i < _listPanels.Count; i++)
            {
                _listPanels[i].SetSiblingIndex(i);
                popupSize += _listPanels[i].rect.height + 20;
                
            }

            if (_showAllOptions)
            {
                ui.RecPopup.sizeDelta = new Vector2(WidthAllOptions, HeightAllOptions);
            }
            else
            {
                ui.RecPopup.sizeDelta = new Vector2(WidthAllOptions, popupSize);
            }
        }
    
    }

    /// <summary>
    /// Asks for confirmation first, and ScavangeTechnology runs as the confirm callback.
    /// </summary>
    public void ShowPopupConfirmScavangeTechnolgy()
    {
        View.Instance.PopupConfirm.Show(ScavangeTechnology);
    }

    public void ScavangeTechnology()
    {
        // Dismantling a SpaceFolder unlocks its achievement before the item is destroyed.
        if (_technologyItem.Technology.Type == TechnologyType.SpaceFolder)
        {
            AchievementManager.Instance.UnlockAchievement(AchievementType.DismantleSpaceFolder);
        }

        SoundReference.Instance.PlayDismontle();
        _technologyItem.Destroy(false);
        Hide();
    }

    public void RepareTechnology()
    {
        // The repair goes through the ship that owns the item's parent slot; then the popup closes
        // and a completion message appears.
        _technologyItem.ParentSlot.SpaceShip.RepareTechnology(_technologyItem);
        Hide();
        View.Instance.ShowPopup("repairCompleted", null, TextAnchor.UpperCenter);
    }

    public void RepareTechnologyWithOmega()
    {
        // Follows the same steps as RepareTechnology but uses the ship's Omega repair.
        _technologyItem.ParentSlot.SpaceShip.RepareTechnologyWithOmega(_technologyItem);
        Hide();
        View.Instance.ShowPopup("repairCompleted", null, TextAnchor.UpperCenter);
    }
}
