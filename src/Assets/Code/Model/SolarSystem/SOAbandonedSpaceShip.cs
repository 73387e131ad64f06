/*
 * Scene object for an abandoned ship; it adds nothing to SpatialObject.
 */
namespace Assets.Code.Model.SolarSystem
{
    public class SOAbandonedSpaceShip : SpatialObject
    {

    }
}
