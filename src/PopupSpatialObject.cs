/*
 * Info box for the selected spatial object in the solar-system view. Show replays the hide
 * animation first when the box is already visible. LoadInfo runs its body only while _infoLoaded
 * is false. It places the box and picks localization keys for the name and the description from
 * the object type, and from the star type for stars. It marks enemy-held planets in red, fills the
 * travel costs and calls ComputePosition. ComputePosition keeps the box off the canvas's left edge
 * on desktop, and it runs again whenever the box's size changes.
 */
using System;
using System.Collections;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using UnityEngine;
using UnityEngine.UI;

public class PopupSpatialObject : Popup
{
	public UI ui;

	//utilisé pour positionner les boîtes de description, et les recentrer si elles sortent du canvas
	public float PositionX;
	/// <summary>
	/// Minimum gap between the box's left edge and the canvas's left edge, used by ComputePosition.
	/// </summary>
	public float LeftMarge;

	/// <summary>
	/// Stays zero until OnRectTransformDimensionsChange fires, so any placement before that treats
	/// the box as 0 wide.
	/// </summary>
	private Vector2 _size = Vector2.zero;

	public override void Show()
	{
		// Clearing a pending Show trigger lets the animator play Hide. The coroutine then shows
		// the box again, so its entry animation replays for the new object.
		if (IsVisible)
		{
			this._animator.ResetTrigger("Show");
			this._animator.SetTrigger("Hide");
			StartCoroutine(ShowAnim());
		}
		else
		{
			base.Show();
		}
	}

	private IEnumerator ShowAnim()
	{
		// Waits one physics step before showing again.
		yield return new WaitForFixedUpdate();
		base.Show();
		yield return null;
	}

	protected override void LoadInfo()
	{
		if (_infoLoaded)
		{
			return;
		}

		_infoLoaded = true;

		// On mobile the box is anchored and pivoted at its bottom-right corner at a fixed spot. On
		// desktop only x moves, to PositionX.
		if (GameplayManager.IsMobile())
		{
			RectTransform rectTransform = GetComponent<RectTransform>();
			rectTransform.anchorMin = new Vector2(1f, 0f);
			rectTransform.anchorMax = new Vector2(1f, 0f);
			rectTransform.pivot = new Vector2(1f, 0f);
			base.transform.parent.transform.position = new Vector3(450, -400, 1);

		}
		else
		{
			base.transform.parent.transform.position = new Vector3(PositionX, base.transform.parent.transform.position.y, 1);
		}
		string spatialObject = string.Empty;
		switch(GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type)
		{
			case SpatialObjectType.GasPlanet:
				spatialObject = "gaseous";
				break;
			case SpatialObjectType.TerrestrialPlanet:
				spatialObject = "rockyPlanet";
				break;
			case SpatialObjectType.GardenPlanet:
				spatialObject = "gardenPlanet";
				break;
			case SpatialObjectType.SpaceStation:
				spatialObject = "station";
				break;
			case SpatialObjectType.SpaceStationLegacy:
				spatialObject = "bigStation";
				break;
			case SpatialObjectType.AbandonedSpaceShip:
				spatialObject = "beacon";
				break;
			case SpatialObjectType.Star:
				spatialObject = GameplayManager.Instance.Player.CurrentStar.Type.ToString();
				// Lowercases the first letter of the star type name, so RedDwarf gives the key
				// "redDwarf".
				spatialObject = spatialObject.Substring(0, 1).ToLower() + spatialObject.Substring(1, spatialObject.Length - 1);
				break;
            case SpatialObjectType.JAStation:
                spatialObject = "jaStation";
                break;
			// Object types not listed here leave the key empty.
			default:
				break;
		}

        this.ui.SpaceObjectName.text = AlienDictionnary.Instance.TranslateGamePhrase(LanguageDictionary.Instance.GetValue("interface", spatialObject));

        string descSpatialObject = string.Empty;
		// Only gas planets, stars and JA stations end up with the hull icon and warning shown.
		bool showHull = false;
		switch(GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Type)
		{
			case SpatialObjectType.GasPlanet:
				descSpatialObject = "descGas";
				showHull = true;
				break;
			case SpatialObjectType.TerrestrialPlanet:
				descSpatialObject = "descRocky";
				break;
			case SpatialObjectType.GardenPlanet:
				descSpatialObject = "descGarden";
				showHull = false;
				break;
			case SpatialObjectType.SpaceStation:
				descSpatialObject = "descStation";
				break;
			case SpatialObjectType.SpaceStationLegacy:
				descSpatialObject = "descBigStation";
				break;
			case SpatialObjectType.AbandonedSpaceShip:
				descSpatialObject = "descBeacon";
				break;
			case SpatialObjectType.Star:
				showHull = true;
				switch(GameplayManager.Instance.Player.CurrentStar.Type)
				{
					case SolarSystemType.RedDwarf: 
						descSpatialObject = "descRedDwarf";
						break;
					case SolarSystemType.YellowDwarf: 
						descSpatialObject = "descYellowDwarf";
						break;
					case SolarSystemType.RedGiant: 
						descSpatialObject = "descRedGiant";
						break;
					case SolarSystemType.BlueGiant: 
						descSpatialObject = "descBlueGiant";
						break;
					case SolarSystemType.Supernova: 
						descSpatialObject = "descSupernova";
						break;
					case SolarSystemType.WhiteDwarf: 
						descSpatialObject = "descWhiteDwarf";
						break;
					case SolarSystemType.NeutronStar: 
						descSpatialObject = "descNeutronStar";
						break;
					case SolarSystemType.BlackHole: 
						descSpatialObject = "descBlackHole";
						break;
					// Star types not listed here leave the description key empty.
					default:
						break;
				}
				break;
            case SpatialObjectType.JAStation:
                descSpatialObject = "descJaStation";
                showHull = true;
                break;
			default:
				break;
		}

		// An enemy-held planet is only flagged while the objective is visible. Its description key
		// becomes "isEnemy" whatever the planet type.
		if (GameplayManager.Instance.IsBlueObjectiveVisible() && GameplayManager.Instance.Player.SelectedSpatialObjectInfo is PlanetInfo && ((PlanetInfo) GameplayManager.Instance.Player.SelectedSpatialObjectInfo).IsOccupiedByEnemy)
		{
			descSpatialObject = "isEnemy";
			this.ui.SpaceObjectName.color = RenderingReference.Instance.RenderingData.Red;
			this.ui.Infos.gameObject.SetActive(false);
			this.ui.OrbitButton.gameObject.SetActive(false);
        }
		else
		{
			// The colors and visibility are set again here because the same box is reused for
			// objects that are not held by an enemy.
			this.ui.SpaceObjectName.color = RenderingReference.Instance.RenderingData.Green;
			this.ui.Infos.gameObject.SetActive(true);
			this.ui.OrbitButton.gameObject.SetActive(true);
		}

		// Fuel and oxygen costs come from GameplayManager for the currently selected object.
		this.ui.TextFuel.text = GameplayManager.Instance.ComputeFuelConsumptionTravelToSpatialObject().ToString();
		this.ui.TextOxygen.text = GameplayManager.Instance.ComputeOxygenConsumptionTravelToSpatialObject().ToString();
		this.ui.HullIcon.gameObject.SetActive(showHull);
		this.ui.HullWarning.gameObject.SetActive(showHull);

		this.ui.SpaceObjectDescription.text = AlienDictionnary.Instance.TranslateGamePhrase(LanguageDictionary.Instance.GetValue("interface", descSpatialObject));
		// The box is placed again because the new text may have changed its size.
		ComputePosition();
    }

