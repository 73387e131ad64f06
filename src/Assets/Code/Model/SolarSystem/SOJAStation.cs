/*
 * Scene object for a JA station; it adds nothing to SpatialObject.
 */
namespace Assets.Code.Model.SolarSystem
{
    public class SOJAStation : SpatialObject
    {

    }
}
