/*
 * Runs the screen shown when the player reaches an abandoned ship at the current star, using that
 * star's selected AbandonnedSpaceShipInfo record as the saved state. LoadView instantiates the
 * other ship, rebuilds its cargo from the record's slot list and moves the player's cargo panel
 * into a placeholder, which Update re-lays out every half second. TakeOverTheShip builds a ship of
 * the other type, copies cargo across slot by slot, writes the player's old type, cargo and gauges
 * into the record and swaps fuel, oxygen and hull. UnloadView reads fields set by LoadView, so it
 * must run after it: it saves or discards state, destroys the instance and restores the player's
 * cargo panel. Transfer and dismantle actions run only after the confirm popup accepts.
 */
using UnityEngine;
using System;
using System.Linq;

public class AbandonedSpaceShipView : MonoBehaviour
{

    /// <summary>
    /// Inspector-assigned references: one Specs panel per ship, the placeholders that parent the
    /// other ship and the player's cargo panel, the two buttons hidden on the Arche path, and the
    /// panels ShowCargo and HideCargo swap.
    /// </summary>
    [Serializable]
    public class UI
    {
        
        public Transform OtherSpaceShipPlaceHolder;
        public Transform OtherSpaceShipPlaceHolderPosition;

        public Specs SpecsSpaceShip;
        public Specs SpecsOtherSpaceShip;
       
        public Transform SpaceShipCargoPlaceHolder;

        public Transform ButtonTakeOver;
        public Transform ButtonShowCargo;

        public Panel PanelCargoButtons;
        public Panel PanelButtons;
        public Popup PopupBoard;
       
        public Animator Animator;
    }

    public UI ui;

    /// <summary>
    /// Local position of the player's cargo panel, saved in LoadView before it is reparented and
    /// restored in DestroyOtherSpaceShip.
    /// </summary>
    private Vector3 _previousCargoPosition;
    /// <summary>
    /// Prefab component of the other ship's type, used to instantiate it and to read its sprite.
    /// </summary>
    private SpaceShip _otherSpaceShipTemplate;
    /// <summary>
    /// Live instance under OtherSpaceShipPlaceHolder, destroyed when the view unloads.
    /// </summary>
    private SpaceShip _otherSpaceShip;
    private SpaceShip _playerSpaceShip;
    /// <summary>
    /// Set in TakeOverTheShip to the mini ship that was current before boarding; when non-null,
    /// DestroyOtherSpaceShip destroys its parent object. LoadView resets it.
    /// </summary>
    private SpriteRenderer _otherMiniSpaceShip;
    /// <summary>
    /// Decides in DestroyOtherSpaceShip whether the other ship's cargo is saved back to the record
    /// (false) or its type is destroyed through SpaceShipView (true).
    /// </summary>
    private bool _takeOverTheShip = false;

    private float _refreshTime;

    public void Update()
    {
        // Throttles layout: once the sum passes 0.5 s it resets to zero and reapplies, so about
        // every 31 frames at 60 fps. RefreshPos reads _playerSpaceShip, which LoadView assigns.
        _refreshTime += Time.deltaTime;
        if(_refreshTime > 0.5f)
        {
            _refreshTime = 0;
            RefreshPos();
        }
    }