    protected override void OnRectTransformDimensionsChange()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();

        // Caches the new size before placing the box, since ComputePosition reads it.
        _size = rectTransform.sizeDelta;
        ComputePosition();
    }

    private void ComputePosition()
    {
		// Mobile uses the fixed placement from LoadInfo, and nothing can be placed without the
		// view or a parent.
		if (View.Instance == null || GameplayManager.IsMobile() || transform.parent == null)
        {
            return;
        }
		RectTransform Parent = transform.parent.GetComponent<RectTransform>();

		RectTransform rectSolarSystemView = View.Instance.Canvas.GetComponent<RectTransform>();

		// Example: canvas 1920 wide, box 400 wide and PositionX -700 give startBlock -700 - 200 +
		// 960 = 60.
		float startBlock = PositionX - _size.x / 2f + rectSolarSystemView.sizeDelta.x / 2f; //position de debut du block avec marges par rapport a "right"
		if (startBlock < LeftMarge)
        {
			// Continuing the example with LeftMarge 100: x = 200 + 100 - 960 = -660, which puts
			// the left edge 100 from the canvas edge.
			Parent.transform.position = new Vector3(_size.x / 2f + LeftMarge - rectSolarSystemView.sizeDelta.x / 2f, Parent.transform.position.y, 1);
        }
        else
        {
			Parent.transform.position = new Vector3(PositionX, Parent.transform.position.y, 1);
        }
	}

    /// <summary>
    /// Public entry point to the protected EndHide.
    /// </summary>
    public void EndHideExtern()
    {
        this.EndHide();
    }

	[System.Serializable]
	public class UI
	{
		public Text SpaceObjectName;
		public Text SpaceObjectDescription;
		public RectTransform Infos;
		public Text TextFuel;
		public Text TextOxygen;
        public Image HullIcon;
        public Image HullWarning;
        public RectTransform OrbitButton;
	}
}
