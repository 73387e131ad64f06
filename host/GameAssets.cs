/*
 * Builds every asset the game scene needs in a single constructor pass: a settings asset, eight
 * planet renderings, sound and rendering reference data, a message popup prefab, and one ship data
 * entry for each SpaceShipType value. Each prefab starts as a parentless root passed to
 * Engine.MakePrefab. It is then filled with child objects and components named after the fields
 * they fill, with blank sprites named after what they stand for. Ref and the ResourceReference
 * wrappers point the data assets at those prefabs. GameData.Build reads the SpaceShips list filled
 * here, so GameAssets has to be constructed before it.
 */
using System;
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.SolarSystem;
using Code.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The project's assets as the engine would load them: the settings asset, the rendering and
	/// sound references, the planet renderings and every prefab (stars, bodies, items, bars, ships,
	/// story views), with blank placeholder art.
	/// </summary>
	public class GameAssets
	{
		/// <summary>
		/// Created with CreateInstance; the constructor sets only Version on it.
		/// </summary>
		public readonly Parameters Parameters;
		public readonly RenderingReferenceData RenderingData;
		public readonly SoundReferenceData SoundData;
		/// <summary>
		/// Eight renderings: three rocky, two gas and three garden. The third argument to Planet
		/// gives each one's surface count, and the gas ones get none.
		/// </summary>
		public readonly RenderingPlanet3D[] Planets;
		public readonly PopupMessage PopupMessage;
		/// <summary>
		/// Filled in the constructor, one entry per ship type. GameData.Build hands this same list
		/// instance to Data.SpaceShips, so it is shared rather than copied.
		/// </summary>
		public readonly List<Datas.SpaceShipData> SpaceShips = new List<Datas.SpaceShipData>();

		public GameAssets()
		{
			Parameters = ScriptableObject.CreateInstance<Parameters>();
			Parameters.Version = "1.0";
			Planets = new[]
			{
				Planet(PlanetType.Rocky, "Rocky0", 2), Planet(PlanetType.Rocky, "Rocky1", 2), Planet(PlanetType.Rocky, "Rocky2", 1),
				Planet(PlanetType.Gas, "Gas0", 0), Planet(PlanetType.Gas, "Gas1", 0),
				Planet(PlanetType.Garden, "Garden0", 2), Planet(PlanetType.Garden, "Garden1", 2), Planet(PlanetType.Garden, "Garden2", 1)
			};
			SoundData = Sounds();
			RenderingData = Rendering();
			// No text key is passed, so Popup creates no Text of its own; the label is added on
			// the next line without a dictionary key. Build.Popup still adds the Animator whose
			// Hide clip sends EndHide at 0.25 seconds, and the component returned by Build.Prefab
			// is the one kept.
			PopupMessage = Build.Prefab(Build.Popup<PopupMessage>("PopupMessage", null, null));
			PopupMessage.Text = Build.Label("Text", PopupMessage.transform);
			// The OK button's label takes its text from the dictionary key "ok".
			Build.Button("ButtonOk", PopupMessage.transform, "ok");
			// Enum.GetValues yields every declared value, so each ship type gets one layout, added
			// in the order GetValues returns them.
			foreach (SpaceShipType type in Enum.GetValues(typeof(SpaceShipType)))
			{
				SpaceShips.Add(Ship(type));
			}
		}

		/// <summary>
		/// Creates an active root with a RectTransform and no parent, then passes it to
		/// Engine.MakePrefab. The same object is returned, and callers add children and components
		/// to it after that call.
		/// </summary>
		static GameObject PrefabRoot(string name)
		{
			GameObject go = Build.Go(name, null);
			Engine.MakePrefab(go);
			return go;
		}

		/// <summary>
		/// Both materials are named after the rendering, the second with an "Atmosphere" suffix.
		/// Each surface is its own prefab root: for example "Rocky0" with 2 surfaces yields
		/// Rocky0Surface0 and Rocky0Surface1. With 0 surfaces the list is left empty, not null.
		/// </summary>
		static RenderingPlanet3D Planet(PlanetType type, string name, int surfaces)
		{
			RenderingPlanet3D planet = new RenderingPlanet3D();
			planet.Type = type;
			planet.InSolarSystem = new Material(name);
			planet.Atmosphere = new Material(name + "Atmosphere");
			planet.FrontLight = Color.white;
			planet.BackLight = Build.Rgb(0.3f, 0.3f, 0.5f);
			planet.Surfaces = new List<SurfacePlanet>();
			for (int i = 0; i < surfaces; i++)
			{
				planet.Surfaces.Add(new SurfacePlanet { Background = PrefabRoot(name + "Surface" + i).transform });
			}
			return planet;
		}

		/// <summary>
		/// Wraps an AudioClip named after the sound in a resource reference. The music fields
		/// further down take bare AudioClips instead.
		/// </summary>
		static ResourceReferenceAudioClip Clip(string name)
		{
			return new ResourceReferenceAudioClip { Reference = new AudioClip(name) };
		}

		/// <summary>
		/// Builds a fresh sound asset in which every effect clip and music clip is named after its
		/// field.
		/// </summary>
		static SoundReferenceData Sounds()
		{
			SoundReferenceData data = ScriptableObject.CreateInstance<SoundReferenceData>();
			data.AlienDialogue = Clip("AlienDialogue");
			data.ButtonPush = Clip("ButtonPush");
			data.Cancel = Clip("Cancel");
			data.Close = Clip("Close");
			data.Craft = Clip("Craft");
			data.Dismantle = Clip("Dismantle");
			data.Drill = Clip("Drill");
			data.Equipment = Clip("Equipment");
			data.Fuel = Clip("Fuel");
			data.GrabResource = Clip("GrabResource");
			data.Hull = Clip("Hull");
			data.Omega = Clip("Omega");
			data.Orbit = Clip("Orbit");
			data.Probe = Clip("Probe");
			data.ReleaseResource = Clip("ReleaseResource");
			data.Repair = Clip("Repair");
			data.Reward = Clip("Reward");
			data.Shocked = Clip("Shocked");
			data.SpaceTravel = Clip("SpaceTravel");
			data.Tab = Clip("Tab");
			data.TechWin = Clip("TechWin");
			data.Terraform = Clip("Terraform");
			data.TouchCube = Clip("TouchCube");
			data.TouchStar = Clip("TouchStar");
			data.TouchPlanet = Clip("TouchPlanet");
			data.Vital = Clip("Vital");
			data.Warning = Clip("Warning");
			data.GameplayMusic = new AudioClip("GameplayMusic");
			data.GameOverMusic = new AudioClip("GameOverMusic");
			data.AmbienceMusic = new AudioClip("AmbienceMusic");
			data.CinematicMusic = new AudioClip("CinematicMusic");
			data.EnemiesMusic = new AudioClip("EnemiesMusic");
			data.EndingMusic = new AudioClip("EndingMusic");
			return data;
		}

		/// <summary>
		/// The reference holds the component's transform, not the component itself. Any component
		/// on a prefab root can therefore be passed, and the reference points at that root.
		/// </summary>
		static ResourceReferencePrefab Ref(Component component)
		{
			return new ResourceReferencePrefab { Reference = component.transform };
		}

		/// <summary>
		/// Fills the rendering asset in four groups: the Earth rendering with fonts, materials and
		/// icons, then the prefabs, then the story and game-over views, then the colours.
		/// </summary>
		RenderingReferenceData Rendering()
		{
			RenderingReferenceData data = ScriptableObject.CreateInstance<RenderingReferenceData>();
			// Earth is a rocky rendering kept apart from the Planets array, with one surface
			// prefab named EarthSurface0.
			data.RenderingEarth = Planet(PlanetType.Rocky, "Earth", 1);
			data.RingsTextures = new[] { new Texture2D("Rings0"), new Texture2D("Rings1"), new Texture2D("Rings2") };
			data.NormalFont = new Font("Normal");
			data.RussianFont = new Font("Russian");
			data.InvertCurrentImageColor = new Material("InvertCurrentImageColor");
			data.DefaultDiffuse = new Material("DefaultDiffuse");
			data.RedStarIcon = Build.Blank("RedStarIcon");
			data.YellowStarIcon = Build.Blank("YellowStarIcon");
			data.BlueStarIcon = Build.Blank("BlueStarIcon");
			data.WhiteStarIcon = Build.Blank("WhiteStarIcon");
			data.BlackHoleIcon = Build.Blank("BlackHoleIcon");
			data.GainFuelIcon = Build.Blank("GainFuel");
			data.GainOxygenIcon = Build.Blank("GainOxygen");
			data.GainHullIcon = Build.Blank("GainHull");
			data.LostFuelIcon = Build.Blank("LostFuel");
			data.LostOxygenIcon = Build.Blank("LostOxygen");
			data.LostHullIcon = Build.Blank("LostHull");
			data.WordIcon = Build.Blank("Word");
			data.WarpedIcon = Build.Blank("Warped");
			data.ForgetAllIcon = Build.Blank("ForgetAll");
			data.BlackHoleBackground = new ResourceReferenceSprite { Reference = Build.Blank("BlackHoleBackground") };
			data.ButtonEmptyLeft = Build.Blank("ButtonEmptyLeft");

			data.PrefabStar = Ref(StarPrefab());
			// With no sprite name given, Build.Image names the blank sprite after the object, so
			// this one is "Dot".
			data.Dot = Ref(Build.Prefab(Build.Image("Dot", null)));
			data.PrefabPlanet = Ref(BodyPrefab<SOPlanet>("Planet"));
			data.PrefabSpaceStation = Ref(BodyPrefab<SOSpaceStation>("SpaceStation"));
			data.PrefabAdadonnedShip = Ref(BodyPrefab<SOAbandonedSpaceShip>("AbandonedShip"));
			// A null key leaves the button's label without a dictionary item.
			data.PrefabButton = Ref(Build.Prefab(Build.Button("Button", null, null)));
			data.PrefabTextValue = Ref(TextValuePrefab());
			// A null parent makes ResourceItemPrefab build a prefab root instead of a child.
			data.PrefabResourceItem = Ref(ResourceItemPrefab("ResourceItem", null));
			data.PrefabTechnologyItem = Ref(TechnologyItemPrefab());
			// The synergy icon root carries the "Synergy" tag and a blank "Synergy" image.
			GameObject synergy = PrefabRoot("SynergyIcon");
			synergy.tag = "Synergy";
			synergy.AddComponent<Image>().sprite = Build.Blank("Synergy");
			data.PrefabSynergyIcon = Ref(synergy.transform);
			data.PrefabTechnologyBar = Ref(TechnologyBarPrefab());
			GameObject broken = PrefabRoot("BrokenSlotItem");
			broken.AddComponent<Image>().sprite = Build.Blank("BrokenSlot");
			// Ref takes the BrokenSlotItem's transform, which is the prefab root itself.
			data.PrefabBrokenSlotItem = Ref(broken.AddComponent<BrokenSlotItem>());
			data.PrefabAdventureResultValueBar = Ref(ResultBarPrefab());
			data.PrefabResourceQuantity = Ref(Build.Prefab(Build.Label("ResourceQuantity", null)));

			// The four cutscenes carry GameOverType.None. The four endings below carry the ending
			// type that matches their name.
			data.PrefabNightBeaconGreen = Story("NightBeaconGreen", GameOverType.None);
			data.PrefabFirstContactBlue = Story("FirstContactBlue", GameOverType.None);
			data.PrefabLegacyRed = Story("LegacyRed", GameOverType.None);
			data.PrefabSOSYellow = Story("SOSYellow", GameOverType.None);
			data.PrefabGreenEnding = Story("GreenEnding", GameOverType.GreenEnding);
			data.PrefabBlueEnding = Story("BlueEnding", GameOverType.BlueEnding);
			data.PrefabRedEnding = Story("RedEnding", GameOverType.RedEnding);
			data.PrefabYellowEnding = Story("YellowEnding", GameOverType.YellowEnding);
			// The game-over view is wrapped directly, without going through Story.
			data.PrefabGameOver = new ResourceReferenceViewConfiguration { Reference = GameOverPrefab() };

			// Rgb fixes alpha at 1 for every colour here.
			data.BlackHoleColor = Build.Rgb(0.1f, 0.1f, 0.1f);
			data.ColorNoProblem = Build.Rgb(0.2f, 0.8f, 0.2f);
			data.ColorWarning = Build.Rgb(0.9f, 0.7f, 0.1f);
			data.ColorProblem = Build.Rgb(0.9f, 0.1f, 0.1f);
			data.ColorDeactivate = Build.Rgb(0.4f, 0.4f, 0.4f);
			data.Green = Build.Rgb(0.2f, 0.9f, 0.4f);
			data.Red = Build.Rgb(0.9f, 0.2f, 0.2f);
			data.Grey = Build.Rgb(0.5f, 0.5f, 0.5f);
			return data;
		}

		/// <summary>
		/// Build.Go always adds a RectTransform, so the star's RectTransform is that of its root.
		/// The SpriteRenderer child starts with the blank "UnexploredStar" sprite.
		/// </summary>
		static Star StarPrefab()
		{
			GameObject go = PrefabRoot("Star");
			Star star = go.AddComponent<Star>();
			star.RectTransform = go.GetComponent<RectTransform>();
			star.Sprite = Build.Go<SpriteRenderer>("Sprite", go.transform);
			star.Sprite.sprite = Build.Blank("UnexploredStar");
			return star;
		}

		/// <summary>
		/// Every body gets the shared UI: its root rect, a Selection animator child, a Render2D
		/// image whose sprite is named after the prefab (for example "Planet"), and an empty
		/// Render3D holder.
		/// </summary>
		static T BodyPrefab<T>(string name) where T : SpatialObject
		{
			GameObject go = PrefabRoot(name);
			T body = go.AddComponent<T>();
			body.ui = new SpatialObject.UI();
			body.ui.Rect = go.GetComponent<RectTransform>();
			body.ui.Selection = Build.Go<Animator>("Selection", go.transform);
			body.ui.Render2D = Build.Image("Render2D", go.transform, name).transform;
			body.ui.Render3D = Build.Go("Render3D", go.transform).transform;
			// The cast is null unless T is or derives from SOPlanet, and in that case the
			// planet-only parts are skipped.
			SOPlanet planet = body as SOPlanet;
			if (planet != null)
			{
				planet.uiPlanet = new SOPlanet.UI();
				// The surface, atmosphere, cloud and ring meshes are all children of Render3D.
				planet.uiPlanet.PlanetSurface = Build.Go<MeshRenderer>("Surface", body.ui.Render3D).transform;
				planet.uiPlanet.Atmosphere = Build.Go<MeshRenderer>("Atmosphere", body.ui.Render3D).transform;
				planet.uiPlanet.Clouds = Build.Go<MeshRenderer>("Clouds", body.ui.Render3D).transform;
				planet.uiPlanet.Rings = Build.Go<MeshRenderer>("Rings", body.ui.Render3D).transform;
				planet.uiPlanet.EnemyIcon = Build.Image("EnemyIcon", go.transform, "Enemy").transform;
				// The enemy icon starts hidden.
				planet.uiPlanet.EnemyIcon.gameObject.SetActive(false);
			}
			return body;
		}

		static TextValue TextValuePrefab()
		{
			GameObject go = PrefabRoot("TextValue");
			TextValue value = go.AddComponent<TextValue>();
			// The Text sits on the same object as the TextValue, not on a child.
			value.Text = go.AddComponent<Text>();
			return value;
		}

		/// <summary>A stack of resource; as a popup's child it shows the selected stack.</summary>
		public static ResourceItem ResourceItemPrefab(string name, Transform parent)
		{
			// With a parent, the item is a plain child and is not made a prefab. Without one, it
			// becomes a prefab root.
			GameObject go = parent == null ? PrefabRoot(name) : Build.Go(name, parent);
			ResourceItem item = go.AddComponent<ResourceItem>();
			item.ui = new ResourceItem.UI();
			item.ui.Icon = Build.Image("Icon", go.transform);
			item.ui.Tons = Build.Label("Tons", go.transform);
			return item;
		}

		/// <summary>
		/// Only the working icon starts visible; the out-of-service and synergy icons start hidden.
		/// </summary>
		static TechnologyItem TechnologyItemPrefab()
		{
			GameObject go = PrefabRoot("TechnologyItem");
			TechnologyItem item = go.AddComponent<TechnologyItem>();
			item.ui = new TechnologyItem.UI();
			item.ui.Icon = Build.Image("Icon", go.transform);
			item.ui.WorkingIcon = Build.Image("Working", go.transform);
			item.ui.OutOfServiceIcon = Build.Image("OutOfService", go.transform);
			item.ui.OutOfServiceIcon.gameObject.SetActive(false);
			item.ui.SynergyIcon = Build.Image("Synergy", go.transform);
			item.ui.SynergyIcon.gameObject.SetActive(false);
			return item;
		}

		static TechnologyBar TechnologyBarPrefab()
		{
			GameObject go = PrefabRoot("TechnologyBar");
			TechnologyBar bar = go.AddComponent<TechnologyBar>();
			bar.ui = new TechnologyBar.UI();
			bar.ui.Icon = Build.Image("Icon", go.transform);
			bar.ui.Name = Build.Label("Name", go.transform);
			// Writes indexes 0 to 3, so both UI arrays must already exist with at least four
			// entries. Each "Quantity" label is a child of its own cost image.
			for (int i = 0; i < 4; i++)
			{
				bar.ui.ResourceQuantities[i] = Build.Image("Cost" + i, go.transform);
				bar.ui.QuantitiesText[i] = Build.Label("Quantity", bar.ui.ResourceQuantities[i].transform);
			}
			// Passing no key leaves the description button's label without a dictionary item.
			bar.ui.DescriptionButton = Build.Button("ButtonDescription", go.transform, null);
			// The build button goes inside this container, not directly on the bar.
			bar.ui.ButtonContainer = Build.Go("Buttons", go.transform).GetComponent<RectTransform>();
			bar.ui.BuildButton = Build.Button("ButtonBuild", bar.ui.ButtonContainer, "build");
			// Both state labels take their text from the dictionary.
			bar.ui.TextInstalled = Build.Label("Installed", go.transform, "installed");
			bar.ui.TextBroken = Build.Label("Broken", go.transform, "stateBroken");
			return bar;
		}

		/// <summary>
		/// Builds the result bar as a blank icon and three labels without dictionary keys, for the
		/// description, the key and the quantity.
		/// </summary>
		static AdventureResultValueBar ResultBarPrefab()
		{
			GameObject go = PrefabRoot("ResultValueBar");
			AdventureResultValueBar bar = go.AddComponent<AdventureResultValueBar>();
			bar.ui = new AdventureResultValueBar.UI();
			bar.ui.Icon = Build.Image("Icon", go.transform);
			bar.ui.Description = Build.Label("Description", go.transform);
			bar.ui.Key = Build.Label("Key", go.transform);
			bar.ui.Quantity = Build.Label("Quantity", go.transform);
			return bar;
		}

		/// <summary>A story view: a cutscene (no ending) or an ending, closed with Close.</summary>
		static ResourceReferenceViewConfiguration Story(string name, GameOverType ending)
		{
			// The root is named after the view, for example "GreenEnding", and its picture sprite
			// uses that same name. The close button's label uses the key "continue".
			// ViewConfiguration is added last, and it is the component the reference wraps.
			GameObject go = PrefabRoot(name);
			go.AddComponent<CutsceneView>().Ending = ending;
			Build.Image("Picture", go.transform, name);
			Build.Button("ButtonClose", go.transform, "continue");
			return new ResourceReferenceViewConfiguration { Reference = go.AddComponent<ViewConfiguration>() };
		}

		static ViewConfiguration GameOverPrefab()
		{
			// Twelve labels are wired into the view's fields. The five buttons are only labelled
			// with their keys and are not assigned to any field.
			GameObject go = PrefabRoot("GameOver");
			GameOverView view = go.AddComponent<GameOverView>();
			view.ScoreTitle = Build.Label("ScoreTitle", go.transform);
			view.Score = Build.Label("Score", go.transform);
			view.BestScore = Build.Label("BestScore", go.transform);
			view.StarSystemsVisited = Build.Label("StarSystemsVisited", go.transform);
			view.TechnosLearned = Build.Label("TechnosLearned", go.transform);
			view.SpaceShipsUsed = Build.Label("SpaceShipsUsed", go.transform);
			view.StarsDestroyed = Build.Label("StarsDestroyed", go.transform);
			view.PlanetsTerraformed = Build.Label("PlanetsTerraformed", go.transform);
			view.WormholeJumps = Build.Label("WormholeJumps", go.transform);
			view.AlienRacesDiscovered = Build.Label("AlienRacesDiscovered", go.transform);
			view.LastChanceUsed = Build.Label("LastChanceUsed", go.transform);
			view.HumansSaved = Build.Label("HumansSaved", go.transform);
			Build.Button("ButtonRestart", go.transform, "restart");
			Build.Button("ButtonSpaceShip", go.transform, "showSpaceShip");
			Build.Button("ButtonLeaderboard", go.transform, "leaderboard");
			Build.Button("ButtonShare", go.transform, "share");
			Build.Button("ButtonQuit", go.transform, "mainMenu");
			return go.AddComponent<ViewConfiguration>();
		}

		/// <summary>The ship layouts: grid size, caravan slots, stats and broken-slot settings by type.</summary>
		static Datas.SpaceShipData Ship(SpaceShipType type)
		{
			// These are the defaults: 4 columns by 3 rows, no caravan, power 1.8, ecosystem 1.8,
			// resistance 4. Each case overrides only the values it names. For example, Nomad
			// changes only the caravan to 3, and Cube keeps ecosystem 1.8. A type missing from the
			// switch keeps every default.
			int columns = 4, rows = 3, caravan = 0;
			float power = 1.8f, ecosystem = 1.8f, resistance = 4f;
			switch (type)
			{
				case SpaceShipType.Nomad: caravan = 3; break;
				case SpaceShipType.Arche: columns = 5; rows = 4; power = 2.4f; ecosystem = 2.2f; resistance = 6f; break;
				case SpaceShipType.Croissant: columns = 3; power = 1.4f; ecosystem = 1.6f; resistance = 3f; break;
				case SpaceShipType.Cube: columns = 3; rows = 3; power = 2f; resistance = 8f; break;
				case SpaceShipType.Disque: columns = 5; rows = 2; power = 1.6f; ecosystem = 1.4f; break;
				case SpaceShipType.Ennemi: columns = 4; rows = 4; power = 1.5f; resistance = 9f; break;
				case SpaceShipType.Puce: columns = 3; rows = 2; power = 1.2f; ecosystem = 1.5f; resistance = 2f; break;
				case SpaceShipType.Fregate: columns = 5; rows = 3; power = 2f; resistance = 5f; break;
				case SpaceShipType.Navette: columns = 3; rows = 3; power = 1.6f; ecosystem = 1.6f; break;
				case SpaceShipType.Cargo: columns = 6; rows = 3; power = 2.6f; ecosystem = 2f; break;
			}

			// The root is named after the type, so the Cargo type's root and its "Cargo" child
			// share a name.
			GameObject go = PrefabRoot(type.ToString());
			SpaceShip ship = go.AddComponent<SpaceShip>();
			ship.Type = type;
			ship.Power = power;
			ship.Ecosystem = ecosystem;
			ship.Resistance = resistance;
			ship.BonusPower = ship.BonusEcosystem = ship.BonusResistance = 1f;
			// The broken-slot settings are the same for every type: iron, with one to two slots.
			ship.ResourceBrokenSlot = ResourceType.Iron;
			ship.CountBrokenSlotMin = 1;
			ship.CountBrokenSlotMax = 2;
			ship.ListResourceMaintenance = new List<ResourceMaintenance>();
			ship.ui = new SpaceShip.UI();
			// The full-size ship gets an empty scaler array; only the mini ship gets a scaler.
			ship.ui.ParticleSystemsScaler = new ParticleSystemScaler[0];
			ship.ui.SpaceShipImage = Build.Image("SpaceShipImage", go.transform, "Ship" + type).transform;
			RectTransform cargo = Build.Go("Cargo", go.transform).GetComponent<RectTransform>();
			// The cargo area is 100 units per cell. For example, Arche at 5 by 4 gives 500 by 400.
			cargo.sizeDelta = new Vector2(columns * 100, rows * 100);
			ship.ui.Cargo = cargo;
			ship.ui.Slots = Build.Go("Slots", cargo).transform;
			ship.ui.ListEmptySlot = new List<EmptySlot>();
			// Slots are added row by row and total columns times rows, for example 18 for Cargo at
			// 6 by 3. Names join both indexes, so x 2 and y 1 give "Slot21". The names stay unique
			// only while both indexes are below 10, which holds here because columns never exceed
			// 6 and rows never exceed 4.
			for (int y = 0; y < rows; y++)
			{
				for (int x = 0; x < columns; x++)
				{
					ship.ui.ListEmptySlot.Add(Slot("Slot" + x + y, ship.ui.Slots, x, y));
				}
			}
			ship.ui.ListEmptyCaravanSlot = new List<EmptySlot>();
			// Only Nomad has a caravan. For the other types, ui.Caravan stays unset and the
			// caravan list stays empty. Nomad's three caravan slots sit in row 0 at x positions 0,
			// 100 and 200.
			if (caravan > 0)
			{
				ship.ui.Caravan = Build.Go("Caravan", cargo).transform;
				for (int x = 0; x < caravan; x++)
				{
					ship.ui.ListEmptyCaravanSlot.Add(Slot("CaravanSlot" + x, ship.ui.Caravan, x, 0));
				}
			}

			// The mini ship is a separate prefab root with an Animator. Its SpaceShip gets only a
			// Type and a UI with empty slot lists, with no stats set. Its image is a
			// SpriteRenderer named "Mini" plus the type.
			GameObject miniGo = PrefabRoot("Mini" + type);
			miniGo.AddComponent<Animator>();
			SpaceShip mini = miniGo.AddComponent<SpaceShip>();
			mini.Type = type;
			mini.ui = new SpaceShip.UI();
			mini.ui.ListEmptySlot = new List<EmptySlot>();
			mini.ui.ListEmptyCaravanSlot = new List<EmptySlot>();
			mini.ui.SpaceShipImage = Build.Go<SpriteRenderer>("SpaceShipImage", miniGo.transform).transform;
			mini.ui.SpaceShipImage.GetComponent<SpriteRenderer>().sprite = Build.Blank("Mini" + type);
			ParticleSystemScaler scaler = Build.Go<ParticleSystem>("Particles", miniGo.transform).Add<ParticleSystemScaler>();
			mini.ui.ParticleSystemsScaler = new[] { scaler };

			// The data asset links both prefabs through their root transforms.
			Datas.SpaceShipData data = ScriptableObject.CreateInstance<Datas.SpaceShipData>();
			data.Type = type;
			data.PrefabSpaceShip = Ref(ship);
			data.PrefabMiniSpaceShip = Ref(mini);
			return data;
		}

		static EmptySlot Slot(string name, Transform parent, int x, int y)
		{
			EmptySlot slot = Build.Go<EmptySlot>(name, parent);
			slot.IndexX = x;
			slot.IndexY = y;
			// Columns step right and rows step down by 100 units, matching the cargo size. For
			// example, (2, 1) lands at (200, -100).
			slot.GetComponent<RectTransform>().anchoredPosition = new Vector2(x * 100, -y * 100);
			return slot;
		}
	}
}