    public void TakeOverTheShip()
    {
        // Sets the flag that DestroyOtherSpaceShip reads later, when the view unloads.
        HidePopupBoard();
        _takeOverTheShip = true;
        // on detruit les UI Slots synergies
        for (int i = 0; i < _playerSpaceShip.ui.Cargo.transform.childCount; i++)
        {
            // Removes children tagged "Synergy". Destroy is deferred to the end of the frame, so
            // childCount and the indices stay stable while the loop runs.
            Transform ct = _playerSpaceShip.ui.Cargo.transform.GetChild(i);
            if (ct.tag == "Synergy") GameObject.Destroy(ct.gameObject);
        }
       
        // IsUsed is set true further down, so only the first takeover of a given record increments
        // CountSpaceShipUsed.
        Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo asi = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo>();
        if (!asi.IsUsed) GameplayManager.Instance.Player.CountSpaceShipUsed++;

        VisitUserGeneratedShip();

        if (asi.aliveEmbryoId != null)
            EmbryoManager.Instance.ResetEmbryoProgress(asi.aliveEmbryoId);


        // on cree le vaisseau de l'autre
        SpaceShip boardedMiniSpaceShip;
        // The new ship is built from the other ship's type and bound to the other ship's Specs
        // panel. Its mini ship comes back through the out parameter and is hidden.
        SpaceShip boardedSpaceShip = View.Instance.SpaceShipView.CreateSpaceShip(_otherSpaceShip.Type, out boardedMiniSpaceShip);
        boardedSpaceShip.Init(ui.SpecsOtherSpaceShip );
        boardedMiniSpaceShip.gameObject.SetActive(false);

        // The old mini ship is kept so DestroyOtherSpaceShip can destroy its parent. The current
        // mini sprite becomes the boarded ship's.
        _otherMiniSpaceShip = View.Instance.CurrentMiniSpaceShip;
        View.Instance.CurrentMiniSpaceShip = boardedMiniSpaceShip.ui.SpaceShipImage.GetComponent<SpriteRenderer>();

        // On ramene les slots dans la position de l'autre spaceship
        var otherSpaceShipSlots = _otherSpaceShip.GetCargoSlots(true);
        var playerSpaceShipSlots = boardedSpaceShip.GetCargoSlots(true);
        // This loop indexes both lists by position, so it assumes boardedSpaceShip has at least as
        // many cargo slots as the other ship and in the same order. It is built from the other
        // ship's type, which should make the layouts match.
        for (int i = 0; i < otherSpaceShipSlots.Count; i++)
        {
            // Slots are paired by position, and only the first child of each occupied slot is
            // examined for one of the three item kinds.
            var os = otherSpaceShipSlots[i];
            var ss = playerSpaceShipSlots[i];
            if (os.transform.childCount > 0)
            {
                var resourceItem = os.transform.GetChild(0).GetComponent<ResourceItem>();
                var techItem = os.transform.GetChild(0).GetComponent<TechnologyItem>();
                var brokenItem = os.transform.GetChild(0).GetComponent<BrokenSlotItem>();

                if (resourceItem != null)
                {
                    var prefab = RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference;
                    // A fresh prefab copy is placed at the target slot, then parented. SetParent
                    // keeps world scale by default, so localScale is reset to one afterwards.
                    var instance = Instantiate(prefab, ss.transform.position, Quaternion.identity) as Transform;
                    var resource = instance.GetComponent<ResourceItem>();
                    instance.SetParent(ss.transform);
                    resource.Init(ss, resourceItem.Resource.Type, resourceItem.Tons);
                    instance.localScale = Vector3.one;
                }
                else if (techItem != null)
                {

                    var prefab = RenderingReference.Instance.RenderingData.PrefabTechnologyItem.Reference;
                    var instance = Instantiate(prefab, ss.transform.position, Quaternion.identity) as Transform;
                    var tech = instance.GetComponent<TechnologyItem>();
                    instance.SetParent(ss.transform);
                    tech.Init(techItem.Technology, ss);
                    // The working or out-of-service state of the technology carries over to the
                    // copy.
                    if (techItem.IsWorking) tech.SetWorking();
                    else tech.SetOutOfService();
                    instance.localScale = Vector3.one;
                }

                else if (brokenItem != null)
                {

                    var prefab = RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference;
                    var instance = Instantiate(prefab, ss.transform.position, Quaternion.identity) as Transform;
                    var broken = instance.GetComponent<BrokenSlotItem>();
                    // This branch calls Init before SetParent, unlike the other two.
                    broken.Init(ss);
                    instance.SetParent(ss.transform);
                    instance.localScale = Vector3.one;
                }


                // on detruit les UI Slots
                Destroy(os.transform.GetChild(0).gameObject);
                // DetachChildren makes childCount read zero at once, even though the Destroy above
                // only takes effect at the end of the frame.
                os.transform.DetachChildren();
            }
        }

        // sauvegarde du vaisseau de  notre vaisseau actuel
        _otherSpaceShip.Type = _playerSpaceShip.Type;
        // The record now describes the player's old ship: type, embryo id and flags. The line
        // above also sets _otherSpaceShip.Type to that old type, so DestroyOtherSpaceShip later
        // passes the player's old type to DestroySpaceShip.
        asi.SpaceShipType = GameplayManager.Instance.Player.SpaceShip.Type;
        asi.aliveEmbryoId = GameplayManager.Instance.Player.SpaceShip.aliveEmbryoId;
        asi.IsUsed = true;
        asi.IsViewed = true;
        // Saves the player's cargo into the record's ListSlotItem before the loop below destroys
        // those items.
        CopySlotItemsToAbandonedSpaceShip(_playerSpaceShip );

        // on detruit les slots
        foreach (var cargoSlot in _playerSpaceShip.GetCargoSlots(true))

        {
            // Empties every occupied slot of the player's old ship, using the same
            // destroy-then-detach pattern.
            if (cargoSlot.transform.childCount > 0)
            {
                Destroy(cargoSlot.transform.GetChild(0).gameObject);
                cargoSlot.transform.DetachChildren();
            }
        }

        // From here Player.SpaceShip is the boarded ship, while _playerSpaceShip still refers to
        // the old one that DestroyOtherSpaceShip restores.
        GameplayManager.Instance.Player.SpaceShip = boardedSpaceShip;
        // inversion du fuel, heal, etc...
        // swap fuel
        var tmpFuel = GameplayManager.Instance.Player.Fuel;
        var tmpOxygen = GameplayManager.Instance.Player.Oxygen;
        var tmpHull = GameplayManager.Instance.Player.Hull;

        GameplayManager.Instance.Player.Fuel = asi.Fuel;
        GameplayManager.Instance.Player.Oxygen = asi.Oxygen;
        GameplayManager.Instance.Player.Hull = asi.Hull;

        asi.Fuel = tmpFuel;
        asi.Oxygen = tmpOxygen;
        asi.Hull = tmpHull;
        // Pushes the swapped values to the gauge display.
        GameplayManager.Instance.SetGaugeValues(GameplayManager.Instance.Player.Fuel, GameplayManager.Instance.Player.Oxygen, GameplayManager.Instance.Player.Hull);

        // On met a jour les bulles d'alertes
        GameplayManager.Instance.Player.SpaceShip.RefreshWarningIcon();

        // Sauvegarde de la progression de l'embryon
        if (asi.aliveEmbryoId != null)
            EmbryoManager.Instance.SetEmbryoProgress(asi.aliveEmbryoId, GameplayManager.Instance.Player.CurrentStar.Index);


        // Calls ChangeView on the ViewConfiguration attached to this same GameObject.
        GetComponent<ViewConfiguration>().ChangeView();

        // on debloque les achievements
        AchievementManager.Instance.UnlockAchievement(AchievementType.BoardSpaceShip);

        // The player's ship is boardedSpaceShip by now, so these checks look at the boarded ship's
        // type.
        if (GameplayManager.Instance.Player.SpaceShip.Type == SpaceShipType.Ennemi)
            AchievementManager.Instance.UnlockAchievement(AchievementType.BoardEnemySpaceShip);

        if (GameplayManager.Instance.Player.SpaceShip.Type == SpaceShipType.Cube)
            AchievementManager.Instance.UnlockAchievement(AchievementType.BoardCubeSpaceShip);

        if (GameplayManager.Instance.Player.SpaceShip.Type == SpaceShipType.Disque)
            AchievementManager.Instance.UnlockAchievement(AchievementType.BoardDisqueSpaceShip);

    }



