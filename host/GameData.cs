/*
 * Creates a "Data" object under the given parent and fills its lists with child objects, one per
 * resource, technology, star type and word, each grouped under its own holder object. Resources
 * are built first because Tech turns its cost strings into resource types by looking up
 * abbreviations already in data.Resources. The ship list comes from GameAssets, and alien races,
 * nebulas, achievements and artifacts stay empty. Every star type gets the same three
 * compositions, while two more compositions are stored directly on Data.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The game scene's Data object: resources, technologies, star types with their compositions,
	/// alien words and ship types, as plain invented values.
	/// </summary>
	public static class GameData
	{
		public static Data Build(Transform parent, GameAssets assets)
		{
			GameObject go = new GameObject("Data");
			go.transform.SetParent(parent, false);
			Data data = go.AddComponent<Data>();
			data.Resources = new List<Resource>();
			data.Technologies = new List<Technology>();
			data.SolarSystems = new List<SolarSystem>();
			data.Words = new List<Word>();
			data.AlienRaces = new List<AlienRace>();
			data.Nebulas = new List<NebularLayer>();
			data.Achievements = new List<Achievement>();
			data.Artifacts = new List<Artifact>();
			// This is the same list instance GameAssets filled, not a copy.
			data.SpaceShips = assets.SpaceShips;

			// The holder objects only group the children in the hierarchy; the lists on Data hold
			// the actual items.
			Transform resources = Host.Build.Go("Resources", go.transform).transform;
			// type, abbreviation, chance out of 100 on rocky, gas, garden, star; rarity; rare
			Resource(data, resources, ResourceType.Fuel, "Fu", 0, 70, 0, 60, 40, false);
			Resource(data, resources, ResourceType.Oxygen, "O", 20, 0, 70, 0, 40, false);
			Resource(data, resources, ResourceType.Hydrogen, "H", 0, 60, 0, 80, 40, false);
			Resource(data, resources, ResourceType.Helium, "He", 0, 50, 0, 0, 40, false);
			Resource(data, resources, ResourceType.Carbon, "C", 50, 0, 40, 0, 40, false);
			Resource(data, resources, ResourceType.Iron, "Fe", 60, 0, 30, 0, 40, false);
			Resource(data, resources, ResourceType.Gold, "Au", 15, 0, 5, 0, 30, true);
			Resource(data, resources, ResourceType.Platinum, "Pt", 10, 0, 0, 0, 30, true);
			// Omega has a small chance on rocky, gas and garden planets and none on stars.
			Resource(data, resources, ResourceType.Omega, "Om", 4, 2, 2, 0, 10, true);
			// Human and undef have zero chance everywhere and rarity 0.
			Resource(data, resources, ResourceType.Human, "Hu", 0, 0, 0, 0, 0, false);
			Resource(data, resources, ResourceType.Caravane, "Cv", 10, 0, 10, 0, 20, false);
			Resource(data, resources, ResourceType.EstrogeneBrut, "Es", 0, 0, 20, 0, 20, false);
			Resource(data, resources, ResourceType.undef, "un", 0, 0, 0, 0, 0, false);

			Transform technologies = Host.Build.Go("Technologies", go.transform).transform;
			// Tech returns each technology so that the fields not covered by its parameters can be
			// set afterwards through t.
			Technology t;
			// The empty default cost strings give None three empty cost lists.
			Tech(data, technologies, TechnologyType.None, "none", false, 0);
			// Known is true only for the first five technologies: HydrogenProbe,
			// InterplanetaryReactor, Drill, SpaceFolder and Telescope. Every later one is false.
			t = Tech(data, technologies, TechnologyType.HydrogenProbe, "HP", true, 40, "Fe2 C1", "Fe1", "Fe1");
			t = Tech(data, technologies, TechnologyType.InterplanetaryReactor, "IR", true, 40, "Fe3 H2", "H1", "Fe2");
			t = Tech(data, technologies, TechnologyType.Drill, "DR", true, 40, "Fe3", "Fe1", "Fe2");
			t.Drill = 1.5f;
			// This synergy names PlanetaryExpansion, which is declared further down as an upgrade
			// of Drill.
			t.Synergies.Add(new Synergy { Technology = TechnologyType.PlanetaryExpansion, Competence = TechnologyCompetenceType.Drill, Bonus = 1.2f });
			t = Tech(data, technologies, TechnologyType.SpaceFolder, "SF", true, 20, "Fe4 He2 Au1", "He1", "Fe2 He1");
			t.SpaceFolderRange = 2;
			t.Tcc = 1f;
			// SpaceFolder is the only technology whose CanForget is set here.
			t.CanForget = false;
			t = Tech(data, technologies, TechnologyType.Telescope, "TE", true, 30, "Fe2 C2", "C1", "C1");
			t.TelescopeRange = 3;
			// The Telescope synergy with a bonus of 1 names Interferometer, which is declared
			// below as a Telescope upgrade.
			t.Synergies.Add(new Synergy { Technology = TechnologyType.Interferometer, Competence = TechnologyCompetenceType.TelescopRange, Bonus = 1f });
			t = Tech(data, technologies, TechnologyType.ShieldGenerator, "SG", false, 20, "Fe4 Pt1", "Fe2", "Fe2");
			t.Res = 1.5f;
			t.Synergies.Add(new Synergy { Technology = TechnologyType.VoidFluctuationProjector, Competence = TechnologyCompetenceType.Hull, Bonus = 1.2f });
			Tech(data, technologies, TechnologyType.Ansible, "AN", false, 10, "Au2 C2", "Au1", "C1");
			t = Tech(data, technologies, TechnologyType.Interferometer, "IF", false, 15, "Fe2 Pt1", "Pt1", "Fe1");
			t.IsUpgradeOf = TechnologyType.Telescope;
			t.TelescopeRange = 1;
			t = Tech(data, technologies, TechnologyType.GravitationalLens, "GL", false, 10, "Pt2 He1", "Pt1", "He1");
			t.IsUpgradeOf = TechnologyType.Telescope;
			t.TelescopeRange = 2;
			t = Tech(data, technologies, TechnologyType.Ultraprobe, "UP", false, 10, "Fe2 Au1", "Au1", "Fe1");
			t.IsUpgradeOf = TechnologyType.HydrogenProbe;
			t = Tech(data, technologies, TechnologyType.SolarSails, "SS", false, 20, "C3", "C1", "C1");
			t.Tcc = 0.8f;
			t.Synergies.Add(new Synergy { Technology = TechnologyType.SpaceFolder, Competence = TechnologyCompetenceType.Fuel, Bonus = 0.9f });
			t = Tech(data, technologies, TechnologyType.GravitationalSails, "GS", false, 10, "C2 Pt1", "C1", "C1");
			t.Tcc = 0.85f;
			t = Tech(data, technologies, TechnologyType.ThermalResonanceGenerator, "TR", false, 10, "Fe2 H2", "H1", "Fe1");
			t.Tcc = 0.9f;
			t = Tech(data, technologies, TechnologyType.VoidFluctuationProjector, "VF", false, 10, "He2 Pt1", "He1", "He1");
			t.Res = 1.2f;
			t = Tech(data, technologies, TechnologyType.SupraConductorsProtection, "SC", false, 10, "Au1 Fe2", "Fe1", "Au1");
			t.IsUpgradeOf = TechnologyType.ShieldGenerator;
			t.Res = 1.3f;
			t = Tech(data, technologies, TechnologyType.GravitationalWellGenerator, "GW", false, 10, "Fe3 He1", "He1", "Fe1");
			// GravitationalWellGenerator, TauStasis and SubspaceReactor all upgrade SpaceFolder,
			// each with range 1.
			t.IsUpgradeOf = TechnologyType.SpaceFolder;
			t.SpaceFolderRange = 1;
			t.Tcc = 0.95f;
			t = Tech(data, technologies, TechnologyType.TauStasis, "TS", false, 10, "Pt1 He2", "He1", "He1");
			t.IsUpgradeOf = TechnologyType.SpaceFolder;
			t.SpaceFolderRange = 1;
			t = Tech(data, technologies, TechnologyType.SubspaceReactor, "SR", false, 10, "Au1 H3", "H1", "H1");
			t.IsUpgradeOf = TechnologyType.SpaceFolder;
			t.SpaceFolderRange = 1;
			t.Tcc = 0.9f;
			t = Tech(data, technologies, TechnologyType.Cryonics, "CR", false, 20, "O2 C1", "O1", "C1");
			t.Trv = 0.8f;
			t = Tech(data, technologies, TechnologyType.SharedCryonics, "SCR", false, 10, "O2 Au1", "O1", "O1");
			t.IsUpgradeOf = TechnologyType.Cryonics;
			t.Trv = 0.9f;
			t = Tech(data, technologies, TechnologyType.PlanetaryExpansion, "PE", false, 10, "Fe3 C1", "Fe1", "Fe1");
			t.IsUpgradeOf = TechnologyType.Drill;
			t.Drill = 2f;
			// The last six technologies set only their costs and chances. Their costs use Om, Es
			// and Cv, which is why those abbreviations must exist among the resources.
			Tech(data, technologies, TechnologyType.GeoScan, "GEO", false, 15, "C2 Fe1", "C1", "C1");
			Tech(data, technologies, TechnologyType.DeathSeed, "DS", false, 5, "Om1 Pt2", "Pt1", "Pt1");
			Tech(data, technologies, TechnologyType.LifeSeed, "LS", false, 5, "Om1 C3", "C1", "C1");
			Tech(data, technologies, TechnologyType.Embryo, "EM", false, 5, "Es2 O2", "O1", "Es1");
			Tech(data, technologies, TechnologyType.SymbioticExt, "SX", false, 5, "Cv2 Fe2", "Cv1", "Fe1");
			Tech(data, technologies, TechnologyType.WormholeGenerator, "WG", false, 5, "Om1 He3", "He1", "He1");

			Transform systems = Host.Build.Go("SolarSystems", go.transform).transform;
			// The probabilities across the eight star types add up to 100
			// (20+20+12+12+10+6+10+10). BlackHole's minimum and maximum size are both 60.
			StarType(data, systems, SolarSystemType.YellowDwarf, 20, 50, 70, Host.Build.Rgb(1f, 0.9f, 0.5f));
			StarType(data, systems, SolarSystemType.RedDwarf, 20, 40, 55, Host.Build.Rgb(1f, 0.4f, 0.3f));
			StarType(data, systems, SolarSystemType.WhiteDwarf, 12, 35, 45, Host.Build.Rgb(0.95f, 0.95f, 1f));
			StarType(data, systems, SolarSystemType.RedGiant, 12, 80, 100, Host.Build.Rgb(1f, 0.3f, 0.2f));
			StarType(data, systems, SolarSystemType.BlueGiant, 10, 90, 110, Host.Build.Rgb(0.4f, 0.6f, 1f));
			StarType(data, systems, SolarSystemType.Supernova, 6, 100, 120, Host.Build.Rgb(1f, 1f, 0.8f));
			StarType(data, systems, SolarSystemType.NeutronStar, 10, 30, 40, Host.Build.Rgb(0.7f, 0.8f, 1f));
			StarType(data, systems, SolarSystemType.BlackHole, 10, 60, 60, Host.Build.Rgb(0.2f, 0.1f, 0.3f));
			// These two compositions sit directly under the Data object, not under a star type.
			// Renaming the component renames its object, replacing "Composition100".
			data.System2And3 = Composition(go.transform, 100, SpatialObjectType.TerrestrialPlanet, SpatialObjectType.GasPlanet, SpatialObjectType.TerrestrialPlanet);
			data.System2And3.name = "System2And3";
			data.BlueSystem = Composition(go.transform, 100, SpatialObjectType.TerrestrialPlanet, SpatialObjectType.GasPlanet, SpatialObjectType.TerrestrialPlanet, SpatialObjectType.GasPlanet);
			data.BlueSystem.name = "BlueSystem";

			Transform words = Host.Build.Go("Words", go.transform).transform;
			// Each word object is named after its alien word. Only "skar" cannot be learned
			// randomly.
			Word(data, words, "zorg", "star", true);
			Word(data, words, "kelu", "water", true);
			Word(data, words, "brann", "fire", true);
			Word(data, words, "ytt", "friend", true);
			Word(data, words, "skar", "danger", false);
			return data;
		}

		static void Resource(Data data, Transform parent, ResourceType type, string abbreviation, int rocky, int gas, int garden, int star, int rarity, bool rare)
		{
			// The object is named after the type. Its three sprites are named, for example, Iron,
			// IronBuild and IronMaintenance.
			Resource resource = Host.Build.Go<Resource>(type.ToString(), parent);
			resource.Type = type;
			resource.abbreviation = abbreviation;
			resource.Rocky = rocky;
			resource.Gas = gas;
			resource.Garden = garden;
			resource.Star = star;
			resource.Rarity = rarity;
			resource.IsRare = rare;
			resource.Icon = Host.Build.Blank(type.ToString());
			resource.IconBuild = Host.Build.Blank(type + "Build");
			resource.IconMaintenance = Host.Build.Blank(type + "Maintenance");
			data.Resources.Add(resource);
		}

		/// <summary>Costs are written as "Fe2 C1": a resource abbreviation and its tons.</summary>
		static Technology Tech(Data data, Transform parent, TechnologyType type, string abbreviation, bool known, int probaAbandoned, string build = "", string repair = "", string scavenge = "")
		{
			// The object is named after the type, and its icon is named after the abbreviation.
			// Each technology gets its own empty Synergies list, which callers add to afterwards.
			Technology technology = Host.Build.Go<Technology>(type.ToString(), parent);
			technology.Type = type;
			technology.abbreviation = abbreviation;
			technology.Known = known;
			technology.ProbaAbandonedSpaceShip = probaAbandoned;
			technology.Icon = Host.Build.Blank(abbreviation);
			// Each of the three costs is parsed separately, and an empty string gives an empty
			// list.
			technology.ToBuild = Costs(data, build);
			technology.ToRepair = Costs(data, repair);
			technology.ToScavenge = Costs(data, scavenge);
			technology.Synergies = new List<Synergy>();
			data.Technologies.Add(technology);
			return technology;
		}

		/// <summary>
		/// Splits on spaces, dropping empty entries, then cuts each token at its first digit. For
		/// example "Fe2" gives abbreviation Fe and quantity 2, and "Fe12" would give 12. A token
		/// without a digit makes Substring throw. An abbreviation not yet in data.Resources makes
		/// Find return null, which fails on .Type.
		/// </summary>
		static List<ResourceComposition> Costs(Data data, string costs)
		{
			List<ResourceComposition> list = new List<ResourceComposition>();
			foreach (string cost in costs.Split(new[] { ' ' }, global::System.StringSplitOptions.RemoveEmptyEntries))
			{
				int digits = cost.IndexOfAny("0123456789".ToCharArray());
				string abbreviation = cost.Substring(0, digits);
				list.Add(new ResourceComposition
				{
					ResourceType = data.Resources.Find(r => r.abbreviation == abbreviation).Type,
					Quantity = int.Parse(cost.Substring(digits))
				});
			}
			return list;
		}

		/// <summary>A star type, whose compositions are the same for every type.</summary>
		static void StarType(Data data, Transform parent, SolarSystemType type, int probability, int sizeMin, int sizeMax, Color color)
		{
			// Builds the star type with its blank icon and orbit sprites, then its three
			// compositions under it.
			SolarSystem system = Host.Build.Go<SolarSystem>(type.ToString(), parent);
			system.Type = type;
			system.Probability = probability;
			system.StarSizeMin = sizeMin;
			system.StarSizeMax = sizeMax;
			system.MainColor = color;
			// The start colour is 30% of the way from white to the main colour. For RedDwarf (1,
			// 0.4, 0.3) that gives (1, 0.82, 0.79).
			system.ColorStartShip = Color.Lerp(Color.white, color, 0.3f);
			system.Icon = new ResourceReferenceSprite { Reference = Host.Build.Blank(type + "Icon") };
			system.Orbit = new ResourceReferenceSprite { Reference = Host.Build.Blank(type + "Orbit") };
			// The same three compositions go under every star type, named Composition30,
			// Composition60 and Composition100 after their probabilities.
			Composition(system.transform, 30, SpatialObjectType.TerrestrialPlanet, SpatialObjectType.GasPlanet);
			Composition(system.transform, 60, SpatialObjectType.TerrestrialPlanet, SpatialObjectType.TerrestrialPlanet, SpatialObjectType.GasPlanet);
			Composition(system.transform, 100, SpatialObjectType.TerrestrialPlanet, SpatialObjectType.GasPlanet, SpatialObjectType.GardenPlanet, SpatialObjectType.GasPlanet);
			data.SolarSystems.Add(system);
		}

		static SolarSystemComposition Composition(Transform parent, int probability, params SpatialObjectType[] composition)
		{
			SolarSystemComposition result = Host.Build.Go<SolarSystemComposition>("Composition" + probability, parent);
			result.Probability = probability;
			// The params array is copied into a new list. Sibling compositions with the same
			// probability share an object name.
			result.Composition = new List<SpatialObjectType>(composition);
			return result;
		}

		static void Word(Data data, Transform parent, string alien, string human, bool canLearnRandomly)
		{
			Word word = Host.Build.Go<Word>(alien, parent);
			word.Alien = alien;
			word.Human = human;
			word.CanLearnRandomly = canLearnRandomly;
			data.Words.Add(word);
		}
	}
}
