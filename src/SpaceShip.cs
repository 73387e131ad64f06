/*
 * Manages a ship's cargo grid: Init numbers the main slots and then the caravan slots, and the
 * query methods read the first child of each slot to find resource stacks, technologies or
 * broken-slot items. Resources are kept in stacks of at most 20 tons; AddResource tops up partial
 * stacks before it uses free slots, and LoseResource drains stacks in slot order. ComputeBonus
 * rebuilds the stat multipliers, the player's ranges and the synergy icons from the working
 * technologies, then redraws the Specs panel, so it needs Init to have set ui.Specs first;
 * CreateTechnologyItem calls it after each new technology. Easy-game mode shifts the base stats
 * through the Get accessors.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.UI2.Presenter.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SpaceShip : MonoBehaviour
{
    /// <summary>
    /// Serialized scene references for the cargo view; Init sorts and renumbers both slot lists.
    /// </summary>
    [System.Serializable]
    public class UI
    {
        public Transform Cargo;
        public Transform Slots;
        public Transform SpaceShipImage;
        /// <summary>
        /// Main cargo slots; after Init they are sorted with EmptySlotComparer and indexed from 0.
        /// </summary>
        public List<EmptySlot> ListEmptySlot;
        public Specs Specs;
        
        [Header("MiniSpaceShip")]
        public ParticleSystemScaler[] ParticleSystemsScaler;

        [Header("Cravan")]
        public Transform Caravan;
        /// <summary>
        /// Caravan slots count as cargo only while Caravan is active; their indices continue after
        /// the main slots.
        /// </summary>
        public List<EmptySlot> ListEmptyCaravanSlot;
    }

    public UI ui;
    public SpaceShipType Type;

    /******************/
    /*  CARACTERISTIQUE  */
    /******************/

    [Header("Spec")]
    [Tooltip("tcc")]
    public float Power;
    [Tooltip("trv")]
    public float Ecosystem;
    [Tooltip("res")]
    public float Resistance;
    
    /******************/
    /*  BONUS TECHNOLOGIE  */
    /******************/
    [Header("Bonus")]
    [Tooltip("tcc")]
    public float BonusPower;
    [Tooltip("trv")]
    public float BonusEcosystem;
    [Tooltip("res")]
    public float BonusResistance;

    [Header("Maintenance")]
    public List<ResourceMaintenance> ListResourceMaintenance;

    [Header("Slots cassés")]
    public ResourceType ResourceBrokenSlot;
    public int CountBrokenSlotMin;
    public int CountBrokenSlotMax;
    
    /******************/
    /*    GAMEPLAY    */
    /******************/

    [Header("EmbryoId")]
    public string aliveEmbryoId;

    [Header("Dimensions vue SpaceShip")]
    public float CargoScaleMobile = 0.9f;
    public float CargoScaleProbeMobile = 0.9f;
    public float CargoScalePC = 1;
    
    
    /// <summary>
    /// Easy mode scales power by 0.8, e.g. 3 becomes 2.4; Specs reads the stat through this
    /// accessor, not the raw field.
    /// </summary>
    public float GetPower()
    {
        return GameplayManager.Instance.Parameters.EasyGame ? Power * 0.8f : Power;
    }

    /// <summary>
    /// Easy mode adds 3.2, e.g. 5 becomes 8.2.
    /// </summary>
    public float GetResistance()
    {
        return GameplayManager.Instance.Parameters.EasyGame ? Resistance + 3.2f : Resistance;
    }
    /// <summary>
    /// Easy mode subtracts 0.8, e.g. 2.0 becomes 1.2.
    /// </summary>
    public float GetEcosystem()
    {
        return GameplayManager.Instance.Parameters.EasyGame ? Ecosystem - 0.8f : Ecosystem;
    }


    /// <summary>
    /// Hides the caravan, stores the Specs panel and binds every slot to this ship; it must run
    /// before ComputeBonus, which draws through ui.Specs.
    /// </summary>
    public void Init(Specs spec)
    {
        if (ui.Caravan)
        {
            ui.Caravan.gameObject.SetActive(false);
        }
        
        ui.Specs = spec;
        
        for (int i = 0; i < ui.ListEmptySlot.Count; i++)
        {
            ui.ListEmptySlot[i].Init(this);
        }
        // Sorting before numbering makes Index follow the comparer's order rather than the list's
        // original order.
        ui.ListEmptySlot.Sort(new EmptySlotComparer());
        // The counter is shared by both loops, so with 12 main slots the caravan slots get 12, 13
        // and so on, which keeps indices unique across both lists for FindSlot.
        int index = 0;
        ui.ListEmptySlot.ForEach(slot => slot.Index = index++);
        
        for (int i = 0; i < ui.ListEmptyCaravanSlot.Count; i++)
        {
            ui.ListEmptyCaravanSlot[i].Init(this);
            // Marks the slot so that RepairSlot charges Caravane instead of ResourceBrokenSlot.
            ui.ListEmptyCaravanSlot[i].IsCaravanSlot = true;
        }
        ui.ListEmptyCaravanSlot.Sort(new EmptySlotComparer());
        ui.ListEmptyCaravanSlot.ForEach(slot => slot.Index = index++);
    }

    
    // Destroy the content of the caravan slots
    public void LoseCaravanContent()
    {
        // Only the first child of each slot is inspected, and items already flagged IsDestroyed
        // are skipped so they are not destroyed twice.
        foreach (EmptySlot slot in ui.ListEmptyCaravanSlot)
        {
            if (slot.transform.childCount > 0)
            {
                ResourceItem resourceItem = slot.transform.GetChild(0).GetComponent<ResourceItem>();
                BrokenSlotItem brokenSlotItem = slot.transform.GetChild(0).GetComponent<BrokenSlotItem>();
                TechnologyItem technologyItem = slot.transform.GetChild(0).GetComponent<TechnologyItem>();
                if (resourceItem != null && !resourceItem.IsDestroyed)
                {
                    resourceItem.Destroy();
                }
                if (technologyItem != null && !technologyItem.IsDestroyed)
                {
                    // ComputeBonus parents the synergy icon to ui.Cargo rather than to the item,
                    // so destroying the item alone would leave the icon behind; DestroySynergy is
                    // called first.
                    technologyItem.DestroySynergy();
                    technologyItem.Destroy();
                }
                if (brokenSlotItem != null && !brokenSlotItem.IsDestroyed)
                {
                    brokenSlotItem.Destroy();
                }
            }
        }
    }
    // Destroy the caravan content then break every caravan slot
    public void BreakCaravanSlots()
    {
        // The content is cleared first so the broken-slot item is not placed next to a resource or
        // technology.
        LoseCaravanContent();
        foreach (EmptySlot slot in ui.ListEmptyCaravanSlot)
        {
            Transform brokenSlot = Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference, Vector3.zero, Quaternion.identity) as Transform;
            BrokenSlotItem brokenSlotItem = brokenSlot.GetComponent<BrokenSlotItem>();
            // With worldPositionStays false the prefab keeps its local layout inside the slot
            // instead of the zero world position it was spawned at.
            brokenSlot.SetParent(slot.transform.transform, false);
            brokenSlotItem.Init(slot);
        }
    }

    
    /// <summary>
    /// Returns a new list of the main slots, followed by the caravan slots when alls is true or the
    /// caravan object is active. Because ComputeBonus shows the caravan only while SymbioticExt
    /// works, that technology decides how many slots the other queries search.
    /// </summary>
    public List<EmptySlot> GetCargoSlots(bool alls = false)
    {
        List<EmptySlot> allSlots = new List<EmptySlot>();
        allSlots.AddRange(ui.ListEmptySlot);

        if (alls || (ui.Caravan && ui.Caravan.gameObject.activeSelf))
        {
            allSlots.AddRange(ui.ListEmptyCaravanSlot);
        }
        
        return allSlots;
    }
    /// <summary>
    /// Both cargo toggles do nothing when ui.Slots is unset.
    /// </summary>
    public void ShowCargo()
    {
        if (ui.Slots != null)
        {
            ui.Slots.gameObject.SetActive(true);
        }
    }
    public void HideCargo()
    {
        if (ui.Slots != null)
        {
            ui.Slots.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Returns the first childless slot in cargo order, or null when none is free.
    /// </summary>
    public EmptySlot GetEmptySlot()
    {
        List<EmptySlot> allSlots = GetCargoSlots(); 
        
        EmptySlot result = null;
        foreach (EmptySlot slot in allSlots)
        {
            // The result == null test keeps the first match; later slots are still iterated but
            // ignored.
            if (result == null && slot.transform.childCount == 0)
            {
                // Unable to put resource item on another resource item
                if (GameplayManager.Instance.SelectedResourceItem == null || slot != GameplayManager.Instance.SelectedResourceItem.ParentSlot)
                {
                    result = slot;
                }
            }
        }
        return result;
    }
    
    /// <summary>
    /// Prefers a live stack of the same type holding under 20 tons, so that new resource tops it
    /// up; otherwise it returns the first childless slot, or null when cargo is full. A slot
    /// holding a technology or a broken-slot item has a child and is never returned.
    /// </summary>
    public EmptySlot GetResourceItemForNewResource(ResourceType resourceType)
    {
        List<EmptySlot> allSlots = GetCargoSlots();

        foreach (EmptySlot slot in allSlots)
        {
            if (slot.transform.childCount > 0)
            {
                ResourceItem resourceItem = slot.transform.GetChild(0).GetComponent<ResourceItem>();
                if (resourceItem != null && resourceItem.Resource.Type == resourceType && resourceItem.Tons < 20 && !resourceItem.IsDestroyed)
                {
                    return resourceItem.ParentSlot;
                }
            }
        }
        
        foreach (EmptySlot slot in allSlots)
        {
            if (slot.transform.childCount == 0)
            {
                return slot;
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the first live stack of the type in cargo order, whatever its size, or null.
    /// </summary>
    public ResourceItem GetResourceItemForLosingResource(ResourceType resourceType)
    {
        List<EmptySlot> allSlots = GetCargoSlots();
        
        foreach (EmptySlot slot in allSlots)
        {
            if (slot.transform.childCount > 0)
            {
                ResourceItem resourceItem = slot.transform.GetChild(0).GetComponent<ResourceItem>();
                if (resourceItem != null && resourceItem.Resource.Type == resourceType && !resourceItem.IsDestroyed)
                {
                    return resourceItem;
                }
            }
        }
        return null;
    }


    /// <summary>
    /// Only the main slots are searched, never the caravan, and destroyed technologies are
    /// included; callers filter on IsWorking and IsDestroyed themselves.
    /// </summary>
    public List<TechnologyItem> GetTechnologies()
    {
        List<TechnologyItem> techs = new List<TechnologyItem>();
        foreach (EmptySlot slot in ui.ListEmptySlot)
        {
            if (slot.transform.childCount > 0)
            {
                TechnologyItem technology = slot.transform.GetChild(0).GetComponent<TechnologyItem>();
                if (technology != null)
                {
                    techs.Add(technology);
                }
            }
        }
        return techs;
    }

    /// <summary>
    /// Collects technologies, resources and broken-slot items from active cargo in slot order;
    /// destroyed items are included.
    /// </summary>
    public List<SlotItem> GetSlotItems()
    {
        List<SlotItem> items = new List<SlotItem>();

        List<EmptySlot> allSlots = GetCargoSlots();

        foreach (EmptySlot slot in allSlots)
        {
            if (slot.transform.childCount > 0)
            {
                TechnologyItem technology = slot.transform.GetChild(0).GetComponent<TechnologyItem>();
                ResourceItem resourceItem = slot.transform.GetChild(0).GetComponent<ResourceItem>();
                BrokenSlotItem brokenSlotItem = slot.transform.GetChild(0).GetComponent<BrokenSlotItem>();
                if (technology != null)
                {
                    items.Add(technology);
                }
                if (resourceItem != null)
                {
                    items.Add(resourceItem);
                }
                if (brokenSlotItem != null)
                {
                    items.Add(brokenSlotItem);
                }
            }
        }
        return items;
    }

    /// <summary>
    /// A type is listed once even if several copies exist, and it is listed as long as at least one
    /// copy works.
    /// </summary>
    public List<TechnologyType> GetTechnologieTypeInCargo()
    {
        List<TechnologyType> types = new List<TechnologyType>();
        List<TechnologyItem> techs = GetTechnologies();
        foreach (TechnologyItem tech in techs)
        {
            if (!types.Contains(tech.Technology.Type) && tech.IsWorking)
            {
                types.Add(tech.Technology.Type);
            }
        }
        return types;
    }

    /// <summary>
    /// The scan does not stop at a match, so when two technologies share the type the one in the
    /// later main slot is returned; the result is null if there is none, working or not.
    /// </summary>
    public TechnologyItem GetTechnology(TechnologyType technologyType)
    {
        TechnologyItem t = null;

        foreach (EmptySlot slot in ui.ListEmptySlot)
        {
            if (slot.transform.childCount > 0)
            {
                TechnologyItem technology = slot.transform.GetChild(0).GetComponent<TechnologyItem>();
                if (technology != null && technology.Technology.Type == technologyType)
                {
                    t = technology;
                }
            }
        }
        return t;
    }

    /// <summary>
    /// Live resource stacks (not IsDestroyed) from active cargo, in slot order.
    /// </summary>
    public List<ResourceItem> GetResources()
    {
        List<ResourceItem> resources = new List<ResourceItem>();

        List<EmptySlot> allSlots = GetCargoSlots();

        foreach (EmptySlot slot in allSlots)
        {
            if (slot.transform.childCount > 0)
            {
                ResourceItem res = slot.transform.GetChild(0).GetComponent<ResourceItem>();
                if (res != null && !res.IsDestroyed)
                {
                    resources.Add(res);
                }
            }
        }
        return resources;
    }

    public List<ResourceType> GetResourceTypeInCargo()
    {
        List<ResourceType> types = new List<ResourceType>();
        List<ResourceItem> resources = GetResources();
        foreach (ResourceItem res in resources)
        {
            if (!types.Contains(res.Resource.Type))
            {
                types.Add(res.Resource.Type);
            }
        }
        return types;
    }

    /// <summary>
    /// Subtracts the tons of each matching stack from the request; e.g. asking for 30 with stacks
    /// of 20 and 12 ends at -2, so the result is true. A quantity of 0 or less gives true.
    /// </summary>
    public bool HasResourceQuantity(ResourceType resourceType, int quantity)
    {
        List<ResourceItem> resources = GetResources();
        foreach (ResourceItem res in resources)
        {
            if (res.Resource.Type == resourceType)
            {
                quantity -= res.Tons;
            }
        }
        return quantity <= 0;
    }

    /// <summary>
    /// Consumes the technology's ToBuild resources stack by stack from parentSlot.SpaceShip's
    /// cargo, then creates the technology in parentSlot. If a resource runs short the inner loop
    /// stops and the technology is created anyway.
    /// </summary>
    public TechnologyItem CreateTechnologyItemWithResourceConsumption(TechnologyType technologyType, EmptySlot parentSlot)
    {
        Technology tech = Data.Instance.Technologies.Find(t => t.Type == technologyType);
        // Consomme les ressources
        foreach (ResourceComposition item in tech.ToBuild)
        {
            int count = item.Quantity;
            while (count > 0)
            {
                ResourceItem res = parentSlot.SpaceShip.GetResourceItemForLosingResource(item.ResourceType);
                if (res)
                {
                    // Example: needing 5 from a 12-ton stack leaves 7, while needing 5 from a
                    // 5-ton stack takes the else branch, which destroys the stack and sets count
                    // to 0.
                    if (res.Tons - count > 0)
                    {
                        res.NewQuantity(res.Tons - count);
                        count = 0;
                    }
                    else
                    {
                        count -= res.Tons;
                        res.Destroy();
                    }
                }
                else
                {
                    break;
                }
            }
        }
        // End
        return CreateTechnologyItem(tech, parentSlot);
    }

    /// <summary>
    /// Places the technology at the main slot with that Index and returns null if no main slot has
    /// that index or the slot already holds an item; caravan slots are not considered.
    /// </summary>
    public TechnologyItem CreateTechnologyItem(TechnologyType technologyType, int indexSlot)
    {
        Technology tech = Data.Instance.Technologies.Find(t => t.Type == technologyType);
        EmptySlot slot = ui.ListEmptySlot.Find(es => es.Index == indexSlot);
        if (slot != null && slot.Item == null)
        {
            return CreateTechnologyItem(tech, slot);
        }
        return null;
    }
    
    /// <summary>
    /// Places the technology in the first free slot found by GetEmptySlot, or returns null when
    /// cargo is full.
    /// </summary>
    public TechnologyItem CreateTechnologyItem(TechnologyType technologyType)
    {
        Technology tech = Data.Instance.Technologies.Find(t => t.Type == technologyType);
        EmptySlot emptySlot = GetEmptySlot();
        if (emptySlot != null)
        {
            return CreateTechnologyItem(tech, emptySlot); 
        }
        return null;
    }
    /// <summary>
    /// Spawns the technology prefab at the slot, binds it with Init, clears the current slot
    /// selection and recomputes all bonuses; every other creation overload in this class ends here.
    /// </summary>
    public TechnologyItem CreateTechnologyItem(Technology technology, EmptySlot parentSlot)
    {
        Transform techTransform = Instantiate(RenderingReference.Instance.RenderingData.PrefabTechnologyItem.Reference, parentSlot.transform.position, Quaternion.identity) as Transform;
        TechnologyItem item = techTransform.GetComponent<TechnologyItem>();
        item.Init(technology, parentSlot);

        // Unselect parent
        GameplayManager.Instance.CurrentEmptySlot = null;
        
        ComputeBonus();
        return item;
    }
    public bool HasWorkingTechnology(TechnologyType technologyType)
    {
        return GetTechnologieTypeInCargo().Contains(technologyType);
    }
    /// <summary>
    /// Searches the main slots first, then the caravan slots; the shared numbering from Init keeps
    /// indices distinct between the two lists. The result is null if the index is unknown.
    /// </summary>
    public EmptySlot FindSlot(int indexSlot)
    {
        EmptySlot slot = ui.ListEmptySlot.Find(es => es.Index == indexSlot);
        if (slot == null)
        {
            slot = ui.ListEmptyCaravanSlot.Find(es => es.Index == indexSlot);
        }
        return slot;
    }

    /// <summary>
    /// True only when the first technology of that type in the main slots exists and is not
    /// working.
    /// </summary>
    public bool IsTechnologyBroken(TechnologyType technologyType)
    {
        var techs = GetTechnologies();
        TechnologyItem tech = techs.Find(t => t.Technology.Type == technologyType);
        return tech != null && !tech.IsWorking;
    }
    /// <summary>
    /// Shows the warning icon if any technology in the main slots is not working, otherwise hides
    /// it.
    /// </summary>
    public void RefreshWarningIcon()
    {
        var techs = GetTechnologies();
        bool technologyIsBroken = techs.Exists(t => !t.IsWorking);
        if (technologyIsBroken)
        {
            MainView.Instance.ShowSpaceshipBreakedIcon();
        }
        else
        {
            MainView.Instance.HideSpaceshipBreakedIcon();
        }
    }



    /// <summary>
    /// Rebuilds everything from scratch: the multipliers reset to 1 and, for the player's ship, the
    /// ranges reset to 0, so repeated calls do not accumulate. A technology counts only when it is
    /// working and not destroyed.
    /// </summary>
    public void ComputeBonus()
    {
        List<TechnologyItem> techs = GetTechnologies();

        // Gate flags: each stat bonus applies only while its gating technology works; Res needs
        // ShieldGenerator, Trv needs Cryonics and Tcc needs SpaceFolder.
        var telescopeWork = HasWorkingTechnology(TechnologyType.Telescope);
        var spacefolderWork = HasWorkingTechnology(TechnologyType.SpaceFolder);
        var interplanetaryWork = HasWorkingTechnology(TechnologyType.InterplanetaryReactor);
        var drillWork = HasWorkingTechnology(TechnologyType.Drill);
        bool shieldWork = HasWorkingTechnology(TechnologyType.ShieldGenerator);
        bool cryoWork = HasWorkingTechnology(TechnologyType.Cryonics);
        // Range, drill and achievement effects apply only to the player's ship; other ships get
        // only the stat multipliers and the synergy icons.
        bool isMainSpaceShip = this == GameplayManager.Instance.Player.SpaceShip;


        if (HasWorkingTechnology(TechnologyType.Embryo) && string.IsNullOrEmpty(aliveEmbryoId))
        {
            aliveEmbryoId = EmbryoManager.Instance.CreateEmbryo();
            Debug.Log(">> Embryo created in ship " + this);
            if (!isMainSpaceShip)
            {
                // For ships other than the player's, the new embryo's progress is set from the
                // player's current star index.
                EmbryoManager.Instance.SetEmbryoProgress(aliveEmbryoId, GameplayManager.Instance.Player.CurrentStar.Index);
            }
        }


        if (ui.Caravan)
        {
            // This visibility decides whether GetCargoSlots includes the caravan slots.
            ui.Caravan.gameObject.SetActive(HasWorkingTechnology(TechnologyType.SymbioticExt));
        }


        BonusResistance = 1;
        BonusEcosystem = 1;
        BonusPower = 1;

        if (isMainSpaceShip)
        {
            GameplayManager.Instance.Player.TelescopeRange = 0;
            GameplayManager.Instance.Player.SpaceFolderRange = 0;
            GameplayManager.Instance.Player.InterplanetaryRange = 0;
            // Drill capacity starts at 1 because Drill values multiply it below, e.g. 1 × 1.5 × 2
            // = 3; with no working drill it stays 0.
            GameplayManager.Instance.Player.DrillCapacity = drillWork ? 1 : 0;
        }


        // Clear Synergy
        foreach (TechnologyItem item in techs)
        {
            // Icons are hidden on every technology before any are shown again, because a partner's
            // icon is shown during the other item's pass.
            item.HideSynergyIcon();
        }

        foreach (TechnologyItem item in techs)
        {
            // Broken or destroyed items contribute neither their own values nor synergies, and
            // they cannot be a synergy partner either.
            if (item.IsWorking && !item.IsDestroyed)
            {
                // > Internal bonus
                if (item.Technology.Res != 0 && shieldWork)
                {
                    // Values multiply, so two working items with Res 1.2 and 1.5 give
                    // BonusResistance 1.8; a value of 0 is skipped so it cannot zero the product.
                    BonusResistance *= item.Technology.Res;
                }
                if (item.Technology.Trv != 0 && cryoWork)
                {
                    BonusEcosystem *= item.Technology.Trv;
                }
                if (item.Technology.Tcc != 0 && spacefolderWork)
                {
                    BonusPower *= item.Technology.Tcc;
                }

                if (item.Technology.TelescopeRange != 0 && telescopeWork && isMainSpaceShip)
                {
                    // Ranges are summed in units of GalaxyView.RangeUnit; InterplanetaryRange
                    // grows only through the synergies below.
                    GameplayManager.Instance.Player.TelescopeRange += item.Technology.TelescopeRange * GalaxyView.RangeUnit;
                }
                if (item.Technology.SpaceFolderRange != 0 && spacefolderWork && isMainSpaceShip)
                {
                    GameplayManager.Instance.Player.SpaceFolderRange += item.Technology.SpaceFolderRange * GalaxyView.RangeUnit;
                }

                if (item.Technology.Drill != 0 && drillWork && isMainSpaceShip)
                {
                    GameplayManager.Instance.Player.DrillCapacity *= item.Technology.Drill;
                }

                /////////////
                // SYNERGY //
                /////////////
                EmptySlot currentSlot = item.ParentSlot;
                // Clears this item's previous synergy before new icons are spawned for it.
                item.DestroySynergy();
                for (int i = 0; i < item.Technology.Synergies.Count; i++)
                {
                    Synergy synergy = item.Technology.Synergies[i];
                    foreach (TechnologyItem synergyItem in techs)
                    {
                        if (synergyItem.IsWorking && !synergyItem.IsDestroyed && synergyItem.Technology.Type == synergy.Technology)
                        {
                            int angle = -1;
                            // A partner counts only when orthogonally adjacent, one step on IndexX
                            // or IndexY with the other index equal. E.g. an item at (2,1) with a
                            // partner at (3,1) gives angle 0, while a diagonal partner at (3,2)
                            // keeps -1 and is ignored.
                            if (synergyItem.ParentSlot.IndexX == (currentSlot.IndexX - 1) && synergyItem.ParentSlot.IndexY == currentSlot.IndexY)
                            {
                                // Left
                                angle = 180;
                            }
                            else if (synergyItem.ParentSlot.IndexX == (currentSlot.IndexX + 1) && synergyItem.ParentSlot.IndexY == currentSlot.IndexY)
                            {
                                // Right
                                angle = 0;
                            }
                            else if (synergyItem.ParentSlot.IndexY == (currentSlot.IndexY - 1) && synergyItem.ParentSlot.IndexX == currentSlot.IndexX)
                            {
                                // Up
                                angle = 90;
                            }
                            else if (synergyItem.ParentSlot.IndexY == (currentSlot.IndexY + 1) && synergyItem.ParentSlot.IndexX == currentSlot.IndexX)
                            {
                                // Down
                                angle = -90;
                            }
                            if (angle != -1)
                            {
                                // Each adjacent matching partner applies the bonus once, so two
                                // partners of the same type next to one item multiply it twice.
                                switch (synergy.Competence)
                                {
                                    case TechnologyCompetenceType.Fuel:
                                        BonusPower *= synergy.Bonus;
                                        break;
                                    case TechnologyCompetenceType.Oxygen:
                                        BonusEcosystem *= synergy.Bonus;
                                        break;
                                    case TechnologyCompetenceType.Hull:
                                        BonusResistance *= synergy.Bonus;
                                        break;
                                    case TechnologyCompetenceType.TelescopRange:
                                        if (telescopeWork && isMainSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.TelescopeRange += synergy.Bonus * GalaxyView.RangeUnit;
                                        }
                                        break;
                                    case TechnologyCompetenceType.CosmicFolderRange:
                                        if (spacefolderWork && isMainSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.SpaceFolderRange += synergy.Bonus * GalaxyView.RangeUnit;
                                        }
                                        break;
                                    case TechnologyCompetenceType.InterplanetaryReactor:
                                        if (interplanetaryWork && isMainSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.InterplanetaryRange += synergy.Bonus;
                                        }
                                        break;
                                    case TechnologyCompetenceType.Drill:
                                        if (drillWork && isMainSpaceShip)
                                        {
                                            GameplayManager.Instance.Player.DrillCapacity *= synergy.Bonus;
                                        }
                                        break;
                                }
                                // The icon is spawned at the item's slot, rotated toward the
                                // partner, parented under ui.Cargo and moved to the last sibling
                                // so it draws above the slots; only the last icon created is
                                // stored in item.ui.Synergy.
                                Transform synergyTransform = Instantiate(RenderingReference.Instance.RenderingData.PrefabSynergyIcon.Reference, currentSlot.transform.position, Quaternion.Euler(0, 0, angle)) as Transform;
                                item.ui.Synergy = synergyTransform;
                                synergyTransform.SetParent(ui.Cargo, false);
                                RectTransform neww = synergyTransform.GetComponent<RectTransform>();
                                neww.SetAsLastSibling();
                                neww.anchoredPosition = currentSlot.GetComponent<RectTransform>().anchoredPosition;
                                
                                // The partner is flagged as well, which is why every icon was
                                // hidden before this loop.
                                synergyItem.ShowSynergyIcon();

                                if (isMainSpaceShip) { AchievementManager.Instance.UnlockAchievement(AchievementType.Synergie); }
                            }
                        }
                    }
                }
                // END
            }
        }


        if (isMainSpaceShip)
        {
            // The galaxy range displays refresh only after all ranges have been summed.
            View.Instance.GalaxyView.UpdateTelescopeRange();
            View.Instance.GalaxyView.UpdateSpaceFolderRange();
        }


        // Redraws the stat bars from the new multipliers, which requires Init to have set
        // ui.Specs.
        ui.Specs.InitSpecs(this);
    }

    /// <summary>
    /// Adds resource in stacks of up to 20 tons and returns the amount that did not fit, or 0 when
    /// all of it fit. Example: a 15-ton stack plus 12 is topped up to 20, leaving 7, and a new
    /// 7-ton stack then goes into a free slot.
    /// </summary>
    public int AddResource(ResourceType resourceType, int totalQuantity, bool onlyEmptySlot = false)
    {
        bool hasEmpty = true;
        while (totalQuantity > 0 && hasEmpty)
        {
            // With onlyEmptySlot, partial stacks are not topped up: new stacks go into free slots.
            EmptySlot slot = onlyEmptySlot ? GetEmptySlot() : GetResourceItemForNewResource(resourceType);
            if (slot != null)
            {
                // Resource présente
                ResourceItem item = slot.Item as ResourceItem;
                // Only an existing resource item triggers a top-up; otherwise the slot is
                // childless and gets a new stack.
                if (item != null && !onlyEmptySlot)
                {
                    // Complete le slot
                    if (item.Tons + totalQuantity > 20)
                    {
                        totalQuantity -= 20 - item.Tons;
                        item.NewQuantity(20);
                    }
                    // Pas complete le slot
                    else
                    {
                        item.NewQuantity(item.Tons + totalQuantity);
                        totalQuantity = 0;
                    }
                }
                // Pas de resource présente
                else
                {
                    Transform resourceItem = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference, slot.transform.position, Quaternion.identity) as Transform;
                    ResourceItem current = resourceItem.GetComponent<ResourceItem>();
                    // SetParent keeps the world transform here, so the local scale is reset to one
                    // afterwards.
                    resourceItem.SetParent(slot.transform);
                    current.transform.localScale = Vector3.one;
                    // A single new stack holds at most 20 tons; the rest loops on into further
                    // slots.
                    int quantityLocal = Math.Min(totalQuantity, 20);
                    totalQuantity -= quantityLocal;
                    current.Init(slot, resourceType, quantityLocal);
                }
            }
            else
            {
                // With no slot left the loop ends and the remainder is returned.
                hasEmpty = false;
            }
        }
        return totalQuantity;
    }

    /// <summary>
    /// Charges each ToRepair entry through LoseResource, plays the repair sound, then marks the
    /// technology as working.
    /// </summary>
    public void RepareTechnology(TechnologyItem technologyItem)
    {
        // Consomme les ressources
        for (int i = 0; i < technologyItem.Technology.ToRepair.Count; i++)
        {
            ResourceComposition item = technologyItem.Technology.ToRepair[i];
            LoseResource(item.ResourceType, item.Quantity);
        }
        // End
        SoundReference.Instance.PlayRepair();
        
        technologyItem.SetWorking();
    }
    /// <summary>
    /// Alternative repair that costs one Omega unit instead of the ToRepair list; it also unlocks
    /// its achievement and shows the repairCompleted popup.
    /// </summary>
    public void RepareTechnologyWithOmega(TechnologyItem technologyItem)
    {
        // Consomme les ressources
        LoseResource(ResourceType.Omega, 1);
        
        SoundReference.Instance.PlayRepair();
        technologyItem.SetWorking();
        
        AchievementManager.Instance.UnlockAchievement(AchievementType.RepairWithOmega);
        
        View.Instance.ShowPopup("repairCompleted", null, TextAnchor.UpperCenter);
    }

    /// <summary>
    /// Removes up to quantity tons of the type, draining stacks in cargo order, and returns how
    /// much was actually removed. Example: with stacks of 5 and 8, losing 10 destroys the 5, cuts
    /// the 8 to 3 and returns 10.
    /// </summary>
    public int LoseResource(ResourceType resourceType, int quantity)
    {
        if (GetResources().Count == 0)
        {
            return 0;
        }
        
        // Consomme les ressources
        int count = 0;
        bool hasRessource = true;
        while (quantity > 0 && hasRessource)
        {
            // Each pass asks again for the first live stack, so a stack destroyed above must no
            // longer count as live for the loop to reach the next one.
            ResourceItem res = GetResourceItemForLosingResource(resourceType);
            if (res != null)
            {
                // An exact match, where tons equals quantity, destroys the stack instead of
                // leaving a zero-ton item.
                if (res.Tons - quantity <= 0)
                {
                    count += res.Tons;
                    quantity -= res.Tons;
                    res.Destroy();
                }
                else
                {
                    count += quantity;
                    res.NewQuantity(res.Tons - quantity);
                    quantity = 0;
                }
            }
            else
            {
                hasRessource = false;
            }
        }

        return count;
    }

    /// <summary>
    /// Repairs the slot held in GameplayManager.CurrentEmptySlot, which must be set, by charging
    /// one unit and destroying its broken-slot item.
    /// </summary>
    public void RepairSlot()
    {
        SoundReference.Instance.PlayRepair();
        EmptySlot currentSlot = GameplayManager.Instance.CurrentEmptySlot;
        // Caravan slots are repaired with Caravane, as the repair popup asks; the others use the
        // ship's ResourceBrokenSlot.
        ResourceType resourceTypeOnBroken = currentSlot.IsCaravanSlot ? ResourceType.Caravane : currentSlot.SpaceShip.ResourceBrokenSlot;
        LoseResource(resourceTypeOnBroken, 1);
        currentSlot.IsBroken = false;
        BrokenSlotItem brokenSlotItem = currentSlot.GetComponentInChildren<BrokenSlotItem>();
        brokenSlotItem.Destroy();
    }

    /// <summary>
    /// Total tons of the type across live stacks in active cargo; caravan stacks count only while
    /// the caravan is shown.
    /// </summary>
    public int GetResourceCount(ResourceType resourceType)
    {
        int count = 0;

        List<ResourceItem> resources = this.GetResources();
        foreach (ResourceItem resourceItem in resources)
        {
            if (resourceItem.Resource.Type == resourceType)
            {
                count += resourceItem.Tons;
            }
        }

        return count;
    }

    /// <summary>
    /// Forwards the call to each scaler; a null array does nothing.
    /// </summary>
    public void UpdateParticleSize()
    {
        if (ui.ParticleSystemsScaler != null)
        {
            for (int i = 0; i < ui.ParticleSystemsScaler.Length; i++)
            {
                ui.ParticleSystemsScaler[i].UpdateParticleSize();
            }
        }
    }
}