    public void  LoadView()
    {
        // Clears per-visit state, so a previous takeover's mini ship or flag cannot leak into this
        // visit.
        _otherMiniSpaceShip = null;
        _takeOverTheShip = false;
        // on charge le vaisseau actuel
        _playerSpaceShip = GameplayManager.Instance.Player.SpaceShip;

        // on charge l'autre vaisseau
        CopySpaceShip();

        // Fills both Specs panels. The player's ship is then re-initialised against
        // ui.SpecsSpaceShip, which UnloadView later points back at SpaceShipSpecsView.
        ui.SpecsOtherSpaceShip.InitSpecs(_otherSpaceShip);

        ui.SpecsSpaceShip.InitSpecs(_playerSpaceShip);

        _otherSpaceShip.ComputeBonus();

        _playerSpaceShip.Init(ui.SpecsSpaceShip);
        _playerSpaceShip.ComputeBonus();

        // l'animator du soucoupe
        var animatorTransform = View.Instance.CurrentMiniSpaceShip.transform.parent;
        Animator spaceShipAnimator = animatorTransform.GetComponent<Animator>();
        spaceShipAnimator.Play("SpaceShip_ArriveAbandonnedSpaceShip");

        // Saves the position before reparenting into the placeholder; RefreshPos overwrites it
        // afterwards.
        _previousCargoPosition = _playerSpaceShip.ui.Cargo.GetComponent<RectTransform>().localPosition;
        _playerSpaceShip.ui.Cargo.SetParent(ui.SpaceShipCargoPlaceHolder);

        _playerSpaceShip.HideCargo();

        // Applies the layout at once instead of waiting up to half a second for Update.
        RefreshPos();
        // derniere action 
        ui.ButtonTakeOver.gameObject.SetActive(true);

        ui.ButtonShowCargo.gameObject.SetActive(true);
        

        // on set "viewed" a true
        var  asi = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo>();
        // Counts each record as viewed once, and never counts user-generated ships.
        if (!asi.IsViewed)
        {
            if (!asi.IsUserGenerated) GameplayManager.Instance.Player.CountSpaceShipViewed++;
            asi.IsViewed = true;
        }


        // achievement
        if (_otherSpaceShip.Type == SpaceShipType.Croissant)
            AchievementManager.Instance.UnlockAchievement(AchievementType.FoundCroissantSpaceShip);

        if (_otherSpaceShip.Type == SpaceShipType.Arche)
        {
            // Runs only the first time an Arche is seen: it sets the flag, unlocks the achievement
            // and opens the SOS view. The buttons enabled just above are then hidden again, so
            // this must stay after them.
            if(!GameplayManager.Instance.Player.IsSOSYellowViewed)
            {
                GameplayManager.Instance.Player.IsSOSYellowViewed = true;
                AchievementManager.Instance.UnlockAchievement(AchievementType.FoundArcheSpaceShip);
                View.Instance.InstantiateView(RenderingReference.Instance.RenderingData.PrefabSOSYellow.Reference, true);

                ui.ButtonTakeOver.gameObject.SetActive(false);
                ui.ButtonShowCargo.gameObject.SetActive(false);

            }
        }


    }

