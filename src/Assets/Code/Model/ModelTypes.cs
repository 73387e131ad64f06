/*
 * Enumerations of the galaxy model: star types, planet types, objects met in a solar system,
 * resources and technology competences.
 */
namespace Assets.Code.Model
{
    public enum SolarSystemType
    {
        YellowDwarf,
        RedDwarf,
        WhiteDwarf,
        RedGiant,
        BlueGiant,
        Supernova,
        NeutronStar,
        BlackHole
    }

    public enum PlanetType
    {
        Rocky,
        Gas,
        Garden
    }

    public enum SpatialObjectType
    {
        Star,
        TerrestrialPlanet,
        GasPlanet,
        GardenPlanet,
        SpaceStation,
        SpaceStationLegacy,
        AbandonedSpaceShip,
        JAStation,
        Nebula
    }

    /// <summary>
    /// Values 0 to 12 are the ones Star.ComputePlanetResources loops over; each has a Resource in Data.
    /// </summary>
    public enum ResourceType
    {
        /// <summary>
        /// Declaration order fixes the numeric values the summary relies on, from Fuel at 0 to
        /// undef at 12, so inserting a member shifts every later one.
        /// </summary>
        Fuel,
        Oxygen,
        Hydrogen,
        Helium,
        Carbon,
        Iron,
        Gold,
        Platinum,
        Omega,
        Human,
        Caravane,
        EstrogeneBrut,
        undef
    }

    public enum TechnologyCompetenceType
    {
        Fuel,
        Oxygen,
        Hull,
        TelescopRange,
        CosmicFolderRange,
        InterplanetaryReactor,
        Drill
    }
}
