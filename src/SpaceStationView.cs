using Assets.Code.Model.SolarSystem;
using UnityEngine;

/// <summary>
/// Orbiting a station fills the gauge it serves.
/// </summary>
public class SpaceStationView : MonoBehaviour
{
    private void LoadView()
    {
        SpaceStationInfo info = GameplayManager.Instance.Player.SelectedSpatialObjectInfo as SpaceStationInfo;
        if (info != null)
        {
            GameplayManager.Instance.ChangeSpaceShipResource(info.TypeJauge, 100);
        }
    }
}
