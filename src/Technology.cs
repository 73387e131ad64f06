/*
 * Holds one technology's static data: its type, the base it upgrades (None if there is none), the
 * abbreviation used as its localization key, stat values, and the resource lists for building,
 * repairing and scavenging, which the popups and bars read.
 */
using System.Collections.Generic;
using UnityEngine;

public class Technology : MonoBehaviour
{
    public TechnologyType Type;
    public TechnologyType IsUpgradeOf = TechnologyType.None;
    public string abbreviation;
    public Sprite Icon;
    public bool Known;
    public int ProbaAbandonedSpaceShip;
    public int TelescopeRange;
    public int SpaceFolderRange;
    public float Tcc;
    public float Res;
    public float Trv;
    public float Drill;
    public bool CanForget = true;
    public List<ResourceComposition> ToBuild = new List<ResourceComposition>(1);
    public List<ResourceComposition> ToRepair = new List<ResourceComposition>(1);
    public List<ResourceComposition> ToScavenge = new List<ResourceComposition>(1);
    public List<Synergy> Synergies;
}
