using UnityEngine;

/// <summary>
/// Turns its object around z by Speed degrees a second.
/// </summary>
public class AutoRotate : MonoBehaviour
{
    public float Speed;

    private void Update()
    {
        transform.Rotate(0, 0, Speed * Time.deltaTime);
    }
}
