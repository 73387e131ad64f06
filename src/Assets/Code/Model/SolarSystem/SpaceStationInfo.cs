/*
 * Spatial-object info for a space station that adds one SpaceShipResourceType field, TypeJauge.
 */
namespace Assets.Code.Model.SolarSystem
{
    public class SpaceStationInfo : SpatialObjectInfo
    {
        public SpaceShipResourceType TypeJauge;

        public SpaceStationInfo()
        {
            this.Type = SpatialObjectType.SpaceStation;
        }
    }
}
