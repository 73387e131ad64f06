using UnityEngine;

/// <summary>
/// One achievement with its ids on the platforms' achievement services.
/// </summary>
public class Achievement : MonoBehaviour
{
    public AchievementType Type;
    public string AppleID;
    public string GoogleID;
}
