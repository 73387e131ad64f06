/*
 * Represents one star on the galaxy map and lazily builds the contents of its solar system. A
 * click runs onClick, which checks telescope and space folder range against the player's current
 * star, selects the star, triggers CreateSolarSystem and drives the galaxy popup and selection
 * ring. Generation runs once per star, guarded by IsInitialized, and fills ListSpatialObjectInfos
 * through AddSpatialObjectInfo, so each entry's Index equals its list position. Objective stars
 * get fixed contents; others get a random composition, resources, enemies, stations and ships
 * chosen from Index and dice rolls. Destroy turns the star into a black hole and strips garden
 * planets and enemies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using Assets.Code.Model;
using UnityEngine.EventSystems;
using Assets.Code.Model.SolarSystem;
using Assets.Code.UI2.Presenter.Gameplay;
using Assets.Code.Utils;

public class Star : MonoBehaviour, IScrollHandler
{

    #region key field

    /// <summary>
    /// Star behavior
    /// </summary>
    #region field
    public bool IsExplored;

    /// <summary>
    /// Star type and sprite
    /// </summary>
    public SolarSystemType Type;
    public SpriteRenderer Sprite;

    /// <summary>
    /// Position in the galaxy
    /// </summary>
    public RectTransform RectTransform;

    /// <summary>
    /// Galaxy identifier
    /// </summary>
    public int Index;

    /// <summary>
    /// Multiplied by the galaxy view's RatioStarSizeDiscovered in ShowStarSprite for every star
    /// that isn't a black hole.
    /// </summary>
    public float StarSize;
    /// <summary>
    /// Set true at the end of generation, or by IsAnPreparedObjectiveSystem for objective stars
    /// that stop early.
    /// </summary>
    public bool IsInitializationFinished;

    /// <summary>
    /// Contain information of spatial object of this star
    /// </summary>
    public List<SpatialObjectInfo> ListSpatialObjectInfos;

    /// <summary>
    /// Any of these four flags makes IsObjective true, which keeps Die from destroying the star;
    /// each flag also changes what generation creates.
    /// </summary>
    public bool IsGreenObjective;
    public bool IsBlueObjective;
    public bool IsRedObjective;
    public bool IsYellowObjective;
    public bool IsVisited;

	#endregion


	#region method
	/// <summary>
	/// Return the selected spatial object Info
	/// </summary>
	public T GetSelectedInfo<T>() where T : SpatialObjectInfo
	{
		// Uses the player's selected index as a list position, which works because
		// AddSpatialObjectInfo sets each Index to its position; the cast throws if that entry is
		// not a T.
		return (T)ListSpatialObjectInfos[GameplayManager.Instance.Player.SelectedSpatialObjectInfo.Index];
	}

    /// <summary>
    /// Return the spatial object Info
    /// </summary>
    public T GetSpatialObjectInfo<T>() where T : SpatialObjectInfo
    {
        // The lookup always matches on AbandonedSpaceShip, whatever T is, and Find yields null
        // when the system has no such entry.
        return (T)ListSpatialObjectInfos.Find(so => so.Type == SpatialObjectType.AbandonedSpaceShip);
    }

	#endregion

	#endregion


	#region trigger

	/// <summary>
	/// Call when the user do a single click on a star
	/// Might initialize a solar system
	/// Show info label
	/// More trigger have to be called after
	/// </summary>
	public void onClick()
    {
        // The light factor converts galaxy-map anchored distance into the light units that
        // TelescopeRange and SpaceFolderRange are measured in.
        float distanceLight = GalaxyView.LightFactor * Vector3.Distance(RectTransform.anchoredPosition, GameplayManager.Instance.Player.CurrentStar.RectTransform.anchoredPosition);

        // Both ranges are computed before branching, since the branches and the scroll step below
        // all depend on them.
        bool isInTelescopeRange = distanceLight <= GameplayManager.Instance.Player.TelescopeRange;
        bool isInSpaceFolderRange = distanceLight <= GameplayManager.Instance.Player.SpaceFolderRange;

        //touch current star
        if (this == GameplayManager.Instance.Player.CurrentStar)
        {
            // Clicking the current star opens its solar system view and returns before the scroll
            // step below.
            GameplayManager.Instance.Player.SelectedStar = this;
            View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
            return;
        }
        //touch the already selected star in telescope range, do nothing
        else if (this == GameplayManager.Instance.Player.SelectedStar && isInTelescopeRange)
        {
            // A selected star reached only by the space folder falls through to the next branch
            // and shows its popup again.
            return;
        }
        //touch a star in range of telescope or space folder
        else if (isInTelescopeRange || isInSpaceFolderRange)
        {
            SoundReference.Instance.PlayTouchStar();
            GameplayManager.Instance.Player.SelectedStar = this;
            // Generates the system on the first selection only; the popup then receives both range
            // results.
            CreateSolarSystem();
            GalaxyView.Instance.ShowPopupStar(isInSpaceFolderRange, isInTelescopeRange);
            View.Instance.SelectedStarAnimator.SetBool("Selected", true);
            SetPositionSelectStarRing();
        }
        else
        {
            GalaxyView.Instance.HidePopupStar();
            View.Instance.SelectedStarAnimator.SetBool("Selected", false);
        }

        // Reached only by the last two branches: a star in space folder range is scrolled to, and
        // any other case hides the dots.
        if (isInSpaceFolderRange)
        {
            GalaxyView.Instance.ScrollToStarStart(this);
        }
        else
            GalaxyView.Instance.HideDots(false);

    }

    public void SetPositionSelectStarRing()
    {
        // Offsets by the moveable galaxy's local position: a star at (100, 50) with the galaxy
        // moved to (20, 10) puts the ring at (80, 40).
        View.Instance.SelectedStarSprite.GetComponent<RectTransform>().anchoredPosition = RectTransform.anchoredPosition - View.Instance.GalaxyMoveable.localPosition.ToVector2();

    }


    #endregion


    #region behavior

    public void ShowStarSprite()
    {
        // Takes the icon of the first solar system data entry with this star's type.
        Sprite.sprite = Data.Instance.SolarSystems.Find(ss => ss.Type == Type).Icon.Reference;
           
        //Black hole
        if (Type == SolarSystemType.BlackHole)
        {
            // Black holes get a fixed pivot, a scale of 30, slow rotation and their own color, and
            // switch material with black hole mode.
            RectTransform spriteRectTransform = Sprite.GetComponent<RectTransform>();
            spriteRectTransform.pivot = new Vector2(0.43f, 0.53f);
            spriteRectTransform.localScale = new Vector3(30, 30, 1);


            AutoRotate rotate = Sprite.gameObject.AddComponent<AutoRotate>();
            rotate.Speed = 5;

            Sprite.color = RenderingReference.Instance.RenderingData.BlackHoleColor;

            if (GameplayManager.Instance.IsInBlackHoleMode)
                Sprite.material = RenderingReference.Instance.RenderingData.InvertCurrentImageColor;
            else
                Sprite.material = RenderingReference.Instance.RenderingData.DefaultDiffuse;
        }
        else
        {
            // Other stars scale with StarSize and gain a billboard facing the star camera.
            Sprite.transform.localScale = Vector3.one * StarSize * View.Instance.GalaxyView.RatioStarSizeDiscovered;
            CameraFacingBillboard camFacing = Sprite.gameObject.AddComponent<CameraFacingBillboard>();
            camFacing.m_Camera = View.Instance.CameraStars;
        }


    }

    public void CreateSolarSystem()
    {
        // IsInitialized is set at the start of generation, so each star builds its system only
        // once, even across repeated clicks.
        if (IsInitialized)
            return;
        CreateSolarSystemAsync();
    }

    public bool IsInitialized;
    private void CreateSolarSystemAsync()
    {
        IsInitialized = true;
        ListSpatialObjectInfos = new List<SpatialObjectInfo>();

        //------------------------------------SOLAR SYSTEM--------------------------

        //Star info
        StarInfo starInfo = new StarInfo();
        // The star itself gets resources drawn with the Star probabilities and becomes entry 0 of
        // the list.
        ComputePlanetResources(starInfo);
        AddSpatialObjectInfo(starInfo);


        // Green, red and yellow objective stars stop here, holding the star plus their fixed
        // object.
        if (IsAnPreparedObjectiveSystem())
            return;

        //Random planets
        SolarSystem solarSystem = Data.Instance.SolarSystems.Find(ss => ss.Type == Type);

        

        SolarSystemComposition[] scs = solarSystem.GetComponentsInChildren<SolarSystemComposition>();
        // Picks the composition with the smallest Probability still at or above the roll: with
        // compositions at 30, 60 and 100 and a roll of 45, the one at 60 wins. If the roll exceeds
        // every Probability, scTemp stays null and no planets are made.
        float dice = Dice.Range(0f, 100f);

        SolarSystemComposition scTemp = null;
        foreach (var sc in scs)
        {
            if (dice <= sc.Probability)
            {
                if (scTemp == null || sc.Probability < scTemp.Probability)
                {
                 
                    scTemp = sc;
                }
            }

        }

        // Stars 1 and 2 always use a set composition, and blue objective stars override even that,
        // because the blue check comes after.
        if (Index == 1 || Index == 2)
            scTemp = Data.Instance.System2And3;

        if (IsBlueObjective)
            scTemp = Data.Instance.BlueSystem;

        if (scTemp != null)
        {
            // Star 0 gets no generated planets, though the debug garden and the steps below still
            // run.
            if (Index != 0)
            {
                // One roll per system decides whether enemies may appear at all. Blue objective
                // planets are always occupied; elsewhere a planet is occupied only if this roll
                // passed, Index is not a multiple of 5 and the planet's own roll passed, so star
                // 10 never has enemies unless it is blue.
                bool enemiesInTheSystem = Dice.Roll(100f, 25f);

                //Create planet
                foreach (SpatialObjectType spatialObjectType in scTemp.Composition)
                {
                    PlanetInfo planetInfo = new PlanetInfo(spatialObjectType);
                    planetInfo.InitialRotation = new Vector2(Dice.Range(45f, 85f), Dice.Range(100f, 200f));

                    if (planetInfo.Type == SpatialObjectType.GasPlanet)
                    {
                        // Gas planets replace the default rotation with one of two ranges, chosen
                        // by a second roll.
                        if (Dice.Range(0, 2) == 0)
                        {
                            planetInfo.InitialRotation = new Vector2(Dice.Range(60f, 80f), Dice.Range(120f, 160f));
                        }
                        else
                        {
                            planetInfo.InitialRotation = new Vector2(Dice.Range(20f, 60f), Dice.Range(290f, 320f));
                        }
                    }


                    //compute resource
                    ComputePlanetResources(planetInfo);

                    //compute Enemies
                    if (IsBlueObjective || (enemiesInTheSystem && Index % 5 != 0 && Dice.Roll(2f, 0f) ))
                        planetInfo.IsOccupiedByEnemy = true;

                    // Only terrestrial planets can hold an artifact.
                    if (planetInfo.Type == SpatialObjectType.TerrestrialPlanet)
                    {
                        if (Dice.Roll(5f, 0f))
                            planetInfo.HasArtifact = true;
                    }

                    AddSpatialObjectInfo(planetInfo);

                }
            }
            //------------GARDEN
            if (DebugMode.Instance != null && DebugMode.Instance.AlwaysGardenPlanet)
            {
                // The debug garden replaces the last entry, which for star 0 is the star info
                // itself. Re-adding keeps the indexes contiguous because AddSpatialObjectInfo uses
                // the current count.
                if (ListSpatialObjectInfos.Count > 0)
                    ListSpatialObjectInfos.RemoveAt(ListSpatialObjectInfos.Count - 1);

                PlanetInfo planetInfo = new PlanetInfo(SpatialObjectType.GardenPlanet);
                planetInfo.InitialRotation = new Vector2(Dice.Range(50f, 90f), Dice.Range(100f, 200f));

                ComputePlanetResources(planetInfo);
                AddSpatialObjectInfo(planetInfo);

            }


        }

        //------------SPACE STATION
        if (Index % 9 == 0 || (DebugMode.Instance != null && DebugMode.Instance.AlwaysSpaceStation))
        {
            // Multiples of 9, including star 0, get a space station: stars 0, 9, 18 and so on.
            ComputeSpaceStation();
        }

        //------------------------------------SPATIAL OBJECT-------------------------

        if (CemeteryManager.Instance && CemeteryManager.Instance.HasDerivingSpaceShip(Index))
        {
            // A drifting ship recorded by the cemetery takes precedence; otherwise stars 11, 22,
            // 33 and so on get a new abandoned ship, so star 99 gets both a station and a ship.
            CreateDerivingSpaceShip();
        }
        else if ((Index > 0 && Index % 11 == 0) || (DebugMode.Instance != null && DebugMode.Instance.AlwaysSpaceShip))
        {
            CreateAbandonnedSpaceShip();
        }

        IsInitializationFinished = true;
    }

    public bool IsObjective
    {
        get
        {
            return IsBlueObjective | IsRedObjective | IsGreenObjective | IsYellowObjective;
        }
    }
    /// <summary>
    /// Checked in the order green, red, yellow, so only the first matching flag builds its object;
    /// blue stars take the random path instead.
    /// </summary>
    private bool IsAnPreparedObjectiveSystem()
    {
        //--------------------GREEN SYSTEM-----------------
        if (IsGreenObjective)
        {
            JAStationInfo info = new JAStationInfo();
            AddSpatialObjectInfo(info);
            IsInitializationFinished = true;
            return true;
        }
        else if (IsRedObjective)
        {
            SpaceStationInfo  info = new SpaceStationInfo();
            info.Type = SpatialObjectType.SpaceStationLegacy;
            AddSpatialObjectInfo(info);
            IsInitializationFinished = true;
            return true;
        }
        else if (IsYellowObjective)
        {
            PlanetInfo info = new PlanetInfo(SpatialObjectType.TerrestrialPlanet);

            // The yellow planet has fixed resources of 10 tons each, platinum as main resource and
            // a random rocky rendering.
            info.ListResourceQuantity = new List<ResourceQuantity>();
            info.ListResourceQuantity.Add(new ResourceQuantity(ResourceType.Carbon, 10));
            info.ListResourceQuantity.Add(new ResourceQuantity(ResourceType.Platinum, 10));
            info.ListResourceQuantity.Add(new ResourceQuantity(ResourceType.Oxygen , 10));
            info.MainResource = Data.Instance.Resources.Find(r => r.Type == ResourceType.Platinum);
            info.InitialRotation = new Vector2(-90, 0);

            info.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Rocky);
            RenderingPlanet3D r = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, info.IndexRendering);
            if (r.Surfaces.Count > 0)
                info.IndexBackground = Dice.Range(0, r.Surfaces.Count);
            else
                info.IndexBackground = -1;

            AddSpatialObjectInfo(info);
            IsInitializationFinished = true;
            return true;
        }


        return false;
    }

    private void CreateDerivingSpaceShip()
    {
        // Reuses the ship data the cemetery holds for this star index.
        AbandonnedSpaceShipInfo abandonnedShipInfo = CemeteryManager.Instance.GetDerivingSpaceShip(Index);
        AddSpatialObjectInfo(abandonnedShipInfo);
    }

    private void CreateAbandonnedSpaceShip()
    {
        // Without a player ship no abandoned ship is added, since the type roll below compares
        // against the player's ship type.
        if(GameplayManager.Instance.Player.SpaceShip == null)
        {
            return;
        }

        //Info
        AbandonnedSpaceShipInfo abandonnedShipInfo = new AbandonnedSpaceShipInfo();
        // The Arche is forced once the player's viewed-ship count reaches
        // CountSpaceShipViewedForArche - 1 while the yellow SOS is unseen: with a threshold of 5,
        // from a count of 4 on.
        if(GameplayManager.Instance.Player.CountSpaceShipViewed < GameplayManager.Instance.CountSpaceShipViewedForArche - 1 || GameplayManager.Instance.Player.IsSOSYellowViewed == true)
        {
            //Info
            abandonnedShipInfo.SpaceShipType = GameplayManager.Instance.Player.SpaceShip.Type;
            // Rerolls until the type differs from the player's own and is not Nomad; the loop
            // starts on the player's type, so it runs at least once.
            while (abandonnedShipInfo.SpaceShipType == GameplayManager.Instance.Player.SpaceShip.Type || abandonnedShipInfo.SpaceShipType == SpaceShipType.Nomad)
            {
                abandonnedShipInfo.SpaceShipType = (SpaceShipType)Dice.Range(1, 10);
            }
        }
        else
        {
            //arche
            abandonnedShipInfo.SpaceShipType = SpaceShipType.Arche;
        }

        abandonnedShipInfo.ListSlotItem = new List<SlotItem>();
        abandonnedShipInfo.Fuel = 100;
        abandonnedShipInfo.Oxygen = 100;
        abandonnedShipInfo.Hull = 100;

        //BROKEN SLOT
        if (abandonnedShipInfo.SpaceShipType == SpaceShipType.Puce) //La puce
        {
            // The Puce gets three set technologies in slots 0, 1 and 2 and no broken slots.
            TechnologyItem ti = new TechnologyItem();
            ti.IndexSlot = 0;
            ti.Technology = Data.Instance.Technologies.Find(t => t.Type == TechnologyType.SpaceFolder);
            abandonnedShipInfo.ListSlotItem.Add(ti);
            ti = new TechnologyItem();
            ti.IndexSlot = 1;
            ti.Technology = Data.Instance.Technologies.Find(t => t.Type == TechnologyType.InterplanetaryReactor);
            abandonnedShipInfo.ListSlotItem.Add(ti);
            ti = new TechnologyItem();
            ti.IndexSlot = 2;
            ti.Technology = Data.Instance.Technologies.Find(t => t.Type == TechnologyType.TauStasis);
            abandonnedShipInfo.ListSlotItem.Add(ti);
        }
        else
        {
            SpaceShip spaceshipPrefab = Data.Instance.SpaceShips.Find(s => s.Type == abandonnedShipInfo.SpaceShipType).PrefabSpaceShip.Reference.GetComponent<SpaceShip>();
            // The broken slot count comes from the prefab's own minimum and maximum.
            int countBrokenSlot = Dice.Range(spaceshipPrefab.CountBrokenSlotMin, spaceshipPrefab.CountBrokenSlotMax + 1);

            //Choose empty slot
            List<int> listIndexEmptySlot = new List<int>();
            // A pool of free slot indexes, one per empty slot on the prefab, drawn from without
            // replacement.
            for (int j = 0; j < spaceshipPrefab.ui.ListEmptySlot.Count; j++)
            {
                listIndexEmptySlot.Add(j);
            }

            for (int i = 0; i < countBrokenSlot; i++)
            {
                int indexEmptySlot = Dice.Range(0, listIndexEmptySlot.Count);

                BrokenSlotItem sii = new BrokenSlotItem();
                sii.IndexSlot = listIndexEmptySlot[indexEmptySlot];

                // Removing the drawn index keeps two broken slots from landing on the same slot.
                listIndexEmptySlot.RemoveAt(indexEmptySlot);

                abandonnedShipInfo.ListSlotItem.Add(sii);
            }

            List<TechnologyType> listTechnologyTypeOrder = new List<TechnologyType>();

            #region ordering

            listTechnologyTypeOrder.Add(TechnologyType.HydrogenProbe);
            listTechnologyTypeOrder.Add(TechnologyType.InterplanetaryReactor);
            listTechnologyTypeOrder.Add(TechnologyType.Drill);
            listTechnologyTypeOrder.Add(TechnologyType.SpaceFolder);
            listTechnologyTypeOrder.Add(TechnologyType.ShieldGenerator);
            listTechnologyTypeOrder.Add(TechnologyType.Ansible);
            listTechnologyTypeOrder.Add(TechnologyType.Interferometer);
            listTechnologyTypeOrder.Add(TechnologyType.Telescope);
            listTechnologyTypeOrder.Add(TechnologyType.GravitationalLens);
            listTechnologyTypeOrder.Add(TechnologyType.Ultraprobe);
            listTechnologyTypeOrder.Add(TechnologyType.SolarSails);
            listTechnologyTypeOrder.Add(TechnologyType.GravitationalSails);
            listTechnologyTypeOrder.Add(TechnologyType.ThermalResonanceGenerator);
            listTechnologyTypeOrder.Add(TechnologyType.VoidFluctuationProjector);
            listTechnologyTypeOrder.Add(TechnologyType.SupraConductorsProtection);
            listTechnologyTypeOrder.Add(TechnologyType.GravitationalWellGenerator);
            listTechnologyTypeOrder.Add(TechnologyType.TauStasis);
            listTechnologyTypeOrder.Add(TechnologyType.SubspaceReactor);
            listTechnologyTypeOrder.Add(TechnologyType.Cryonics);
            listTechnologyTypeOrder.Add(TechnologyType.SharedCryonics);
            listTechnologyTypeOrder.Add(TechnologyType.PlanetaryExpansion);
            listTechnologyTypeOrder.Add(TechnologyType.GeoScan);
            listTechnologyTypeOrder.Add(TechnologyType.DeathSeed);
            #endregion
            
            // Each technology in this order gets one roll against its ProbaAbandonedSpaceShip, and
            // winners take the lowest free slot index left; once the pool is empty nothing more is
            // placed, so earlier technologies have priority.
            for (int i = 0; i < listTechnologyTypeOrder.Count; ++i)
            {
                Technology technology = Data.Instance.Technologies.Find(t => t.Type == listTechnologyTypeOrder[i]);
                int dice = Dice.Range(0, 100);
                if (dice <= technology.ProbaAbandonedSpaceShip && listIndexEmptySlot.Count > 0)
                {
                    // Removing the winner and stepping i back keeps the loop on the next
                    // technology, so each is tried once.
                    listTechnologyTypeOrder.RemoveAt(i);
                    --i;

                    //once per tech
                    TechnologyItem sii = new TechnologyItem();
                    sii.IndexSlot = listIndexEmptySlot[0];
                    sii.Technology = technology;
                    listIndexEmptySlot.RemoveAt(0);

                    abandonnedShipInfo.ListSlotItem.Add(sii);
                }
            }

            if (abandonnedShipInfo.SpaceShipType == SpaceShipType.Arche)
            {
                Resource humanResource = Data.Instance.Resources.Find(t => t.Type == ResourceType.Human);

                // An Arche fills every slot still free with 20 tons of humans and starts at 80
                // hull instead of 100.
                for (int i = 0; i < listIndexEmptySlot.Count; ++i)
                {
                    ResourceItem sii = new ResourceItem();
                    sii.IndexSlot = listIndexEmptySlot[i];
                    sii.Resource = humanResource;
                    sii.Tons = 20;
                    abandonnedShipInfo.ListSlotItem.Add(sii);
                }

                abandonnedShipInfo.Hull = 80;
            }
        }

        AddSpatialObjectInfo(abandonnedShipInfo);
    }

    public void AddSpatialObjectInfo(SpatialObjectInfo info)
    {
        // Index equals the entry's list position, which GetSelectedInfo uses to look entries up.
        info.Index = ListSpatialObjectInfos.Count;
        ListSpatialObjectInfos.Add(info);
    }

    public void ComputeSpaceStation()
    {
        SpaceStationInfo info = new SpaceStationInfo();
        info.Type = SpatialObjectType.SpaceStation;
        // The station's gauge type is a random value from Dice.Range(1, 4) cast to the resource
        // type enum.
        info.TypeJauge = (SpaceShipResourceType)Dice.Range(1, 4);

        AddSpatialObjectInfo(info);
    }

    #endregion

    #region resources
    private void ComputePlanetResources(SpatialObjectInfo spatialObjectInfo)
    {
        // Tracks the largest tonnage so far to pick the planet's main resource.
        int maxResource = int.MinValue;

        IHasResources hasResource = (IHasResources)spatialObjectInfo;
        hasResource.ListResourceQuantity = new List<ResourceQuantity>();
        // Walks resource types 0 to 12 by casting the loop counter.
        for (int i = 0; i < 13; i++)
        {
            ResourceType type = (ResourceType)i;

            Resource resource = Data.Instance.Resources.Find(r => r.Type == type);

            int probability = 0;
            if (spatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet)
                probability = resource.Rocky;
            else if (spatialObjectInfo.Type == SpatialObjectType.GasPlanet)
                probability = resource.Gas;
            else if (spatialObjectInfo.Type == SpatialObjectType.GardenPlanet)
                probability = resource.Garden;
            else if (spatialObjectInfo.Type == SpatialObjectType.Star)
                probability = resource.Star;

            // A resource appears when the roll is at or below the type's probability, and a lower
            // roll gives more tons. Example: rarity 40, probability 50 and a roll of 10 give 40 *
            // 40 / 100 = 16 tons by integer division.
            int dice = Dice.Range(1, 101);
            if (dice <= probability)
            {
                ResourceQuantity resourceQ = new ResourceQuantity();
                resourceQ.ResourceType = type;
                resourceQ.Tons = resource.Rarity * (probability - dice) / (2 * probability);
                // Fuel, oxygen and hydrogen, once present, hold at least 10 tons.
                if (type == ResourceType.Fuel || type == ResourceType.Oxygen || type == ResourceType.Hydrogen)
                {
                    if (resourceQ.Tons < 10)
                        resourceQ.Tons = 10;
                }

                // A roll equal to the probability yields 0 tons, and that resource is then left
                // out.
                if (resourceQ.Tons > 0)
                {
                    hasResource.ListResourceQuantity.Add(resourceQ);

                    if (type == ResourceType.Helium)
                    {
                        // Helium's amount is replaced by a fresh roll after the zero check, before
                        // InitialTons records it.
                        resourceQ.Tons = Dice.Range(15, 21);
                    }

                    resourceQ.InitialTons = resourceQ.Tons;

                    // The strict comparison keeps the first resource on ties; the star info never
                    // gets a main resource.
                    if (resourceQ.Tons > maxResource && spatialObjectInfo.Type != SpatialObjectType.Star)
                    {
                        maxResource = resourceQ.Tons;

                        ((PlanetInfo)spatialObjectInfo).MainResource = resource;
                    }
                }
            }
        }

        // Planets also pick a rendering index for their type and then a background surface from
        // it, or -1 when the rendering has no surfaces.
        if (spatialObjectInfo.Type != SpatialObjectType.Star)
        {
            PlanetInfo p = spatialObjectInfo as PlanetInfo;
            RenderingPlanet3D rendering = null;
            if (spatialObjectInfo.Type == SpatialObjectType.GardenPlanet)
            {
                p.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Garden);
                rendering = PlanetTexture.Instance.GetRendering(PlanetType.Garden, p.IndexRendering);
            }

            else if (spatialObjectInfo.Type == SpatialObjectType.GasPlanet)
            {
                p.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Gas);
                rendering = PlanetTexture.Instance.GetRendering(PlanetType.Gas, p.IndexRendering);
            }
            else if (spatialObjectInfo.Type == SpatialObjectType.TerrestrialPlanet)
            {
                p.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Rocky);
                rendering = PlanetTexture.Instance.GetRendering(PlanetType.Rocky, p.IndexRendering);
            }

            if (rendering.Surfaces.Count > 0)
                p.IndexBackground = Dice.Range(0, rendering.Surfaces.Count);
            else
                p.IndexBackground = -1;
        }
    }
	#endregion


	#region interface

	public void OnScroll(PointerEventData eventData)
    {
        // Forwards scroll events so that scrolling over a star still reaches the galaxy view.
        View.Instance.GalaxyView.OnScroll(eventData);
    }

    public bool HasEnemies()
    {
        // Enemies only count while the game reports the blue objective as visible.
        if (GameplayManager.Instance.IsBlueObjectiveVisible())
        {
            foreach (SpatialObjectInfo spIO in ListSpatialObjectInfos)
            {
                if (spIO is PlanetInfo && ((PlanetInfo)spIO).IsOccupiedByEnemy)
                    return true;
            }
        }
        return false;
    }


    #endregion


    public void Destroy()
    {
        Type = SolarSystemType.BlackHole;
        ShowStarSprite();

        // Checked before the loop below clears the enemy flags, so the achievement sees the system
        // as it was.
        if (HasEnemies())
        {
            AchievementManager.Instance.UnlockAchievement(AchievementType.CleanEnemySystem);
        }

        //Become normal system
        foreach (SpatialObjectInfo spIO in ListSpatialObjectInfos)
        {
            PlanetInfo planetInfo = spIO as PlanetInfo;
            if (planetInfo != null)
            {
                // Garden planets become terrestrial, with iron as main resource and a new rocky
                // rendering index.
                if (planetInfo.Type == SpatialObjectType.GardenPlanet)
                {
                    planetInfo.Type = SpatialObjectType.TerrestrialPlanet;
                    planetInfo.MainResource = Data.Instance.Resources.Find(r => r.Type == ResourceType.Iron);
                    planetInfo.IndexRendering = PlanetTexture.Instance.GetRandomIndex(PlanetType.Rocky);
                }
                if (planetInfo.IsOccupiedByEnemy)
                    planetInfo.IsOccupiedByEnemy = false;
            }
        }
    }

    public void Die()
    {
        // Objective stars are never turned into black holes by Die.
        if(IsObjective == false)
            Destroy();
    }
}
