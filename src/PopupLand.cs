/*
 * Landing popup for the selected planet. Show works out the fuel cost and, for garden planets
 * only, the hull damage, and shows the hull line only for gardens. Land hides the popup. It then
 * applies the costs at once, or it passes ApplyLand to the last-chance popup when fuel or hull
 * falls short. ApplyLand finally switches to the garden or land view.
 */
using System;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

public class PopupLand : Popup
{

	public UI ui;
	/// <summary>
	/// These starting values are overwritten by Show, so Land relies on Show having run first.
	/// </summary>
	private int _hullConsumption = 0;
	private int _fuelConsumption = 4;

    public override void Show()
    {
        base.Show();
		
		if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GardenPlanet){
			_fuelConsumption = GameplayManager.Instance.ComputeFuelConsumptionLandOnGarden ();
			_hullConsumption = GameplayManager.Instance.ComputeDamagesLandOnGarden();
			this.ui.HullIcon.gameObject.SetActive(true);
			this.ui.HullText.gameObject.SetActive(true);
		}
		else{
			_fuelConsumption = GameplayManager.Instance.ComputeFuelConsumptionLandOnRocky ();
			_hullConsumption = 0;
			this.ui.HullIcon.gameObject.SetActive(false);
			this.ui.HullText.gameObject.SetActive(false);
		}
    }



	public void Land()
	{
		this.Hide();

		// The comparison is strict, so a player with exactly 4 fuel can still land directly on a
		// 4-fuel cost.
		if (_fuelConsumption > GameplayManager.Instance.Player.Fuel || _hullConsumption > GameplayManager.Instance.Player.Hull)
		{
			// ApplyLand is passed as the callback, and its bool argument decides whether the costs
			// are subtracted.
			GameplayManager.Instance.ShowPopupLastChance(this.ApplyLand);
		}
		else
		{
			this.ApplyLand(true);
		}
	}

	private void ApplyLand(bool consumeResources)
	{
		if (consumeResources)
		{
			GameplayManager.Instance.ChangeFuel(-_fuelConsumption, true);
			GameplayManager.Instance.ChangeHull(-_hullConsumption, true);
		}
        
		// For any other object type no view is changed.
		if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GardenPlanet) {
			View.Instance.GardenPlanetView.GetComponent<ViewConfiguration>().ChangeView();
		} else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet) {
			View.Instance.LandView.GetComponent<ViewConfiguration>().ChangeView();
		}
	}

	public void ShowPanel(){
		if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.GardenPlanet) {
			this.ui.PanelGarden.Show();
		} else if (GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet) {
			this.ui.PanelRocky.Show();
		}
	}

	[System.Serializable]
	public class UI
	{
        public Image HullIcon;
        public Text HullText;
        public Panel PanelGarden;
		public Panel PanelRocky;
	}
}
