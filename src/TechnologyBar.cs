/*
 * One row of the technology list. Init fills the icon, name and up to four build-cost icons,
 * enables the build button when every cost is met, and picks between build buttons, installed text
 * and broken text. BuildTechnology crafts the technology into the current empty slot, checks
 * several achievements, closes the list and shows a completion message.
 * ShowPopupTechnologyDescription opens the compact options popup for this row's type.
 */
using System;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

public class TechnologyBar : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public Image Icon;
        public Text Name;
        public Image[] ResourceQuantities = new Image[4];
        public Text[] QuantitiesText = new Text[4];
        public Button DescriptionButton;
        public Button BuildButton;
        public RectTransform ButtonContainer;
        public Text TextInstalled;
        public Text TextBroken;
    }

    public UI ui;

    public TechnologyType TechnologyType;
    /// <summary>
    /// Stays true until Init runs; while it is true, BuildTechnology skips crafting and
    /// achievements but still closes the list and shows the message.
    /// </summary>
    private bool _isPrefab = true;

    public void Init(Technology technology, bool showBuildButtons)
    {
        SpaceShip spaceShip = null;
        // Costs are checked against the current empty slot's ship when it has one, otherwise
        // against the player's ship.
        if (GameplayManager.Instance.CurrentEmptySlot != null && GameplayManager.Instance.CurrentEmptySlot.SpaceShip != null)
        {
            spaceShip = GameplayManager.Instance.CurrentEmptySlot.SpaceShip;
        }
        else
        {
            spaceShip = GameplayManager.Instance.Player.SpaceShip;
        }
        
        _isPrefab = false;
        TechnologyType = technology.Type;
        ui.Icon.sprite = technology.Icon;
        ui.Name.text = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);

        //Reset resources quantities
        for (int i = 0; i < 4; i++)
        {
            ui.ResourceQuantities[i].gameObject.SetActive(false);
        }
        
        //Resources required to build
        var resourceQuantityMet = 0;
        for (int i = 0; i < technology.ToBuild.Count; i++)
        {
            ui.ResourceQuantities[i].gameObject.SetActive(true);
            
            var resourceComposition = technology.ToBuild[i];
            
            var resource = Data.Instance.Resources.Find(r => r.Type == resourceComposition.ResourceType);

            ui.ResourceQuantities[i].sprite = resource.IconBuild;
            ui.QuantitiesText[i].text = resourceComposition.Quantity.ToString();
            
            if (!spaceShip.HasResourceQuantity(resourceComposition.ResourceType, resourceComposition.Quantity))
            {
                // A cost the ship cannot meet is drawn at 40% opacity; a cost it can meet is drawn
                // white and counted.
                ui.ResourceQuantities[i].color = new Color(1, 1, 1, 0.4f);
            }
            else
            {
                ui.ResourceQuantities[i].color = Color.white;
                resourceQuantityMet++;
            }
        }

        // Enabled only when every cost is met; an empty ToBuild gives 0 == 0 and so an enabled
        // button.
        ui.BuildButton.interactable = (resourceQuantityMet == technology.ToBuild.Count);

        ui.TextBroken.gameObject.SetActive(false);

        //Build button
        if (showBuildButtons)
        {

            // In build mode, a working copy on the ship shows the installed text, a broken copy
            // shows the broken text, and otherwise the build buttons show.
            if (spaceShip.HasWorkingTechnology(technology.Type))
            {
                ui.ButtonContainer.gameObject.SetActive(false);
                ui.TextInstalled.gameObject.SetActive(true);
            }
            else if (spaceShip.IsTechnologyBroken(technology.Type))
            {
                ui.ButtonContainer.gameObject.SetActive(false);
                ui.TextInstalled.gameObject.SetActive(false);
                ui.TextBroken.gameObject.SetActive(true);
            }
            else
            {
                ui.ButtonContainer.gameObject.SetActive(true);
                ui.TextInstalled.gameObject.SetActive(false);
            }
        }
        else
        {
            // Outside build mode, neither the buttons nor the installed text show.
            ui.ButtonContainer.gameObject.SetActive(false);
            ui.TextInstalled.gameObject.SetActive(false);
        }
    }

    public void ShowPopupTechnologyDescription()
    {
        View.Instance.PopupTechnologyOptions.ShowTooltip(TechnologyType);
    }

    public void BuildTechnology()
    {
        // Both interactable and enabled must be true, so a greyed-out button does nothing even
        // when this method is called directly.
        if (ui.BuildButton.interactable && ui.BuildButton.enabled)
        {
            if (!_isPrefab)
            {
                SoundReference.Instance.PlayCraft();
                // Needs GameplayManager.CurrentEmptySlot to be set; the ship's creation call
                // consumes the resources.
                GameplayManager.Instance.CurrentEmptySlot.SpaceShip.CreateTechnologyItemWithResourceConsumption(TechnologyType, GameplayManager.Instance.CurrentEmptySlot);

                if (TechnologyType == global::TechnologyType.SpaceFolder)
                {
                    AchievementManager.Instance.UnlockAchievement(AchievementType.BuildSpaceFolder);
                }

                if (TechnologyType == global::TechnologyType.DeathSeed)
                {
                    AchievementManager.Instance.UnlockAchievement(AchievementType.BuildDeathSeed);
                }

                if (TechnologyType == global::TechnologyType.Ansible)
                {
                AchievementManager.Instance.UnlockAchievement(AchievementType.BuildAnsible);
                }

                // After building any of these four, the all-upgrades achievement unlocks when
                // GetTechnology returns non-null on the player's ship for each of SpaceFolder,
                // GravitationalWellGenerator, TauStasis and SubspaceReactor.
                if (TechnologyType == global::TechnologyType.SpaceFolder ||
                    TechnologyType == global::TechnologyType.GravitationalWellGenerator ||
                    TechnologyType == global::TechnologyType.TauStasis ||
                    TechnologyType == global::TechnologyType.SubspaceReactor)
                {
                    var checkWellTech = GameplayManager.Instance.Player.SpaceShip.GetTechnology(global::TechnologyType.GravitationalWellGenerator);
                    var checkTauTech = GameplayManager.Instance.Player.SpaceShip.GetTechnology(global::TechnologyType.TauStasis);
                    var checkSubTech = GameplayManager.Instance.Player.SpaceShip.GetTechnology(global::TechnologyType.SubspaceReactor);
                    var checkSpaceFolderTech = GameplayManager.Instance.Player.SpaceShip.GetTechnology(global::TechnologyType.SpaceFolder);
                    if (checkWellTech != null && checkTauTech != null && checkSubTech != null && checkSpaceFolderTech != null)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.BuildSpaceFolderAllUpgrades);
                    }
                }

                // Runs the same check for Telescope, Interferometer and GravitationalLens.
                if (TechnologyType == global::TechnologyType.Telescope ||
                    TechnologyType == global::TechnologyType.Interferometer ||
                    TechnologyType == global::TechnologyType.GravitationalLens)
                {
                    var checkInterferometerTech = GameplayManager.Instance.Player.SpaceShip.GetTechnology(global::TechnologyType.Interferometer);
                    var checkGravitationalLensTech = GameplayManager.Instance.Player.SpaceShip.GetTechnology(global::TechnologyType.GravitationalLens);
                    var checkTelescopeTech = GameplayManager.Instance.Player.SpaceShip.GetTechnology(global::TechnologyType.Telescope);
                    if (checkInterferometerTech != null && checkGravitationalLensTech != null && checkTelescopeTech != null)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.BuildTelescopAllUpgrades);
                    }
                }
			
			}
			
            View.Instance.PopupTechnology.Hide();

            // An Embryo gets its own message; every other technology gets craftCompleted.
            if (TechnologyType == global::TechnologyType.Embryo)
            {
                View.Instance.ShowPopup("embryoBuilt", null, TextAnchor.UpperCenter);
            }
            else
            {
                View.Instance.ShowPopup("craftCompleted", null, TextAnchor.UpperCenter);
            }
        }
        
    }

    public void Destroy()
    {
        // Object.Destroy takes effect only at the end of the frame, so the row is detached and
        // deactivated first to leave the layout at once.
        transform.SetParent(null);
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

}
