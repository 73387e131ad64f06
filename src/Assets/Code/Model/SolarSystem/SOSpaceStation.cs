/*
 * Scene object for a space station; it adds nothing to SpatialObject.
 */
namespace Assets.Code.Model.SolarSystem
{
    public class SOSpaceStation : SpatialObject
    {

    }
}