    private void RefreshPos()
    {
        // Anchors the cargo panel to the parent's top-right corner and offsets it by half its size
        // at 0.65 scale. For example, sizeDelta 400x300 gives (130, -97.5).
        var rt = _playerSpaceShip.ui.Cargo.GetComponent<RectTransform>();
        rt.anchorMax = Vector2.one;
        rt.anchorMin = Vector2.one;
        rt.localPosition = new Vector3(rt.sizeDelta.x * 0.5f * 0.65f, -rt.sizeDelta.y * 0.5f * 0.65f, 0);
        _playerSpaceShip.ui.Cargo.localScale = new Vector3(0.65f, 0.65f, 1);

        // A Nomad with its Caravan active shifts a further 100 to the right, giving x 230 in the
        // 400-wide example.
        if (_playerSpaceShip.Type == SpaceShipType.Nomad && _playerSpaceShip.ui.Caravan.gameObject.activeInHierarchy)
        {
            rt.localPosition = new Vector3(rt.sizeDelta.x * 0.5f * 0.65f + 100, -rt.sizeDelta.y * 0.5f * 0.65f, 0);
        }
    }

    private void CopySpaceShip()
    {

        var abandonedSpaceShipInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo>();

        // Instanciation du spaceship
        var spaceShip = Data.Instance.SpaceShips.Find(s => s.Type == abandonedSpaceShipInfo.SpaceShipType);
        _otherSpaceShipTemplate = spaceShip.PrefabSpaceShip.Reference.GetComponent<SpaceShip>();

        // Instantiates at the placeholder, parents it, binds it to the other Specs panel and
        // copies the record's embryo id.
        var spaceShipTransform = Instantiate(_otherSpaceShipTemplate.transform, ui.OtherSpaceShipPlaceHolder.position, Quaternion.identity) as Transform;
        spaceShipTransform.SetParent(ui.OtherSpaceShipPlaceHolder);
        _otherSpaceShip = spaceShipTransform.GetComponent<SpaceShip>();
        _otherSpaceShip.Init(ui.SpecsOtherSpaceShip);


        _otherSpaceShip.aliveEmbryoId = abandonedSpaceShipInfo.aliveEmbryoId;

        _otherSpaceShip.transform.localScale = Vector3.one;

        var rtSpaceShip = _otherSpaceShip.GetComponent<RectTransform>();
        // With anchors and pivot both at the top-right and anchoredPosition zero, the ship's
        // top-right corner sits on the placeholder's.
        rtSpaceShip.anchorMax = Vector2.one;
        rtSpaceShip.anchorMin = Vector2.one;
        rtSpaceShip.pivot = Vector2.one;
        rtSpaceShip.anchoredPosition = Vector2.zero;


        // On ajoute le vaisseau dans le mini soucoupe, il faut une copie de l'image
        // probleme de reference
        var sr = ui.OtherSpaceShipPlaceHolderPosition.GetComponent<SpriteRenderer>();
        sr.sprite = _otherSpaceShipTemplate.ui.SpaceShipImage.GetComponent<UnityEngine.UI.Image>().sprite;

        _otherSpaceShip.ui.SpaceShipImage.gameObject.SetActive(false);

        _otherSpaceShip.HideCargo();

        // on rend la spaceship visible 
        _otherSpaceShip.gameObject.SetActive(true);
        _otherSpaceShip.transform.localScale = Vector2.one;

        var rt = _otherSpaceShip.ui.Cargo.GetComponent<RectTransform>();
        rt.anchorMax = Vector2.one;
        rt.anchorMin = Vector2.one;
        // Mirrors RefreshPos with both offsets negative. For example, 400x300 gives (-130, -97.5)
        // at 0.65 scale.
        rt.localPosition = -new Vector3(rt.sizeDelta.x * 0.5f * 0.65f, rt.sizeDelta.y * 0.5f * 0.65f, 0);
        rt.localScale = new Vector3(0.65f, 0.65f, 1);

        // on ajoute les aptitudes
        foreach (var slot in abandonedSpaceShipInfo.ListSlotItem)
        {
            // Each saved item is rebuilt as a prefab instance in the slot whose index matches its
            // IndexSlot. The as-casts below are null for the other kinds and are used only in
            // their matching branch.
            var emptySlot = _otherSpaceShip.FindSlot(slot.IndexSlot);

            var resourceItem = slot as ResourceItem;
            var techItem = slot as TechnologyItem;


            if (slot is ResourceItem)
            {
                var prefab = RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference;
                var instance = Instantiate(prefab, emptySlot.transform.position, Quaternion.identity) as Transform;
                var resource = instance.GetComponent<ResourceItem>();
                instance.SetParent(emptySlot.transform);

                resource.Init(emptySlot, resourceItem.Resource.Type, resourceItem.Tons);
                instance.localScale = Vector3.one;

            }
            else if (slot is TechnologyItem)
            {
                var prefab = RenderingReference.Instance.RenderingData.PrefabTechnologyItem.Reference;
                var instance = Instantiate(prefab, emptySlot.transform.position, Quaternion.identity) as Transform;
                var tech = instance.GetComponent<TechnologyItem>();
                instance.SetParent(emptySlot.transform);
                
                tech.Init(techItem.Technology, emptySlot);
                if (techItem.IsWorking) tech.SetWorking();
                else tech.SetOutOfService();
                instance.localScale = Vector3.one;
            }
            else if (slot is BrokenSlotItem)
            {
                var prefab = RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference;
                var instance = Instantiate(prefab, emptySlot.transform.position, Quaternion.identity) as Transform;
                var broken = instance.GetComponent<BrokenSlotItem>();
                broken.Init(emptySlot);
                instance.SetParent(emptySlot.transform);
                instance.localScale = Vector3.one;
            }
        }

    }

