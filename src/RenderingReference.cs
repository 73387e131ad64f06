using UnityEngine;

/// <summary>
/// Hands the rendering asset to the scripts.
/// </summary>
public class RenderingReference : MonoBehaviour
{
    public static RenderingReference Instance;

    public RenderingReferenceData RenderingData;

    public void OnEnable()
    {
        Instance = this;
    }
}
