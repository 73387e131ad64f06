/*
 * Runs a random adventure event from first reading through to its consequences. LoadAdventure
 * picks an adventure and opens the choice popup, or for trip reports the result text directly.
 * ChooseAction records the chosen choice and shows its text. ShowResultValues then applies that
 * choice's results to the player through ApplyAction and builds one bar per visible result.
 * HideResultValues removes the bars and runs a single follow-up: a warp, a stored callback, or the
 * default return to the solar system with a save. The fields _adventure, _choiceId, _warp,
 * _methodAfterClose and _hideResultValues carry state between these calls, so the calls must run
 * in that order.
 */
using Assets.Code.UI2.Presenter.Gameplay;
using Assets.Code.Model.SolarSystem;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AdventureView : MonoBehaviour
{
    [Serializable]
    public class UI
    {
        public PopupAdventure PopupAdventure;
        public PopupAdventure PopupResultText;
        public Popup PopupResultValues;
        public Text PopupResultTextText;
        public RectTransform PopupResultValuePanel;
    }

    /// <summary>
    /// Set on each OnEnable, so it points to the most recently enabled instance.
    /// </summary>
    public static AdventureView Instance;

    public UI ui;

    /// <summary>
    /// Current adventure. ChooseAction and the parameterless ShowResultValues index its
    /// ListChoices, so LoadAdventure must run before them.
    /// </summary>
    private Adventure _adventure;
    private int _choiceId;
    /// <summary>
    /// Set by ApplyAction when a warp result is applied. HideResultValues clears it after the
    /// galaxy view change and warp.
    /// </summary>
    private bool _warp;
    /// <summary>
    /// Guards HideResultValues so its teardown and follow-up run at most once per shown adventure
    /// or result list. It is reset to false whenever a new one is shown.
    /// </summary>
    private bool _hideResultValues;

    /// <summary>
    /// Optional follow-up for HideResultValues. The callback overload of ShowResultValues sets it,
    /// and the embryo-loss handler replaces it.
    /// </summary>
    private Action _methodAfterClose;

    #region MonoBehaviour
    public void OnEnable()
    {
        Instance = this;
    }
    #endregion

    #region View
    public void LoadView()
    {
        LoadAdventure();
    }
    #endregion

    #region Load
    public void LoadAdventure()
    {
        // Re-arms HideResultValues for this adventure.
        _hideResultValues = false;
        _adventure = AdventureReader.ReadRandAdventure();

        // Trip reports skip the choice popup. Choice 0 is preselected so that a later
        // parameterless ShowResultValues reads the first choice.
        if (_adventure.Type == AdventureType.TripReport)
        {
            _choiceId = 0;
            ui.PopupResultTextText.text = _adventure.Text;
            ui.PopupResultText.Show(_adventure);
        }
        else
        {
            ui.PopupAdventure.Show(_adventure);
        }

        // Showing creative log 20 unlocks its achievement as soon as the adventure opens, before
        // any choice is made.
        if (_adventure.Type == AdventureType.CreativeLog && _adventure.Id == 20)
        {
            AchievementManager.Instance.UnlockAchievement(AchievementType.ReadLog20);
        }
    }
    #endregion

    #region Adventure conditions
    /// <summary>
    /// Returns whether a choice can be taken. Only the "equipment" and "resource" keys are tested,
    /// against the player's working technology or resources named by ConditionValue. Any other key,
    /// including null, makes the choice available.
    /// </summary>
    public bool CheckCondition(Choice choice)
    {
        bool condition = false;
        switch (choice.ConditionKey)
        {
            case "equipment":
                condition = GameplayManager.Instance.Player.HasWorkingTechnology(choice.ConditionValue);
                break;
            case "resource":
                condition = GameplayManager.Instance.Player.HasResource(choice.ConditionValue);
                break;
            default:
                condition = true;
                break;
        }
        return condition;
    }
    #endregion

    #region UI
    /// <summary>
    /// Hides the choice popup and runs the close logic. That close logic triggers the default
    /// follow-up unless a warp or a callback is pending.
    /// </summary>
    public void CloseAdventure()
    {
        ui.PopupAdventure.Hide();
        HideResultValues();
    }

    /// <summary>
    /// Stores the index for ShowResultValues and swaps the choice popup for that choice's result
    /// text. No range check is done, so choiceId must be a valid index into ListChoices.
    /// </summary>
    public void ChooseAction(int choiceId)
    {
        _choiceId = choiceId;
        ui.PopupResultText.Show();
        ui.PopupResultTextText.text = _adventure.ListChoices[_choiceId].ResultText;
        ui.PopupAdventure.Hide();
    }

    /// <summary>
    /// Applies and shows the results of the choice picked earlier. The text popup is hidden only
    /// after the bars are built.
    /// </summary>
    public void ShowResultValues()
    {
        var choice = _adventure.ListChoices[_choiceId];
        ShowResultValues(choice.ListResults);
        ui.PopupResultText.Hide();
    }

    /// <summary>
    /// Lets a caller outside the adventure flow show results and run methodAfterClose once they
    /// close, in place of the default return to the solar system.
    /// </summary>
    public void ShowResultValues(List<Result> listResult, Action methodAfterClose)
    {
        _methodAfterClose = methodAfterClose;
        ShowResultValues(listResult);
    }

    /// <summary>
    /// Applies every result to the player, then builds a value bar for each one that has something
    /// to show. An empty list closes at once and runs the close follow-up without applying
    /// anything.
    /// </summary>
    public void ShowResultValues(List<Result> listResult)
    {
        _hideResultValues = false;

        if (listResult.Count == 0)
        {
            HideResultValues();
            return;
        }

        // Writes into each result's ResultName the name the player calls returned, and may append
        // extra results from destroyed technology, so listResult is replaced before display.
        ApplyAction(ref listResult);

        // Chooses between the omega and the ordinary reward sound, and the omega achievement, once
        // the loop is done.
        Boolean acquiredOmega = false;

        Resource resource;
        Technology technology;

        int count = 0;
        for (int i = 0; i < listResult.Count; i++)
        {
            bool canShow = true;
            Result result = listResult[i];

            String desc = string.Empty;
            String key = string.Empty;
            Sprite icon = null;
            // Stays -1 unless a get or lose result sets a count.
            int quantity = -1;
            bool isTechnology = false;

            switch (result.Action)
            {
                // ResultName here comes from ApplyAction as a name and quantity separated by ';',
                // and an empty name hides the entry. For "name;3", list[1] parses to quantity 3.
                case "get":
                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        canShow = false;
                    }
                    else
                    {
                        desc = LanguageDictionary.Instance.GetInterfaceDesc("gainResources");
                        var list = result.ResultName.Split(';');
                        var resourceType = GameplayManager.Instance.Player.GetResourceType(list[0]);
                        resource = Data.Instance.Resources.Find(r => r.Type == resourceType);
                        key = LanguageDictionary.Instance.GetResourceName(resourceType.ToString());
                        quantity = int.Parse(list[1]);
                        icon = resource.Icon;
                        if (resource.Type == Assets.Code.Model.ResourceType.Omega)
                        {
                            acquiredOmega = true;
                        }
                    }
                    break;
                case "break":
                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        canShow = false;
                    }
                    else
                    {
                        desc = LanguageDictionary.Instance.GetInterfaceDesc("equipmentBroken");
                        var technologyType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                        technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
                        // Losing the embryo replaces any pending close callback. The new one first
                        // shows the embryoLost popup, then returns to the solar system and saves,
                        // like the default close but without the DebugMode check.
                        if (technology.Type == TechnologyType.Embryo)
                        {
                            _methodAfterClose = delegate
                            {
                                View.Instance.ShowPopup("embryoLost", delegate 
                                {
                                    GalaxyView.Instance.ShowRanges();
                                    View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
                                    SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;
                                    SaveManager.Instance.SaveGame(SaveManager.STD_FILE_NAME);
                                });
                            };
                        }
                        key = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);
                        icon = technology.Icon;
                        isTechnology = true;
                    }
                    break;
                case "learn":
                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        canShow = false;
                    }
                    else if (result.Key == "word")
                    {
                        desc = LanguageDictionary.Instance.GetInterfaceDesc("learnWord");
                        key = result.ResultName;
                        icon = RenderingReference.Instance.RenderingData.WordIcon;
                    }
                    else
                    {
                        desc = LanguageDictionary.Instance.GetInterfaceDesc("technologyLearned");
                        key = LanguageDictionary.Instance.GetTechnologyName(result.ResultName);
                        var technologyType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                        icon = Data.Instance.Technologies.Find(t => t.Type == technologyType).Icon;
                    }
                    break;
                // Hit and heal take their text and icon from the ship resource named by Key. Any
                // type other than fuel, oxygen or hull leaves desc and icon empty. Hit shows
                // ResultName, while heal shows the raw Value.
                case "hit":
                    var shipResourceType = GameplayManager.Instance.Player.GetSpaceShipResourceType(result.Key);
                    switch (shipResourceType)
                    {
                        case SpaceShipResourceType.Fuel:
                            desc = LanguageDictionary.Instance.GetInterfaceDesc("lostFuel");
                            icon = RenderingReference.Instance.RenderingData.LostFuelIcon;
                            break;
                        case SpaceShipResourceType.Oxygen:
                            desc = LanguageDictionary.Instance.GetInterfaceDesc("lostVital");
                            icon = RenderingReference.Instance.RenderingData.LostOxygenIcon;
                            break;
                        case SpaceShipResourceType.Hull:
                            desc = LanguageDictionary.Instance.GetInterfaceDesc("lostHull");
                            icon = RenderingReference.Instance.RenderingData.LostHullIcon;
                            break;
                    }
                    key = result.ResultName;
                    break;
                case "lose":
                    if (string.IsNullOrEmpty(result.ResultName))
                    {
                        canShow = false;
                    }
                    else
                    {
                        desc = LanguageDictionary.Instance.GetInterfaceDesc("lostResources");
                        var list = result.ResultName.Split(';');
                        var resourceType = GameplayManager.Instance.Player.GetResourceType(list[0]);
                        resource = Data.Instance.Resources.Find(r => r.Type == resourceType);
                        key = LanguageDictionary.Instance.GetResourceName(resourceType.ToString());
                        quantity = int.Parse(list[1]);
                        icon = resource.Icon;
                    }
                    break;
                case "heal":
                    shipResourceType = GameplayManager.Instance.Player.GetSpaceShipResourceType(result.Key);
                    switch (shipResourceType)
                    {
                        case SpaceShipResourceType.Fuel:
                            desc = LanguageDictionary.Instance.GetInterfaceDesc("gainFuel");
                            icon = RenderingReference.Instance.RenderingData.GainFuelIcon;
                            break;
                        case SpaceShipResourceType.Oxygen:
                            desc = LanguageDictionary.Instance.GetInterfaceDesc("gainVital");
                            icon = RenderingReference.Instance.RenderingData.GainOxygenIcon;
                            break;
                        case SpaceShipResourceType.Hull:
                            desc = LanguageDictionary.Instance.GetInterfaceDesc("gainHull");
                            icon = RenderingReference.Instance.RenderingData.GainHullIcon;
                            break;
                    }
                    key = result.Value;
                    break;
                // Destroy results are always shown. The achievement unlocks only when the resolved
                // technology type is not None.
                case "destroy":
                    desc = LanguageDictionary.Instance.GetInterfaceDesc("equipmentDestroyed");
                    var destroyedTechnologyType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                    technology = Data.Instance.Technologies.Find(t => t.Type == destroyedTechnologyType);
                    key = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);
                    icon = technology.Icon;
                    isTechnology = true;
                    if (destroyedTechnologyType != TechnologyType.None)
                    {
                        AchievementManager.Instance.UnlockAchievement(AchievementType.EquipmentDestroyed);
                    }
                    break;
                case "forget":
                    if (result.Key == "word")
                    {
                    }
                    else if (string.IsNullOrEmpty(result.ResultName))
                    {
                        canShow = false;
                    }
                    else if (result.ResultName == "all")
                    {
                        desc = LanguageDictionary.Instance.GetInterfaceDesc("technologyLostAll");
                        key = string.Empty;
                        icon = RenderingReference.Instance.RenderingData.ForgetAllIcon;
                    }
                    else
                    {
                        desc = LanguageDictionary.Instance.GetInterfaceDesc("technologyLost");
                        var technologyType = GameplayManager.Instance.Player.GetTechnologyType(result.ResultName);
                        technology = Data.Instance.Technologies.Find(t => t.Type == technologyType);
                        key = LanguageDictionary.Instance.GetTechnologyName(technology.abbreviation);
                        icon = technology.Icon;
                    }
                    break;
               // Warp shows only a label and an icon. The jump itself happens in HideResultValues,
               // through _warp.
               case "warp":
                    desc = LanguageDictionary.Instance.GetInterfaceDesc("warped");
                    key = string.Empty;
                    icon = RenderingReference.Instance.RenderingData.WarpedIcon;
                    break;
            }

            // Each visible result becomes a bar instantiated from the prefab under
            // PopupResultValuePanel. Its position and scale are reset after parenting.
            if (canShow)
            {
                count++;
                var transform = Instantiate(RenderingReference.Instance.RenderingData.PrefabAdventureResultValueBar.Reference, Vector3.zero, Quaternion.identity) as Transform;
                transform.SetParent(ui.PopupResultValuePanel);
                transform.position = Vector3.zero;
                transform.localScale = Vector3.one;
                AdventureResultValueBar bar = transform.GetComponent<AdventureResultValueBar>();
                bar.Init(desc, key, icon, quantity, isTechnology);
            }
        }

        // If every result was hidden, close at once so the follow-up still runs.
        if (count == 0)
        {
            HideResultValues();
        }
        else
        {
            if (acquiredOmega)
            {
                SoundReference.Instance.PlayOmega();
                AchievementManager.Instance.UnlockAchievement(AchievementType.GetOmega);
            }
            else
            {
                SoundReference.Instance.PlayReward();
            }
            ui.PopupResultValues.Show();
        }
    }

    /// <summary>
    /// Closes the result values, destroys their bars and runs one follow-up. The early return makes
    /// repeated calls do nothing until a new show resets the flag, for example CloseAdventure after
    /// a result list has already closed.
    /// </summary>
    public void HideResultValues()
    {
        if (_hideResultValues)
        {
            return;
        }
        _hideResultValues = true;
        View.Instance.ModalPanelPopup.Hide();
        View.Instance.AnimatorCameras.Play("Camera_ModalHide");
        ui.PopupResultValues.Hide();
        // The child count is read once and child 0 is addressed on each pass, so the loop runs
        // once per bar present at the start.
        var count = ui.PopupResultValuePanel.childCount;
        for (int i = 0; i < count; i++)
        {
            AdventureResultValueBar bar = ui.PopupResultValuePanel.GetChild(0).GetComponent<AdventureResultValueBar>();
            bar.Destroy();
        }

        // Exactly one follow-up runs on close: the warp, then a pending callback, then the default
        // return to the solar system and save. The callback is cleared after it runs, or when the
        // warp goes first, so it cannot fire on a later close.
        if (_warp)
        {
            View.Instance.GalaxyView.GetComponent<ViewConfiguration>().ChangeView();
            GalaxyView.Instance.WarpToStarStart(GameplayManager.Instance.Player.CurrentStar);
            _warp = false;
            _methodAfterClose = null;
        }
        else if (_methodAfterClose != null)
        {
            _methodAfterClose();
            _methodAfterClose = null;
        }
        else
        {
            GalaxyView.Instance.ShowRanges();
            // With no DebugMode instance, the view switch and music change always happen;
            // otherwise its ShowSolarSystemAfterAdventure flag decides. The save happens either
            // way.
            if (DebugMode.Instance == null || DebugMode.Instance.ShowSolarSystemAfterAdventure)
            {
                View.Instance.SolarSystemView.GetComponent<ViewConfiguration>().ChangeView();
                SoundReference.Instance.NextMusicType = SoundReference.MusicType.Star;
            }
            SaveManager.Instance.SaveGame(SaveManager.STD_FILE_NAME);
        }
    }
    #endregion

    #region Action
    /// <summary>
    /// Applies each result to the player and writes the returned name into that result's ResultName
    /// for display. The list is rebuilt so that results returned by DestroyTechnology follow their
    /// destroy entry. Those appended entries are not themselves run through this switch.
    /// </summary>
    public void ApplyAction(ref List<Result> listResult)
    {
        var newList = new List<Result>();

        foreach (var result in listResult)
        {
            newList.Add(result);
            switch (result.Action)
            {
                case "get":
                    // Value is parsed with int.Parse for get, hit and heal, so a non-numeric Value
                    // throws a FormatException here.
                    result.ResultName = GameplayManager.Instance.Player.GetResource(result.Key, int.Parse(result.Value), null);
                    break;
                case "break":
                    result.ResultName = GameplayManager.Instance.Player.BreakTechnology(result.Key);
                    break;
                case "learn":
                    result.ResultName = GameplayManager.Instance.Player.Learn(result.Key, result.Value);
                    break;
                case "hit":
                    result.ResultName = GameplayManager.Instance.Player.HitSpaceShipResource(result.Key, int.Parse(result.Value));
                    break;
                case "lose":
                    result.ResultName = GameplayManager.Instance.Player.LoseResource(result.Key, result.Value);
                    break;
                case "heal":
                    result.ResultName = GameplayManager.Instance.Player.HealSpaceShipResource(result.Key, int.Parse(result.Value));
                    break;
                case "destroy":
                    // DestroyTechnology takes the name by ref. The name it leaves there is what
                    // the display step resolves to a technology.
                    string resultName = result.Key;
                    newList.AddRange(GameplayManager.Instance.Player.DestroyTechnology(ref resultName));
                    result.ResultName = resultName;
                    break;
                case "forget":
                    result.ResultName = GameplayManager.Instance.Player.ForgetTechnology(result.Key);
                    break;
                case "warp":
                    result.ResultName = GameplayManager.Instance.Player.Warp(result.Key, result.Value);
                    // Only flags the warp; the view change waits for HideResultValues.
                    _warp = true;
                    break;
            }
        }
        listResult = newList;
    }
    #endregion
}