    /// <summary>
    /// Replaces the record's slot list with a snapshot of every occupied slot of spaceShipSource.
    /// Each entry stores the slot's Index so CopySpaceShip can put it back with FindSlot.
    /// </summary>
    private void CopySlotItemsToAbandonedSpaceShip(SpaceShip  spaceShipSource )
    {
        var abandonedSpaceShipInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo>();
        // save some data

        abandonedSpaceShipInfo.ListSlotItem = new System.Collections.Generic.List<SlotItem>();

        var playerSpaceShipSlots = spaceShipSource.GetCargoSlots(true);
        // on ajoute les chargements a la liste
        for (int i = 0; i < playerSpaceShipSlots.Count; i++)
        {
            var playerSpaceShipSlot = playerSpaceShipSlots[i];
            if (playerSpaceShipSlot.transform.childCount > 0)
            {
                SlotItem slotItem = null;

                // Only the first child of the slot is inspected, checked as resource, then
                // technology, then broken slot.
                var playerResourceItem = playerSpaceShipSlot.transform.GetChild(0).GetComponent<ResourceItem>();
                var playerTechItem = playerSpaceShipSlot.transform.GetChild(0).GetComponent<TechnologyItem>();
                var playerBrokenItem = playerSpaceShipSlot.transform.GetChild(0).GetComponent<BrokenSlotItem>();
                if (playerResourceItem != null)
                {
                    slotItem = new ResourceItem();
                    ((ResourceItem)slotItem).Resource = playerResourceItem.Resource;
                    ((ResourceItem)slotItem).Tons = playerResourceItem.Tons;
           
                }
                else if (playerTechItem != null)
                {
                    slotItem = new TechnologyItem();
                    ((TechnologyItem)slotItem).IsWorking = playerTechItem.IsWorking;
                    ((TechnologyItem)slotItem).Technology = playerTechItem.Technology;
                }

                else if (playerBrokenItem != null)
                {
                    slotItem = new BrokenSlotItem();
                }

                slotItem.IndexSlot = playerSpaceShipSlot.Index;
                abandonedSpaceShipInfo.ListSlotItem.Add(slotItem);
            }
        }

    }


