using UnityEngine;

/// <summary>
/// Keeps the unlocked achievements in PlayerPrefs, each once; the platforms' achievement services
/// are not here.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public static AchievementManager Instance;

    public void OnEnable()
    {
        Instance = this;
    }

    public void UnlockAchievement(AchievementType type)
    {
        string key = "Achievement" + type;
        if (PlayerPrefs.HasKey(key))
        {
            return;
        }
        PlayerPrefs.SetInt(key, 1);
        PlayerPrefs.Save();
        Debug.Log("Achievement unlocked: " + type);
    }
}
