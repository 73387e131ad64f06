using UnityEngine;

/// <summary>
/// Keeps its object facing the camera.
/// </summary>
public class CameraFacingBillboard : MonoBehaviour
{
    public Camera m_Camera;

    private void LateUpdate()
    {
        if (m_Camera != null)
        {
            transform.rotation = m_Camera.transform.rotation;
        }
    }
}