    private void DestroyOtherSpaceShip()
    {
        // si on a pas pris le vaisseau
        if (!_takeOverTheShip)
        {
            // If the ship was not taken over, its current cargo, including any transfers made on
            // this screen, becomes the record's saved cargo.
            CopySlotItemsToAbandonedSpaceShip(_otherSpaceShip);
        }



        // Detaches the instance from the placeholder before destroying it.
        ui.OtherSpaceShipPlaceHolder.DetachChildren();
        GameObject.Destroy(_otherSpaceShip.gameObject);

        // Undoes LoadView and RefreshPos: restores scale, parent, active state and the saved
        // position of the player's cargo panel.
        _playerSpaceShip.transform.localScale = Vector3.one;
        _playerSpaceShip.ui.Cargo.localScale = Vector3.one;
        _playerSpaceShip.ui.Cargo.SetParent(_playerSpaceShip.transform);
        _playerSpaceShip.ui.Cargo.gameObject.SetActive(true);

        _playerSpaceShip.ui.Cargo.GetComponent<RectTransform>().localPosition = _previousCargoPosition;

        if (_takeOverTheShip)
            View.Instance.SpaceShipView.DestroySpaceShip(_otherSpaceShip.Type);

        if (_otherMiniSpaceShip != null)
        {
            // on detruit l'autre vaisseaux SpawnPoint Soucoupe

            Destroy(_otherMiniSpaceShip.transform.parent.gameObject);
        }
    }

