using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Assets.Code.UI2.Presenter.Gameplay;
using UnityEngine;

/// <summary>
/// The player's state for one game, and the rules that adventures, technologies and the orbital
/// views apply to it. The rules return the name the adventure view shows, or an empty string when
/// nothing happened.
/// </summary>
public class Player : MonoBehaviour
{
    [Header("Game")]
    public int Seed;
    public bool IsLoadingGame;
    public bool IsPlayingTutorial;
    public string EmbryoToRestaure;
    public GameOverType GameOver = GameOverType.None;
    public bool IsGameOver;
    public bool IsRedEnding;

    [Header("Ship")]
    public SpaceShip SpaceShip;
    public int Fuel = 100;
    public int Oxygen = 100;
    public int Hull = 100;
    public float TelescopeRange;
    public float SpaceFolderRange;
    public float InterplanetaryRange;
    public float DrillCapacity;
    /// <summary>
    /// Chance out of 100 that the last chance saves the ship; halved each time it does.
    /// </summary>
    public int LastChance = 50;
    public int LastChanceUsed;

    [Header("Galaxy")]
    public Star CurrentStar;
    public Star SelectedStar;
    public Vector3 CurrentStarPosition;
    public SpatialObjectInfo SelectedSpatialObjectInfo;
    public int IndexOrbitSpatialObject;

    [Header("Counts")]
    public int CountVisitedStars;
    public int CountSpaceShipUsed;
    public int CountSpaceShipViewed;
    public int CountStarsDestroyed;
    public int CountPlanetsTerraformed;
    public int CountWormholeJumps;

    [Header("Story")]
    public bool IsFirstContactBlueViewed;
    public bool IsNightBeaconGreenViewed;
    public bool IsLegacyRedViewed;
    public bool IsSOSYellowViewed;

    [Header("Knowledge")]
    public List<TechnologyType> ListKnownTechnologies = new List<TechnologyType>();
    public List<TechnologyType> ListLearnTechnologies = new List<TechnologyType>();
    public List<string> ListKnownWords = new List<string>();
    public List<int> AlienRacesIdDiscovered = new List<int>();
    public List<int> ListUnknownArtifacts = new List<int>();

    #region Queries

    public bool HasResource(ResourceType resourceType)
    {
        return SpaceShip.GetResourceCount(resourceType) > 0;
    }

    public bool HasResource(string key)
    {
        return HasResource(GetResourceType(key));
    }

    public bool HasWorkingTechnology(TechnologyType technologyType)
    {
        return SpaceShip.HasWorkingTechnology(technologyType);
    }

    public bool HasWorkingTechnology(string key)
    {
        return HasWorkingTechnology(GetTechnologyType(key));
    }

    /// <summary>
    /// A resource by its abbreviation.
    /// </summary>
    public ResourceType GetResourceType(string key)
    {
        return Data.Instance.Resources.Find(r => r.abbreviation == key).Type;
    }

    /// <summary>
    /// A technology by its abbreviation; None when there is none.
    /// </summary>
    public TechnologyType GetTechnologyType(string key)
    {
        Technology technology = Data.Instance.Technologies.Find(t => t.abbreviation == key);
        return technology != null ? technology.Type : TechnologyType.None;
    }

    /// <summary>
    /// A gauge by its name ("fuel", "oxygen", "hull").
    /// </summary>
    public SpaceShipResourceType GetSpaceShipResourceType(string key)
    {
        return (SpaceShipResourceType)Enum.Parse(typeof(SpaceShipResourceType), key, true);
    }

    #endregion

    #region Rules

    public string GetResource(string key, int quantity, SpaceShip spaceShip)
    {
        return GetResource(GetResourceType(key), quantity, spaceShip);
    }

    /// <summary>
    /// Adds to the given ship, or the player's; returns "abbreviation;tons added".
    /// </summary>
    public string GetResource(ResourceType resourceType, int quantity, SpaceShip spaceShip)
    {
        SpaceShip target = spaceShip != null ? spaceShip : SpaceShip;
        int added = quantity - target.AddResource(resourceType, quantity);
        if (added <= 0)
        {
            return string.Empty;
        }
        return Data.Instance.Resources.Find(r => r.Type == resourceType).abbreviation + ";" + added;
    }

    /// <summary>
    /// Returns "abbreviation;tons lost".
    /// </summary>
    public string LoseResource(string key, string value)
    {
        ResourceType resourceType = GetResourceType(key);
        int lost = SpaceShip.LoseResource(resourceType, int.Parse(value));
        return lost > 0 ? key + ";" + lost : string.Empty;
    }

