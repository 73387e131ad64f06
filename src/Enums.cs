public enum TechnologyType
{
    None,
    HydrogenProbe,
    InterplanetaryReactor,
    Drill,
    SpaceFolder,
    ShieldGenerator,
    Ansible,
    Interferometer,
    Telescope,
    GravitationalLens,
    Ultraprobe,
    SolarSails,
    GravitationalSails,
    ThermalResonanceGenerator,
    VoidFluctuationProjector,
    SupraConductorsProtection,
    GravitationalWellGenerator,
    TauStasis,
    SubspaceReactor,
    Cryonics,
    SharedCryonics,
    PlanetaryExpansion,
    GeoScan,
    DeathSeed,
    LifeSeed,
    Embryo,
    SymbioticExt,
    WormholeGenerator
}

/// <summary>
/// Values 1 to 9 are the types an abandoned ship may be drawn from; the Arche is given on purpose.
/// </summary>
public enum SpaceShipType
{
    Arche,
    Nomad,
    Croissant,
    Cube,
    Disque,
    Ennemi,
    Puce,
    Fregate,
    Navette,
    Cargo
}

/// <summary>
/// Values 1 to 3 are the gauges, as Star.ComputeSpaceStation draws them.
/// </summary>
public enum SpaceShipResourceType
{
    Fuel = 1,
    Oxygen = 2,
    Hull = 3
}

public enum GameOverType
{
    None,
    OutOfFuel,
    OutOfOxygen,
    OutOfHull,
    GiveUp,
    EndOfDemo,
    GreenEnding,
    BlueEnding,
    RedEnding,
    YellowEnding
}

/// <summary>
/// No embryo left is the game over's successful end: NoMore and Successful are the same result.
/// </summary>
public enum EmbryoResult
{
    Successful,
    Inconsistent,
    Unviabel,
    Viable,
    NoMore = Successful
}

/// <summary>
/// Stored as an int in the preferences, so the order must not change.
/// </summary>
public enum Language
{
    en,
    fr,
    ru,
    de,
    es
}

public enum AdventureType
{
    TripReport,
    CreativeLog
}

/// <summary>
/// AchievementCreator numbers the achievements 1 to 58.
/// </summary>
public enum AchievementType
{
    OrbitAStar = 1,
    OrbitABlackHole,
    ProbeAStarForFuel,
    GetGold,
    GetOmega,
    BreakDrill,
    EquipmentDestroyed,
    ReadLog20,
    FuelBelow5,
    OxygenBelow5,
    HullBelow5,
    Synergie,
    FullPerformance,
    FullEcosystem,
    FullResistance,
    BuildSpaceFolder,
    BuildDeathSeed,
    BuildAnsible,
    BuildSpaceFolderAllUpgrades,
    BuildTelescopAllUpgrades,
    DismantleSpaceFolder,
    RepairWithOmega,
    SurviveLastChance,
    UseLifeSeed,
    TravelThroughWormhole,
    CleanEnemySystem,
    BoardSpaceShip,
    BoardEnemySpaceShip,
    BoardCubeSpaceShip,
    BoardDisqueSpaceShip,
    FoundCroissantSpaceShip,
    FoundArcheSpaceShip
}
