using UnityEngine;

/// <summary>
/// Sizes its particles with the object's scale.
/// </summary>
[RequireComponent(typeof(ParticleSystem))]
public class ParticleSystemScaler : MonoBehaviour
{
    public float InitialSize = 1f;

    public void UpdateParticleSize()
    {
        GetComponent<ParticleSystem>().startSize = InitialSize * transform.localScale.x;
    }
}