    /// <summary>
    /// Puts a working technology out of service: the one named, or a random one for "rand".
    /// </summary>
    public string BreakTechnology(string key)
    {
        List<TechnologyItem> working = SpaceShip.GetTechnologies().FindAll(t => t.IsWorking && (key == "rand" || t.Technology.abbreviation == key));
        if (working.Count == 0)
        {
            return string.Empty;
        }
        TechnologyItem item = working[Dice.Range(0, working.Count)];
        item.SetOutOfService();
        return item.Technology.abbreviation;
    }

    /// <summary>
    /// Destroys the technology named (or a random one for "rand"); key becomes its abbreviation, or
    /// empty when there was none. Returns what scavenging it gave.
    /// </summary>
    public List<Result> DestroyTechnology(ref string key)
    {
        string wanted = key;
        List<TechnologyItem> candidates = SpaceShip.GetTechnologies().FindAll(t => wanted == "rand" || t.Technology.abbreviation == wanted);
        if (candidates.Count == 0)
        {
            key = string.Empty;
            return new List<Result>();
        }
        TechnologyItem item = candidates[Dice.Range(0, candidates.Count)];
        key = item.Technology.abbreviation;
        return item.Destroy(true);
    }

    /// <summary>
    /// Forgets a known technology (by abbreviation), every one that can be forgotten ("all"), or a
    /// random known word ("word").
    /// </summary>
    public string ForgetTechnology(string key)
    {
        if (key == "word")
        {
            if (ListKnownWords.Count == 0)
            {
                return string.Empty;
            }
            string word = ListKnownWords[Dice.Range(0, ListKnownWords.Count)];
            ListKnownWords.Remove(word);
            return word;
        }
        if (key == "all")
        {
            int removed = ListKnownTechnologies.RemoveAll(t => Data.Instance.Technologies.Find(d => d.Type == t).CanForget);
            return removed > 0 ? key : string.Empty;
        }
        Technology technology = Data.Instance.Technologies.Find(t => t.abbreviation == key);
        if (technology == null || !technology.CanForget || !ListKnownTechnologies.Remove(technology.Type))
        {
            return string.Empty;
        }
        return key;
    }

    /// <summary>
    /// Learns a word ("word", the alien word or "rand") or a technology (its abbreviation or "rand").
    /// </summary>
    public string Learn(string key, string value)
    {
        if (key == "word")
        {
            List<Word> unknown = Data.Instance.Words.FindAll(w => !ListKnownWords.Contains(w.Alien) && (value == w.Alien || (value == "rand" && w.CanLearnRandomly)));
            if (unknown.Count == 0)
            {
                return string.Empty;
            }
            Word word = unknown[Dice.Range(0, unknown.Count)];
            ListKnownWords.Add(word.Alien);
            return word.Alien + " : " + word.Human;
        }

        List<Technology> technologies = Data.Instance.Technologies.FindAll(t => t.Type != TechnologyType.None && !ListKnownTechnologies.Contains(t.Type) && (value == t.abbreviation || value == "rand"));
        if (technologies.Count == 0)
        {
            return string.Empty;
        }
        Technology technology = technologies[Dice.Range(0, technologies.Count)];
        ListKnownTechnologies.Add(technology.Type);
        ListLearnTechnologies.Add(technology.Type);
        return technology.abbreviation;
    }

    public string HitSpaceShipResource(string key, int value)
    {
        return ChangeGauge(GetSpaceShipResourceType(key), -value).ToString();
    }

    public string HealSpaceShipResource(string key, int value)
    {
        return ChangeGauge(GetSpaceShipResourceType(key), value).ToString();
    }

    private int ChangeGauge(SpaceShipResourceType type, int value)
    {
        switch (type)
        {
            case SpaceShipResourceType.Fuel:
                GameplayManager.Instance.ChangeFuel(value);
                break;
            case SpaceShipResourceType.Oxygen:
                GameplayManager.Instance.ChangeOxygen(value);
                break;
            case SpaceShipResourceType.Hull:
                GameplayManager.Instance.ChangeHull(value);
                break;
        }
        return Math.Abs(value);
    }

    /// <summary>
    /// Another star becomes the current one: value stars further ("forward") or back ("backward").
    /// </summary>
    public string Warp(string key, string value)
    {
        List<Star> stars = GalaxyView.Instance.Stars;
        int jump = key == "backward" ? -int.Parse(value) : int.Parse(value);
        Star star = stars[Mathf.Clamp(CurrentStar.Index + jump, 0, stars.Count - 1)];
        if (star == CurrentStar)
        {
            return string.Empty;
        }
        GalaxyView.Instance.ArriveAtStar(star);
        return star.Index.ToString();
    }

    #endregion
}
