/*
 * Slot item for a technology installed on a ship. Init attaches it to a slot and shows its icon.
 * SetWorking and SetOutOfService switch its state and icons, recompute the ship's bonuses, and for
 * the player's ship update the broken-ship indicator. When it breaks or is destroyed, an embryo
 * technology kills the ship's living embryo and a symbiotic extension affects the caravan slots.
 * Destroy can also leave a broken slot behind and turns scavenged resources into results.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class TechnologyItem : SlotItem
{
    public UI ui;
    public Technology Technology;

    [System.Serializable]
    public class UI
    {
        public Image Icon;
        public Image WorkingIcon;
        public Image OutOfServiceIcon;
        public Image SynergyIcon;
        public Transform Synergy;
    }

    /// <summary>
    /// Init sets this back to true, so an item always starts out working.
    /// </summary>
    public bool IsWorking=true;

    public void Init(Technology technology, EmptySlot parentSlot)
    {
		
		Technology = technology;
        this.IsWorking = true;

		// The slot and the item point at each other, and the item copies the slot's index.
		transform.SetParent(parentSlot.transform);
		ParentSlot = parentSlot;
		ParentSlot.Item = this;
		IndexSlot = ParentSlot.Index;

		// SetParent keeps the world scale by default, so the local scale is reset to one after
		// moving the item under the slot.
		transform.localScale = Vector3.one;

        ui.Icon.sprite = technology.Icon;

	}

	public void SetWorking()
	{
		this.IsWorking = true;
		this.ui.WorkingIcon.gameObject.SetActive(true);
		this.ui.OutOfServiceIcon.gameObject.SetActive(false);
		// Bonuses are recomputed after IsWorking changes, then the ship-wide indicator is
		// refreshed.
		this.ParentSlot.SpaceShip.ComputeBonus();
		this.ComputeSpaceshipBreakedIcon();
	}

	public void SetOutOfService()
	{
		this.IsWorking = false;

		this.ui.WorkingIcon.gameObject.SetActive(false);
		this.ui.OutOfServiceIcon.gameObject.SetActive(true);

		if (this.Technology.Type == TechnologyType.Embryo)
		{
			EmbryoManager.Instance.KillEmbryo(this.ParentSlot.SpaceShip.aliveEmbryoId);
			// The id is cleared so the ship no longer refers to the killed embryo.
			this.ParentSlot.SpaceShip.aliveEmbryoId = null;
		}
		if (this.Technology.Type == TechnologyType.SymbioticExt)
		{
			// Breaking the extension breaks the caravan slots, whereas Destroy loses their content
			// instead.
			this.ParentSlot.SpaceShip.BreakCaravanSlots();
		}
		this.ParentSlot.SpaceShip.ComputeBonus();
		this.ComputeSpaceshipBreakedIcon();
	}

	public void ComputeSpaceshipBreakedIcon()
	{
		// The indicator reflects only the player's ship, so items on any other ship stop here.
		if (this.ParentSlot.SpaceShip != GameplayManager.Instance.Player.SpaceShip)
		{
			return;
		}
		List<TechnologyItem> technologies = GameplayManager.Instance.Player.SpaceShip.GetTechnologies();

        // A single broken technology is enough to show the indicator, and it is hidden only when
        // every one works.
        if (technologies.Exists(ti => ti.IsWorking == false))
        {
            MainView.Instance.ShowSpaceshipBreakedIcon();
		}
		else
		{
				MainView.Instance.HideSpaceshipBreakedIcon();
		}
	}

	public void ShowSynergyIcon()
	{
		this.ui.SynergyIcon.gameObject.SetActive(true);
	}

	public void HideSynergyIcon()
	{
		this.ui.SynergyIcon.gameObject.SetActive(false);
	}

	public void DestroySynergy()
	{
		if (this.ui.Synergy != null)
		{
			// The reference is cleared after destroying, so a second call does nothing.
			Object.DestroyObject(this.ui.Synergy.gameObject);
			this.ui.Synergy = null;
		}
	}

	public List<Result> Destroy(bool createBrokenSlot)
	{
		List<Result> listResults = new List<Result>();

		this.DestroySynergy();

		base.Destroy();
		// The slot is emptied before a broken-slot item may be placed in it.
		this.ParentSlot.Item = null;

		if (createBrokenSlot && Dice.Roll(100, 10))
		{
			Transform brokenSlot = Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference, Vector3.zero, Quaternion.identity) as Transform;
			BrokenSlotItem brokenSlotItem = brokenSlot.GetComponent<BrokenSlotItem>();
			// Passing false keeps the prefab's local position, rotation and scale under the slot.
			brokenSlot.SetParent(this.ParentSlot.transform.transform, false);
			brokenSlotItem.Init(this.ParentSlot);
		}

		foreach (ResourceComposition resourceComposition in Technology.ToScavenge)
		{
            Resource resource = Data.Instance.Resources.Find(r => r.Type == resourceComposition.ResourceType);
			string txt = GameplayManager.Instance.Player.GetResource(resourceComposition.ResourceType,resourceComposition.Quantity,this.ParentSlot.SpaceShip);

            // Only resources that GetResource reports with a non-empty text become results.
            if (txt != string.Empty)
            {
                Result res = new Result("get", resource.abbreviation, resourceComposition.Quantity.ToString());
                // Joins the abbreviation and the quantity with ';', so a quantity of 3 gives
                // "<abbreviation>;3".
                res.ResultName = resource.abbreviation + ";" + resourceComposition.Quantity.ToString();
                listResults.Add(res);
			}
		}

		// Run once, whatever the number of scavenge entries.
		if (this.Technology.Type == TechnologyType.Embryo)
		{
			EmbryoManager.Instance.KillEmbryo(this.ParentSlot.SpaceShip.aliveEmbryoId);
			this.ParentSlot.SpaceShip.aliveEmbryoId = null;
		}
		if (this.Technology.Type == TechnologyType.SymbioticExt)
		{
			this.ParentSlot.SpaceShip.LoseCaravanContent();
		}

		// Bonuses and the indicator are refreshed last, after every side effect above has been
		// applied.
		this.ParentSlot.SpaceShip.ComputeBonus();
		this.ComputeSpaceshipBreakedIcon();
		return listResults;
	
    }
}