    public void UnloadView()
    {

        // Tears down the other ship first. The next statement then points the player's Specs back
        // to the main SpaceShipSpecsView after LoadView bound it to this screen's panel.
        DestroyOtherSpaceShip();

        // retour du player spaceship
        // on remet le spec dans la region UI du Spaceship

        GameplayManager.Instance.Player.SpaceShip.ui.Specs = View.Instance.SpaceShipSpecsView.GetComponent<Specs>();


    }

    /// <summary>
    /// Called from both ShowCargo and TakeOverTheShip. For a user-generated record it removes the
    /// cemetery entry keyed by the current star index.
    /// </summary>
    public void VisitUserGeneratedShip()
    {

        var abandonedSpaceShipInfo = GameplayManager.Instance.Player.CurrentStar.GetSelectedInfo<Assets.Code.Model.SolarSystem.AbandonnedSpaceShipInfo>();

        // pour le cimetiere
        if (abandonedSpaceShipInfo.IsUserGenerated)
            CemeteryManager.Instance.RemoveDerivingSpaceShip(GameplayManager.Instance.Player.CurrentStar.Index);
    }
    public void ShowCargo()
    {
        VisitUserGeneratedShip();

        // Resets the opposite trigger first, so a pending "Hide" cannot fire after "Show".
        // HideCargo mirrors this.
        ui.Animator.ResetTrigger("Hide");
        ui.Animator.SetTrigger("Show");
        _playerSpaceShip.ShowCargo();

        _otherSpaceShip.ShowCargo();

        ui.PanelButtons.Hide();
        ui.PanelCargoButtons.Show();

        View.Instance.MainView.HideButtons();

    }

    public void HideCargo()
    {
        ui.Animator.ResetTrigger("Show");
        ui.Animator.SetTrigger("Hide");
        _playerSpaceShip.HideCargo();

        _otherSpaceShip.HideCargo();

        ui.PanelButtons.Show();
        ui.PanelCargoButtons.Hide();
        View.Instance.MainView.ShowButtons();

    }

    public void ShowPopupBoard()
    {
        ui.PopupBoard.Show();
    }

    public void HidePopupBoard()
    {
        ui.PopupBoard.Hide();
    }

   

    public void DismantlePlayerSpaceShip()
    {
        DismantleSpaceShip(GameplayManager.Instance.Player.SpaceShip);
    }

    public void DismantleOtherSpaceShip()
    {
        DismantleSpaceShip(_otherSpaceShip);
    }

    /// <summary>
    /// The work is deferred to the confirm callback, which calls Destroy(false) on each technology
    /// of the captured ship.
    /// </summary>
    private void DismantleSpaceShip(SpaceShip spaceShip)
    {
        View.Instance.PopupConfirm.Show(() =>
        {
            foreach (var techs in spaceShip.GetTechnologies())
            {
                techs.Destroy(false);
            }
        });


    }

    public void TransferAllPlayerToOther()
    {
        TransferAll(GameplayManager.Instance.Player.SpaceShip, _otherSpaceShip);
    }

    public void TransferAllOtherToPlayer()
    {
        TransferAll(_otherSpaceShip, GameplayManager.Instance.Player.SpaceShip);
    }

    /// <summary>
    /// After confirmation, each resource of from is offered to to. A positive return value becomes
    /// the source stack's new quantity; otherwise the source item is destroyed.
    /// </summary>
    public void TransferAll(SpaceShip from, SpaceShip to)
    {
        View.Instance.PopupConfirm.Show(() =>
        {
           

            foreach (var resource in from.GetResources())
            {

                var tons = to.AddResource(resource.Resource.Type, resource.Tons, false);
                if (tons > 0)
                {
                    resource.NewQuantity(tons);

                }
                else resource.Destroy();

            }

        });


    }

}
