using Assets.Code.Model;
using UnityEngine;

/// <summary>
/// Per-resource data: where it is found (chance out of 100 per body type), how much, and its icons.
/// </summary>
public class Resource : MonoBehaviour
{
    public ResourceType Type;
    public string abbreviation;
    public Sprite Icon;
    public Sprite IconBuild;
    public Sprite IconMaintenance;
    public int Rocky;
    public int Gas;
    public int Garden;
    public int Star;
    public int Rarity;
    public bool IsRare;
}

/// <summary>
/// What a ship uses up to keep running.
/// </summary>
[System.Serializable]
public class ResourceMaintenance
{
}
