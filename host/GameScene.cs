/*
 * Builds the whole gameplay scene in code: the gameplay manager, a "Managers" object holding Data
 * and the manager components, a "Cameras" rig, and one canvas under which every screen, popup and
 * HUD gauge is created. Build is the single entry point and calls the per-screen helpers in a
 * fixed order. Each helper creates child objects through Host.Build and stores the references on
 * View or on the screen's own nested UI object. Shared shapes (Body, Specs, Gauge, DepthPopup,
 * LandingPopup) are built by helpers that return the root and pass inner pieces back through out
 * parameters.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using Assets.Code.Model.Others;
using Assets.Code.Model.SolarSystem;
using Assets.Code.UI2.Presenter.Gameplay;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The game scene as the engine loads it: the managers, Data, the canvas with every view, popup
	/// and gauge the scripts reach, and the cameras.
	/// </summary>
	public static class GameScene
	{
		/// <summary>
		/// The order of the steps matters. Planet must run before Orbits, which adds an Animator to
		/// view.PlanetSurface. Hud must run before Popups, which reads view.MainView.ui and its
		/// DebugButton. CurrentView can only be set once GalaxyView exists.
		/// </summary>
		public static void Build(GameAssets assets)
		{
			// The gameplay manager is built from the asset parameters before any other object
			// exists.
			Host.Build.GameplayManager(assets.Parameters);

			GameObject managers = new GameObject("Managers");
			// Data comes first: the managers read it as they are enabled.
			GameData.Build(managers.transform, assets);
			// Each Manager call creates one child of "Managers", named after the component type,
			// and returns that component so it can be configured in the same statement.
			Manager<SaveManager>(managers);
			// The embryo list starts out as an empty list, so readers of ListEmbyos find a list
			// rather than null.
			Manager<EmbryoManager>(managers).ListEmbyos = new List<string>();
			Manager<CemeteryManager>(managers);
			DebugMode debug = Manager<DebugMode>(managers);
			// The travelling objective's sequence, which would show the HUD buttons, is not in the
			// project: the scene shows them at once.
			debug.ShowTravellingObjective = false;
			// The planet renderings, rendering data and sound data come straight from the loaded
			// assets and are handed to their managers here.
			Manager<PlanetTexture>(managers).RenderingPlanet3D = assets.Planets;
			Manager<RenderingReference>(managers).RenderingData = assets.RenderingData;
			Manager<SoundReference>(managers).Data = assets.SoundData;
			Manager<Audio>(managers);
			Manager<LanguageDictionary>(managers);
			Manager<AchievementManager>(managers);
			Manager<AlienDictionnary>(managers);
			Manager<BundleIdentificator>(managers).bundleIdentifier = "game.example.space";
			GameObject achievements = Host.Build.Go("Achievements", managers.transform);
			AchievementCreator creator = achievements.AddComponent<AchievementCreator>();
			// The creator receives all achievement identifiers as one newline-separated string
			// built by GoogleIDs.
			creator.GoogleIDs = GoogleIDs();

			// Every camera is a child of "Cameras". The Animator on that root is what View later
			// gets as AnimatorCameras.
			GameObject cameras = new GameObject("Cameras");
			cameras.AddComponent<Animator>();
			Camera cameraStars = Host.Build.Go<Camera>("CameraStars", cameras.transform);
			// The orbital camera is the only camera created inactive; the stars and GUI effects
			// cameras start active.
			Camera cameraOrbital = Host.Build.Go<Camera>("CameraOrbital", cameras.transform, false);
			Camera cameraGUIFx = Host.Build.Go<Camera>("CameraGUIFx", cameras.transform);

			Transform canvas = Host.Build.Go("Canvas", null).transform;
			// The canvas rectangle is fixed at 1920 by 1080, which every child layout here is
			// placed against.
			canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
			View view = canvas.gameObject.AddComponent<View>();
			view.Canvas = canvas.gameObject.AddComponent<Canvas>();
			view.CameraStars = cameraStars;
			view.CameraOrbital = cameraOrbital;
			view.CameraGUIFx = cameraGUIFx;
			view.AnimatorCameras = cameras.GetComponent<Animator>();
			// The popup message is kept as a prefab reference rather than built here, so View can
			// instantiate it on demand.
			view.PrefabPopupMessage = assets.PopupMessage;
			view.Background = Host.Build.Image("Background", canvas);

			Planet(view, canvas);
			Galaxy(view, canvas);
			SolarSystem(view, canvas);
			Adventure(view, canvas);
			Orbits(view, canvas);
			Landing(view, canvas);
			AbandonedShip(view, canvas);
			ResourceFound(view, canvas);
			SpaceShipScreen(view, canvas);
			ProbeAndDrill(view, canvas);
			// The mini spaceship and landscape roots are plain transforms with no component and
			// are filled in at run time.
			view.MiniSpaceShipView = Host.Build.Go("MiniSpaceShipView", canvas).transform;
			view.Landscapes = Host.Build.Go("Landscapes", canvas).transform;
			Hud(view, canvas);
			Popups(view, canvas);
			// The galaxy screen is the starting view; it is the one screen created active in
			// Galaxy.
			view.CurrentView = view.GalaxyView.transform;
		}

		/// <summary>
		/// For example, Manager&lt;SaveManager&gt; creates a child named "SaveManager" under the
		/// given parent and returns its SaveManager component.
		/// </summary>
		static T Manager<T>(GameObject parent) where T : Component
		{
			return Host.Build.Go<T>(typeof(T).Name, parent.transform);
		}

		/// <summary>
		/// Produces 58 identifiers with three-digit padding: i = 1 gives "achievement_001" and i =
		/// 58 gives "achievement_058". They are joined with the platform newline, so there is no
		/// trailing separator.
		/// </summary>
		static string GoogleIDs()
		{
			List<string> ids = new List<string>();
			for (int i = 1; i <= 58; i++)
			{
				ids.Add("achievement_" + i.ToString("000"));
			}
			return string.Join(System.Environment.NewLine, ids);
		}

		/// <summary>
		/// Screens built through this helper are inactive unless the caller passes true, and each
		/// carries a ViewConfiguration. Orbits and Landing read that component back with
		/// GetComponent, so it must be added here.
		/// </summary>
		static Transform View(string name, Transform parent, bool active = false)
		{
			GameObject go = Host.Build.Go(name, parent, active);
			go.AddComponent<ViewConfiguration>();
			return go.transform;
		}

		/// <summary>
		/// Surface and atmosphere start active. Clouds, rings and terraformation start inactive, so
		/// they stay hidden until a planet needs them.
		/// </summary>
		static void Planet(View view, Transform canvas)
		{
			Transform planet = Host.Build.Go("Planet", canvas).transform;
			view.PlanetSurface = Host.Build.Go<MeshRenderer>("Surface", planet).transform;
			view.PlanetAtmosphere = Host.Build.Go<MeshRenderer>("Atmosphere", planet).transform;
			view.PlanetClouds = Host.Build.Go<MeshRenderer>("Clouds", planet, false).transform;
			view.PlanetRings = Host.Build.Go<MeshRenderer>("Rings", planet, false).transform;
			view.PlanetTerraformation = Host.Build.Go<MeshRenderer>("Terraformation", planet, false).transform;
		}

		static void Galaxy(View view, Transform canvas)
		{
			// This is the only screen that asks View for an active object.
			Transform galaxy = View("GalaxyView", canvas, true);
			GalaxyView galaxyView = galaxy.gameObject.AddComponent<GalaxyView>();
			view.GalaxyView = galaxyView;
			// The nested UI object must be assigned before any of its fields is set below, or
			// those assignments would hit null.
			galaxyView.ui = new GalaxyView.UI();
			view.GalaxyInput = Host.Build.Go("Input", galaxy).GetComponent<RectTransform>();
			view.GalaxyMoveable = Host.Build.Go("Moveable", galaxy).transform;
			view.GalaxyRange = Host.Build.Go("Range", galaxy).transform;
			view.GalaxyInvertColor = Host.Build.Go("InvertColor", galaxy).transform;
			// Stars, dots and the three objectives are parented to Moveable, so MoveWithArrows
			// pans them together at speed 300. Range and InvertColor are siblings of Moveable and
			// do not move with it.
			view.GalaxyMoveable.gameObject.AddComponent<MoveWithArrows>().speed = 300;
			galaxyView.ui.Stars = Host.Build.Go("Stars", view.GalaxyMoveable).transform;
			galaxyView.ui.Dots = Host.Build.Go("Dots", view.GalaxyMoveable).transform;
			galaxyView.ui.TelescopeRange = Host.Build.Image("TelescopeRange", view.GalaxyRange).GetComponent<RectTransform>();
			galaxyView.ui.SpaceFolderRange = Host.Build.Image("SpaceFolderRange", view.GalaxyRange).GetComponent<RectTransform>();
			// Each objective marker starts hidden and carries its own Animator; see Objective.
			galaxyView.ui.GreenObjective = Objective("GreenObjective", view.GalaxyMoveable);
			galaxyView.ui.BlueObjective = Objective("BlueObjective", view.GalaxyMoveable);
			galaxyView.ui.YellowObjective = Objective("YellowObjective", view.GalaxyMoveable);
			GameObject selected = Host.Build.Go("SelectedStar", galaxy);
			view.SelectedStarAnimator = selected.AddComponent<Animator>();
			view.SelectedStarSprite = selected.AddComponent<SpriteRenderer>();
			// The selected-star ring sits directly under the galaxy screen, not under Moveable.
			// Its animator and sprite renderer share one object.
			view.SelectedStarSprite.sprite = Host.Build.Blank("SelectedStarRing");

			// The popup's children are created in display order: name, fuel icon and value, oxygen
			// icon and value, then the travel button.
			Popup popup = Host.Build.Popup<Popup>("PopupStar", galaxy);
			galaxyView.ui.PopupStar = popup;
			galaxyView.ui.PopupStarName = Host.Build.Label("Name", popup.transform);
			Host.Build.Image("FuelIcon", popup.transform);
			galaxyView.ui.PopupStarFuel = Host.Build.Label("Fuel", popup.transform);
			Host.Build.Image("OxygenIcon", popup.transform);
			galaxyView.ui.PopupStarOxygen = Host.Build.Label("Oxygen", popup.transform);
			galaxyView.ui.ButtonTravel = Host.Build.Button("ButtonTravel", popup.transform, "travel").transform;
		}

		/// <summary>
		/// Builds a hidden marker image with an Animator and returns its transform for the galaxy
		/// UI fields.
		/// </summary>
		static Transform Objective(string name, Transform parent)
		{
			Image marker = Host.Build.Image(name, parent);
			marker.gameObject.SetActive(false);
			marker.Add<Animator>();
			return marker.transform;
		}

		static void SolarSystem(View view, Transform canvas)
		{
			Transform system = View("SolarSystemView", canvas);
			SolarSystemView solarSystemView = system.gameObject.AddComponent<SolarSystemView>();
			view.SolarSystemView = solarSystemView;
			solarSystemView.ui = new SolarSystemView.UI();

			// Body must run before the uiStar lines, because those lines parent to
			// soStar.ui.Render3D and Render2D, which Body creates.
			GameObject star = Host.Build.Go("Star", system);
			SOStar soStar = star.AddComponent<SOStar>();
			Body(soStar, "Star");
			soStar.uiStar = new SOStar.UIStar();
			soStar.uiStar.Renderer = Host.Build.Go<MeshRenderer>("Renderer", soStar.ui.Render3D);
			soStar.uiStar.Particles = Host.Build.Go<ParticleSystem>("Particles", soStar.ui.Render3D);
			soStar.uiStar.Halo = Host.Build.Go<SpriteRenderer>("Halo", soStar.ui.Render2D);
			// The star's light is parented to the star root rather than to Render3D.
			soStar.uiStar.Light = Host.Build.Go<Light>("Light", star.transform);
			solarSystemView.ui.Star = soStar;

			// The black hole starts inactive and gets the same Body layout as the star, plus a
			// violet-tinted light of its own.
			GameObject blackHole = Host.Build.Go("BlackHole", system, false);
			SpatialObject blackHoleObject = blackHole.AddComponent<SpatialObject>();
			Body(blackHoleObject, "BlackHole");
			Host.Build.Go<Light>("Light", blackHole.transform).color = new Color(0.5f, 0.3f, 0.8f, 1f);
			solarSystemView.ui.BlackHole = blackHoleObject;

			// SpatialObjects is an empty container that the solar system view fills at run time.
			solarSystemView.ui.SpatialObjects = Host.Build.Go("SpatialObjects", system).transform;

			// The spatial-object popup sits inside its own PopupPlace wrapper rather than directly
			// under the screen.
			Transform popupPlace = Host.Build.Go("PopupPlace", system).transform;
			PopupSpatialObject popup = Host.Build.Popup<PopupSpatialObject>("PopupSpatialObject", popupPlace);
			popup.LeftMarge = 20;
			popup.ui = new PopupSpatialObject.UI();
			popup.ui.SpaceObjectName = Host.Build.Label("Name", popup.transform);
			popup.ui.SpaceObjectDescription = Host.Build.Label("Description", popup.transform);
			// Infos groups the fuel, oxygen and hull pieces under one rect.
			popup.ui.Infos = Host.Build.Go("Infos", popup.transform).GetComponent<RectTransform>();
			Host.Build.Image("FuelIcon", popup.ui.Infos);
			popup.ui.TextFuel = Host.Build.Label("Fuel", popup.ui.Infos);
			Host.Build.Image("OxygenIcon", popup.ui.Infos);
			popup.ui.TextOxygen = Host.Build.Label("Oxygen", popup.ui.Infos);
			popup.ui.HullIcon = Host.Build.Image("HullIcon", popup.ui.Infos);
			popup.ui.HullWarning = Host.Build.Image("HullWarning", popup.ui.Infos);
			// The orbit button is stored as a RectTransform, while the other buttons in this file
			// are stored as transforms or Buttons.
			popup.ui.OrbitButton = Host.Build.Button("ButtonOrbit", popup.transform, "orbit").GetComponent<RectTransform>();
			solarSystemView.ui.PopupSpatialObject = popup;
		}

		/// <summary>
		/// Rect is read with GetComponent&lt;RectTransform&gt;, so the body's object must already
		/// carry one; otherwise Rect stays null. Render2D is an image keyed by the body name passed
		/// in ("Star" or "BlackHole").
		/// </summary>
		static void Body(SpatialObject body, string name)
		{
			body.ui = new SpatialObject.UI();
			body.ui.Rect = body.GetComponent<RectTransform>();
			body.ui.Selection = Host.Build.Go<Animator>("Selection", body.transform);
			body.ui.Render2D = Host.Build.Image("Render2D", body.transform, name).transform;
			body.ui.Render3D = Host.Build.Go("Render3D", body.transform).transform;
		}

		static void Adventure(View view, Transform canvas)
		{
			// The adventures open over the current view.
			Transform adventure = Host.Build.Go("AdventureView", canvas).transform;
			// This screen is made with Host.Build.Go rather than View, so it carries no
			// ViewConfiguration.
			AdventureView adventureView = adventure.gameObject.AddComponent<AdventureView>();
			view.AdventureView = adventureView;
			adventureView.ui = new AdventureView.UI();
			PopupAdventure popup = Host.Build.Popup<PopupAdventure>("PopupAdventure", adventure);
			popup.Text = Host.Build.Label("Text", popup.transform);
			popup.ui = new PopupAdventure.UI();
			popup.ui.Choices = Host.Build.Go("Choices", popup.transform).transform;
			adventureView.ui.PopupAdventure = popup;

			// The result-text popup reuses the PopupAdventure type with an empty UI object, and
			// PopupResultTextText points at the same Text as the popup's own Text field.
			PopupAdventure resultText = Host.Build.Popup<PopupAdventure>("PopupResultText", adventure);
			resultText.ui = new PopupAdventure.UI();
			resultText.Text = Host.Build.Label("Text", resultText.transform);
			Host.Build.Button("ButtonContinue", resultText.transform, "continue");
			adventureView.ui.PopupResultText = resultText;
			adventureView.ui.PopupResultTextText = resultText.Text;

			Popup values = Host.Build.Popup<Popup>("PopupResultValues", adventure);
			// Result values are laid out into the Values rect at run time, and the popup is closed
			// by its ButtonClose.
			adventureView.ui.PopupResultValuePanel = Host.Build.Go("Values", values.transform).GetComponent<RectTransform>();
			Host.Build.Button("ButtonClose", values.transform, "close");
			adventureView.ui.PopupResultValues = values;
		}

		static void Orbits(View view, Transform canvas)
		{
			// The star and black-hole orbit screens expose their ViewConfiguration on View, while
			// OrbitalView is stored as a transform and holds the rocky, gas and garden subviews.
			Transform star = View("OrbitalStarView", canvas);
			view.OrbitalStarView = star.GetComponent<ViewConfiguration>();
			OrbitalViewStar orbitalStar = star.gameObject.AddComponent<OrbitalViewStar>();
			orbitalStar.ui = new OrbitalViewStar.UI();
			orbitalStar.ui.Panel = Host.Build.Panel("Panel", star);
			orbitalStar.ui.ButtonScan = Host.Build.Button("ButtonScan", orbitalStar.ui.Panel.transform, "scan").transform;
			orbitalStar.ui.ButtonProbe = Host.Build.Button("ButtonProbe", orbitalStar.ui.Panel.transform, "probe").transform;
			orbitalStar.ui.ButtonDeathSeed = Host.Build.Button("ButtonDeathSeed", orbitalStar.ui.Panel.transform, "deathSeed").transform;

			Transform blackHole = View("OrbitalBlackHoleView", canvas);
			view.OrbitalBlackHoleView = blackHole.GetComponent<ViewConfiguration>();
			OrbitalViewBlackHole orbitalBlackHole = blackHole.gameObject.AddComponent<OrbitalViewBlackHole>();
			orbitalBlackHole.ui = new OrbitalViewBlackHole.UI();
			orbitalBlackHole.ui.Panel = Host.Build.Panel("Panel", blackHole);
			orbitalBlackHole.ui.ButtonWormhole = Host.Build.Button("ButtonWormhole", orbitalBlackHole.ui.Panel.transform, "wormhole").transform;

			Transform orbital = View("OrbitalView", canvas);
			view.OrbitalView = orbital;
			Host.Build.Go<Light>("FrontLight", orbital);
			Host.Build.Go<Light>("BackLight", orbital);

			// The rocky, gas and garden subviews are created inactive under OrbitalView, which
			// also holds the shared front and back lights.
			GameObject rocky = Host.Build.Go("OrbitalRockyView", orbital, false);
			view.OrbitalRockyView = rocky.transform;
			OrbitalViewRocky orbitalRocky = rocky.AddComponent<OrbitalViewRocky>();
			orbitalRocky.ui = new OrbitalViewRocky.UI();
			orbitalRocky.ui.Panel = Host.Build.Panel("Panel", rocky.transform);
			orbitalRocky.ui.ButtonScan = Host.Build.Button("ButtonScan", orbitalRocky.ui.Panel.transform, "scan").transform;
			orbitalRocky.ui.ButtonLifeSeed = Host.Build.Button("ButtonLifeSeed", orbitalRocky.ui.Panel.transform, "lifeSeed").transform;
			Host.Build.Button("ButtonLand", orbitalRocky.ui.Panel.transform, "land");
			// The planet surface object comes from Planet, which must already have run.
			orbitalRocky.ui.PlanetAnimator = view.PlanetSurface.gameObject.AddComponent<Animator>();
			// The rocky landing popup has no hull text field to fill, so its hull output is
			// discarded.
			PopupLand rockyLanding = LandingPopup(rocky.transform, out orbitalRocky.ui.FuelText, out _);
			orbitalRocky.ui.PopupLanding = rockyLanding;

			GameObject gas = Host.Build.Go("OrbitalGasView", orbital, false);
			view.OrbitalGasView = gas.transform;
			OrbitalViewGas orbitalGas = gas.AddComponent<OrbitalViewGas>();
			orbitalGas.ui = new OrbitalViewGas.UI();
			orbitalGas.ui.Panel = Host.Build.Panel("Panel", gas.transform);
			orbitalGas.ui.ButtonScan = Host.Build.Button("ButtonScan", orbitalGas.ui.Panel.transform, "scan").transform;
			Host.Build.Button("ButtonProbe", orbitalGas.ui.Panel.transform, "probe");

			GameObject garden = Host.Build.Go("OrbitalGardenView", orbital, false);
			view.OrbitalGardenView = garden.transform;
			OrbitalViewGarden orbitalGarden = garden.AddComponent<OrbitalViewGarden>();
			orbitalGarden.ui = new OrbitalViewGarden.UI();
			orbitalGarden.ui.Panel = Host.Build.Panel("Panel", garden.transform);
			orbitalGarden.ui.ButtonScan = Host.Build.Button("ButtonScan", orbitalGarden.ui.Panel.transform, "scan").transform;
			Host.Build.Button("ButtonLand", orbitalGarden.ui.Panel.transform, "land");
			orbitalGarden.ui.PopupLanding = LandingPopup(garden.transform, out orbitalGarden.ui.FuelText, out orbitalGarden.ui.HullText);
			// Each landing popup gets both the rocky and the garden panels. This cross-wiring can
			// only happen here, because the garden panel did not exist until its subview was built
			// just above.
			rockyLanding.ui.PanelRocky = orbitalRocky.ui.Panel;
			rockyLanding.ui.PanelGarden = orbitalGarden.ui.Panel;
			((PopupLand)orbitalGarden.ui.PopupLanding).ui.PanelRocky = orbitalRocky.ui.Panel;
			((PopupLand)orbitalGarden.ui.PopupLanding).ui.PanelGarden = orbitalGarden.ui.Panel;

			// The station screen holds only a label keyed "station" on top of its
			// SpaceStationView.
			Transform station = View("SpaceStationView", canvas);
			view.SpaceStationView = station;
			station.gameObject.AddComponent<SpaceStationView>();
			Host.Build.Label("Text", station, "station");
		}

		/// <summary>
		/// Returns the landing popup with its fuel label through fuel. The hull output is the same
		/// Text as popup.ui.HullText, so both names refer to one label.
		/// </summary>
		static PopupLand LandingPopup(Transform parent, out Text fuel, out Text hull)
		{
			PopupLand popup = Host.Build.Popup<PopupLand>("PopupLanding", parent);
			popup.ui = new PopupLand.UI();
			Host.Build.Image("FuelIcon", popup.transform);
			fuel = Host.Build.Label("Fuel", popup.transform);
			popup.ui.HullIcon = Host.Build.Image("HullIcon", popup.transform);
			popup.ui.HullText = Host.Build.Label("Hull", popup.transform);
			hull = popup.ui.HullText;
			Host.Build.Button("ButtonLand", popup.transform, "land");
			Host.Build.Button("ButtonCancel", popup.transform, "cancel");
			return popup;
		}

		/// <summary>
		/// Both landing screens get a Panel that is assigned to their ViewConfiguration, and each
		/// holds one drill button.
		/// </summary>
		static void Landing(View view, Transform canvas)
		{
			view.LandView = View("LandView", canvas);
			Panel land = Host.Build.Panel("Panel", view.LandView);
			view.LandView.GetComponent<ViewConfiguration>().Panel = land;
			Host.Build.Button("ButtonDrill", land.transform, "drill");
			view.GardenPlanetView = View("GardenPlanetView", canvas);
			Panel garden = Host.Build.Panel("Panel", view.GardenPlanetView);
			view.GardenPlanetView.GetComponent<ViewConfiguration>().Panel = garden;
			Host.Build.Button("ButtonDrill", garden.transform, "drill");
		}

		static void AbandonedShip(View view, Transform canvas)
		{
			Transform abandoned = View("AbandonedSpaceShipView", canvas);
			AbandonedSpaceShipView abandonedView = abandoned.gameObject.AddComponent<AbandonedSpaceShipView>();
			view.AbandonedSpaceShipView = abandonedView;
			abandonedView.ui = new AbandonedSpaceShipView.UI();
			abandonedView.ui.Animator = abandoned.gameObject.AddComponent<Animator>();
			// The other ship gets both a container and a separate sprite object whose transform
			// serves as its position placeholder.
			abandonedView.ui.OtherSpaceShipPlaceHolder = Host.Build.Go("OtherSpaceShip", abandoned).transform;
			abandonedView.ui.OtherSpaceShipPlaceHolderPosition = Host.Build.Go<SpriteRenderer>("OtherMiniSpaceShip", abandoned).transform;
			abandonedView.ui.SpecsSpaceShip = Specs("SpecsSpaceShip", abandoned);
			abandonedView.ui.SpecsOtherSpaceShip = Specs("SpecsOtherSpaceShip", abandoned);
			abandonedView.ui.SpaceShipCargoPlaceHolder = Host.Build.Go("PlayerCargo", abandoned).transform;
			// Only PanelButtons starts visible; PanelCargoButtons is created inactive, so the
			// transfer, dismantle and back buttons stay hidden at first.
			abandonedView.ui.PanelButtons = Host.Build.Panel("PanelButtons", abandoned);
			abandonedView.ui.ButtonTakeOver = Host.Build.Button("ButtonTakeOver", abandonedView.ui.PanelButtons.transform, "takeOver").transform;
			abandonedView.ui.ButtonShowCargo = Host.Build.Button("ButtonShowCargo", abandonedView.ui.PanelButtons.transform, "cargo").transform;
			abandonedView.ui.PanelCargoButtons = Host.Build.Panel("PanelCargoButtons", abandoned, false);
			Host.Build.Button("ButtonTransferToOther", abandonedView.ui.PanelCargoButtons.transform, "transferToOther");
			Host.Build.Button("ButtonTransferToPlayer", abandonedView.ui.PanelCargoButtons.transform, "transferToPlayer");
			Host.Build.Button("ButtonDismantle", abandonedView.ui.PanelCargoButtons.transform, "dismantle");
			Host.Build.Button("ButtonBack", abandonedView.ui.PanelCargoButtons.transform, "back");
			// The boarding popup takes its text from the "boardText" key and answers through yes
			// and no buttons.
			abandonedView.ui.PopupBoard = Host.Build.Popup<Popup>("PopupBoard", abandoned, "boardText");
			Host.Build.Button("ButtonYes", abandonedView.ui.PopupBoard.transform, "yes");
			Host.Build.Button("ButtonNo", abandonedView.ui.PopupBoard.transform, "no");
		}

		/// <summary>The three 10-segment bars: each child 0 is the label, 1 to 10 the segments.</summary>
		static Specs Specs(string name, Transform parent)
		{
			Specs specs = Host.Build.Go<Specs>(name, parent);
			foreach (string bar in new[] { "Power", "Ecosystem", "Resistance" })
			{
				// Each bar is named after its entry. Its label key is the lower-cased name, for
				// example "Resistance" gives "resistance", and its segments are named Segment1 to
				// Segment10.
				Transform t = Host.Build.Go(bar, specs.transform).transform;
				Host.Build.Label("Label", t, bar.ToLower() == "power" ? "power" : bar.ToLower());
				for (int i = 1; i <= 10; i++)
				{
					Host.Build.Image("Segment" + i, t, "Segment");
				}
			}
			return specs;
		}

		static void ResourceFound(View view, Transform canvas)
		{
			Transform found = View("ResourceFoundView", canvas);
			ResourceFoundView foundView = found.gameObject.AddComponent<ResourceFoundView>();
			view.ResourceFoundView = foundView;
			foundView.ui = new ResourceFoundView.UI();
			foundView.ui.Animator = found.gameObject.AddComponent<Animator>();
			// The hide clip ends by going back to the body's view.
			foundView.ui.Animator.AddClipEvent("ResourceFound_Hide", 0.5f, a => a.SendMessage("ChangeViewExtern"));
			// The probe slots start hidden, while the six found-slot prefabs below are laid out at
			// once.
			foundView.ui.ProbeSlots = Host.Build.Go("ProbeSlots", found, false).transform;
			foundView.ui.EmptySlots = Host.Build.Go("EmptySlots", found).transform;
			// The six slots form a 3-by-2 grid. Column is i % 3 and row is i / 3, so i = 4 gives
			// (1, 1) and i = 5 gives (2, 1).
			for (int i = 0; i < 6; i++)
			{
				EmptySlot slot = Host.Build.Go<EmptySlot>("FoundSlot" + i, foundView.ui.EmptySlots);
				slot.IndexX = i % 3;
				slot.IndexY = i / 3;
				slot.IsPrefab = true;
			}
			foundView.ui.PanelButton = Host.Build.Panel("PanelButton", found, false);
			// The action button gets a null text key and its Text is kept, so its caption can be
			// set at run time.
			Button action = Host.Build.Button("ButtonAction", foundView.ui.PanelButton.transform, null);
			// The lookup includes inactive children and takes index 0. Host.Build.Button must
			// therefore give the button at least one Text child, or this throws.
			foundView.ui.TextActionButton = action.GetComponentsInChildren<Text>(true)[0];
			Host.Build.Button("ButtonClose", foundView.ui.PanelButton.transform, "close");
		}

		static void SpaceShipScreen(View view, Transform canvas)
		{
			Transform ship = View("SpaceShipView", canvas);
			SpaceShipView shipView = ship.gameObject.AddComponent<SpaceShipView>();
			view.SpaceShipView = shipView;
			shipView.ui = new SpaceShipView.UI();
			shipView.ui.Animator = ship.gameObject.AddComponent<Animator>();
			shipView.ui.SpaceShipPlaceHolder = Host.Build.Go("SpaceShip", ship).transform;
			shipView.ui.Specs = Specs("Specs", ship);
			// The same Specs object is reachable both from the spaceship view and from
			// View.SpaceShipSpecsView.
			view.SpaceShipSpecsView = shipView.ui.Specs.transform;
			shipView.ui.BackButton = Host.Build.Button("ButtonBack", ship, "back").transform;
		}

		static void ProbeAndDrill(View view, Transform canvas)
		{
			// Probe and drill screens are built with Host.Build.Go, not View, so neither carries a
			// ViewConfiguration.
			GameObject probe = Host.Build.Go("ProbeView", canvas);
			ProbeView probeView = probe.AddComponent<ProbeView>();
			view.ProbeView = probeView;
			probeView.PopupProbe = DepthPopup<PopupProbe>("PopupProbe", probe.transform, "probe");
			// The depth label listener is registered after the popup's own Slider_ValueChanged,
			// which DepthPopup already attached, so both run on each slider change.
			TextChanged depth = probeView.PopupProbe.ui.Slider.Add<TextChanged>();
			depth._textPublic = Host.Build.Label("Depth", probeView.PopupProbe.transform);
			probeView.PopupProbe.ui.Slider.onValueChanged.AddListener(depth.OnTextChanged);

			GameObject drill = Host.Build.Go("DrillView", canvas);
			DrillView drillView = drill.AddComponent<DrillView>();
			view.DrillView = drillView;
			drillView.ui = new DrillView.UI();
			drillView.ui.PopupDrill = DepthPopup<PopupDrill>("PopupDrill", drill.transform, "drill");
		}

		/// <summary>
		/// The constraint requires PopupProbe to derive from PopupDrill, so both popups share
		/// PopupDrill.UI and this single layout.
		/// </summary>
		static T DepthPopup<T>(string name, Transform parent, string actionKey) where T : PopupDrill
		{
			T popup = Host.Build.Popup<T>(name, parent);
			popup.ui = new PopupDrill.UI();
			popup.ui.Description = Host.Build.Label("Description", popup.transform);
			popup.ui.Slider = Host.Build.Go<Slider>("Slider", popup.transform);
			// The slider holds whole numbers from its default minimum of 0 up to 10. maxValue is
			// set before value because a Slider's default maximum of 1 would clamp a value of 5
			// down to 1.
			popup.ui.Slider.wholeNumbers = true;
			popup.ui.Slider.maxValue = 10;
			popup.ui.Slider.value = 5;
			// The handler is attached after the starting value is set, so setting that value does
			// not invoke Slider_ValueChanged.
			popup.ui.Slider.onValueChanged.AddListener(popup.Slider_ValueChanged);
			popup.ui.SlideBar = Host.Build.Image("SlideBar", popup.ui.Slider.transform);
			Host.Build.Image("FuelIcon", popup.transform);
			popup.ui.FuelText = Host.Build.Label("Fuel", popup.transform);
			// The subtract and add buttons take a null text key, unlike the action and cancel
			// buttons.
			Host.Build.Button("ButtonSubtract", popup.transform, null);
			Host.Build.Button("ButtonAdd", popup.transform, null);
			Host.Build.Button("ButtonAction", popup.transform, actionKey);
			Host.Build.Button("ButtonCancel", popup.transform, "cancel");
			return popup;
		}

		/// <summary>
		/// Keys derive from the resource type; Fuel, for example, gives the label key "fuel" and
		/// the icon key "FuelIcon". textValues is made under parent, not under the gauge, so
		/// "GaugeFuelTextValues" is a sibling of "GaugeFuel".
		/// </summary>
		static Gauge Gauge(string name, Transform parent, SpaceShipResourceType type, out Text label, out Image icon, out Image background, out Transform textValues)
		{
			Gauge gauge = Host.Build.Go<Gauge>(name, parent);
			gauge.SpaceShipResourceType = type;
			gauge.ui = new Gauge.UI();
			gauge.ui.Animator = gauge.Add<Animator>();
			label = Host.Build.Label("Label", gauge.transform, type.ToString().ToLower());
			icon = Host.Build.Image("Icon", gauge.transform, type + "Icon");
			background = Host.Build.Image("Background", gauge.transform, "GaugeBackground");
			gauge.ui.PercentageBarImage = Host.Build.Image("Bar", background.transform, "GaugeBar");
			gauge.ui.PercentageBar = gauge.ui.PercentageBarImage.GetComponent<RectTransform>();
			// The fill bar starts at 66 by 10 units inside the background image.
			gauge.ui.PercentageBar.sizeDelta = new Vector2(66, 10);
			gauge.ui.Text = Host.Build.Label("Value", gauge.transform);
			textValues = Host.Build.Go(name + "TextValues", parent).transform;
			return gauge;
		}

		static void Hud(View view, Transform canvas)
		{
			GameObject hud = Host.Build.Go("HUD", canvas);
			MainView mainView = hud.AddComponent<MainView>();
			view.MainView = mainView;
			MainView.UI ui = new MainView.UI();
			mainView.ui = ui;
			ui.CanvasGroup = hud.AddComponent<CanvasGroup>();

			// The three main buttons each get an Animator stored on MainView.UI, alongside the
			// Button references kept on View.
			view.MainButtons = Host.Build.Go("MainButtons", hud.transform).transform;
			view.GalaxyButton = Host.Build.Button("ButtonGalaxy", view.MainButtons, "galaxy");
			ui.GalaxyButtonAnimator = view.GalaxyButton.Add<Animator>();
			view.SolarSystemButton = Host.Build.Button("ButtonSolarSystem", view.MainButtons, "solarSystem");
			ui.SolarStemButtonAnimator = view.SolarSystemButton.Add<Animator>();
			view.SpaceShipButton = Host.Build.Button("ButtonSpaceShip", view.MainButtons, "spaceShip");
			ui.SpaceShipButtonAnimator = view.SpaceShipButton.Add<Animator>();

			view.Gauges = Host.Build.Go("Gauges", hud.transform).transform;
			// The out arguments write straight into fields of ui and view, so one call fills the
			// gauge's label, icon, background and text-values slots.
			view.GaugeFuel = Gauge("GaugeFuel", view.Gauges, SpaceShipResourceType.Fuel, out ui.FuelText, out ui.FuelIcon, out ui.FuelPercentageBackground, out view.GaugeFuelTextValues);
			ui.FuelValue = view.GaugeFuel.ui.Text;
			view.GaugeOxygen = Gauge("GaugeOxygen", view.Gauges, SpaceShipResourceType.Oxygen, out ui.OxygenText, out ui.OxygenIcon, out ui.OxygenPercentageBackground, out view.GaugeOxygenTextValues);
			ui.OxygenValue = view.GaugeOxygen.ui.Text;
			view.GaugeHull = Gauge("GaugeHull", view.Gauges, SpaceShipResourceType.Hull, out ui.HullText, out ui.HullIcon, out ui.HullPercentageBackground, out view.GaugeHullTextValues);
			ui.HullValue = view.GaugeHull.ui.Text;

			ui.WarningIcon = Host.Build.Image("WarningIcon", hud.transform).transform;
			ui.WarningIcon.gameObject.SetActive(false);
			ui.PauseButton = Host.Build.Button("ButtonPause", hud.transform, "pause").transform;
			// The debug button is a PressButton bound to the D key instead of a Host.Build.Button,
			// and clicking it calls ShowDebugPopup. Popups later lists it for PC exclusion.
			GameObject debugButton = Host.Build.Go("ButtonDebug", hud.transform);
			ui.DebugButton = debugButton.AddComponent<PressButton>();
			ui.DebugButton.Key = KeyCode.D;
			ui.DebugButton.onClick.AddListener(mainView.ShowDebugPopup);
			Host.Build.Label("Label", debugButton.transform, "debug");
			Text progress = Host.Build.Label("ProgressSaved", hud.transform, "progressSaved");
			// The progress label starts fully transparent and only becomes visible through its
			// Animator.
			progress.color = new Color(1, 1, 1, 0);
			ui.ProgressSaved = progress.Add<Animator>();

			GameObject tutorial = Host.Build.Go("TutorialView", hud.transform);
			// The tutorial screen lives inside the HUD and keeps a reference to its text label.
			tutorial.AddComponent<TutorialView>().Text = Host.Build.Label("Text", tutorial.transform);
			Host.Build.Button("ButtonNext", tutorial.transform, "continue");
		}

		static void Popups(View view, Transform canvas)
		{
			// This reads the MainView UI that Hud created, so Hud must have run first.
			MainView.UI ui = view.MainView.ui;
			Transform popups = Host.Build.Go("Popups", canvas).transform;

			ui.PausePanel = Host.Build.Popup<Popup>("PausePanel", popups);
			Host.Build.Button("ButtonResume", ui.PausePanel.transform, "resume");
			Host.Build.Button("ButtonOptions", ui.PausePanel.transform, "options");
			ui.PauseGiveUpButton = Host.Build.Button("ButtonGiveUp", ui.PausePanel.transform, "giveUp");
			Host.Build.Button("ButtonMainMenu", ui.PausePanel.transform, "mainMenu");
			Host.Build.Button("ButtonForum", ui.PausePanel.transform, "forum");
			Host.Build.Button("ButtonQuit", ui.PausePanel.transform, "quit");
			// The build-number label is left without a text key so it can be filled at run time.
			ui.NumeroBuild = Host.Build.Label("Version", ui.PausePanel.transform);

			PopupOptions options = Host.Build.Popup<PopupOptions>("PopupOptions", popups);
			options.ui = new PopupOptions.UI();
			options.ui.Music = Host.Build.Go<Toggle>("ToggleMusic", options.transform);
			Host.Build.Label("Label", options.ui.Music.transform, "music");
			options.ui.Sound = Host.Build.Go<Toggle>("ToggleSound", options.transform);
			Host.Build.Label("Label", options.ui.Sound.transform, "sound");
			options.ui.Language = Host.Build.Label("Language", options.transform);
			Host.Build.Button("ButtonClose", options.transform, "close");
			ui.PopupOptions = options;

			ui.PopupEnd = Host.Build.Popup<Popup>("PopupEnd", popups);
			ui.EndOfAdventureTitle = Host.Build.Label("Title", ui.PopupEnd.transform);
			ui.EndOfAdventureText = Host.Build.Label("Text", ui.PopupEnd.transform);
			Host.Build.Button("ButtonContinue", ui.PopupEnd.transform, "continue");
			// The end-of-demo popup gets only its text key and no buttons here. The embryo popups
			// each get one ok button.
			ui.PopupEndOfDemo = Host.Build.Popup<Popup>("PopupEndOfDemo", popups, "endOfDemo");
			ui.PopupViableEmbryo = Host.Build.Popup<Popup>("PopupViableEmbryo", popups, "viableEmbryo");
			Host.Build.Button("ButtonOk", ui.PopupViableEmbryo.transform, "ok");
			ui.PopupUnviableEmbryo = Host.Build.Popup<Popup>("PopupUnviableEmbryo", popups, "unviableEmbryo");
			Host.Build.Button("ButtonOk", ui.PopupUnviableEmbryo.transform, "ok");

			view.PopupConfirm = Host.Build.Popup<PopupConfirm>("PopupConfirm", popups);
			view.PopupConfirm.Text = Host.Build.Label("Text", view.PopupConfirm.transform);
			Host.Build.Button("ButtonYes", view.PopupConfirm.transform, "yes");
			Host.Build.Button("ButtonNo", view.PopupConfirm.transform, "no");

			view.PopupLastChance = Host.Build.Popup<Popup>("PopupLastChance", popups, "lastChanceText");
			Host.Build.Button("ButtonOk", view.PopupLastChance.transform, "lastChance");

			view.PopupDebug = Host.Build.Popup<Popup>("PopupDebug", popups, "debug");
			Host.Build.Button("ButtonClose", view.PopupDebug.transform, "close");

			view.PopupTechnology = TechnologyPopup(popups);
			view.PopupTechnologyOptions = TechnologyOptionsPopup(popups);

			PopupSplitOrDrop splitOrDrop = Host.Build.Popup<PopupSplitOrDrop>("PopupSplitOrDrop", popups);
			// Both split popups build their resource item from the shared GameAssets prefab
			// helper.
			GameAssets.ResourceItemPrefab("ResourceItem", splitOrDrop.transform);
			Host.Build.Label("ResourceType", splitOrDrop.transform);
			Host.Build.Label("Description", splitOrDrop.transform);
			splitOrDrop.SplitButton = Host.Build.Button("ButtonSplit", splitOrDrop.transform, "split").transform;
			Host.Build.Button("ButtonDrop", splitOrDrop.transform, "drop");
			view.PopupSplitOrDrop = splitOrDrop;

			PopupSplit split = Host.Build.Popup<PopupSplit>("PopupSplit", popups);
			// The split popup is reached through PopupSplitOrDrop rather than from View.
			splitOrDrop.PopupSplit = split;
			GameAssets.ResourceItemPrefab("ResourceItem", split.transform);
			Host.Build.Label("Description", split.transform);
			Host.Build.Button("ButtonSubtract", split.transform, null);
			Host.Build.Button("ButtonAdd", split.transform, null);
			Host.Build.Button("ButtonOk", split.transform, "ok");

			PopupRepairSlot repair = Host.Build.Popup<PopupRepairSlot>("PopupRepairSlot", popups);
			repair.ui = new PopupRepairSlot.UI();
			repair.ui.RepairButton = Host.Build.Button("ButtonRepair", repair.transform, "repair");
			repair.ui.RepairButtonIcon = Host.Build.Image("Icon", repair.ui.RepairButton.transform);
			Host.Build.Button("ButtonCancel", repair.transform, "cancel");
			view.PopupRepairSlot = repair;

			// The platform exclusions of the scene: the forum is a desktop button, the debug button
			// and the leaderboard are left out only when forced.
			ExcludeOnMobile mobile = popups.gameObject.AddComponent<ExcludeOnMobile>();
			// Find looks the buttons up by name, so "ButtonForum" and "ButtonQuit" must match the
			// names given on the pause panel above, or .gameObject throws on a null result.
			mobile.BehavoursToExclude = new MonoBehaviour[0];
			mobile.GameObjectsToExclude = new[] { ui.PausePanel.transform.Find("ButtonForum").gameObject };
			ExcludeOnPC pc = popups.gameObject.AddComponent<ExcludeOnPC>();
			pc.mode = ExcludeOnPC.PcModes.Classic;
			pc.BehavoursToExclude = new MonoBehaviour[] { ui.DebugButton };
			pc.GameObjectsToExclude = new GameObject[0];
			ExcludeOnWinStore winStore = popups.gameObject.AddComponent<ExcludeOnWinStore>();
			winStore.BehavoursToExclude = new MonoBehaviour[0];
			winStore.GameObjectsToExclude = new[] { ui.PausePanel.transform.Find("ButtonQuit").gameObject };

			// The modal panel starts inactive and holds a single Dim image.
			view.ModalPanelPopup = Host.Build.Panel("ModalPanelPopup", canvas, false);
			Host.Build.Image("Dim", view.ModalPanelPopup.transform);

			// Fade-to-black starts inactive and stores its own Animator.
			FadeToBlack fade = Host.Build.Go<FadeToBlack>("FadeToBlack", canvas, false);
			fade.Animator = fade.Add<Animator>();
			view.FadeToBlack = fade;
		}

		/// <summary>
		/// The scrollable grid adapts its height through AdaptScrollRect, capped at 600 on computer
		/// and 800 on mobile. The technology bar list starts empty and is filled at run time.
		/// </summary>
		static PopupTechnology TechnologyPopup(Transform parent)
		{
			PopupTechnology popup = Host.Build.Popup<PopupTechnology>("PopupTechnology", parent);
			popup.ui = new PopupTechnology.UI();
			popup.ui.TechnologyBar = new List<TechnologyBar>();
			GameObject scroll = Host.Build.Go("Scroll", popup.transform);
			scroll.AddComponent<LayoutElement>();
			popup.ui.Panel = Host.Build.Go("Panel", scroll.transform).transform;
			popup.ui.PanelRectTransform = popup.ui.Panel.GetComponent<RectTransform>();
			popup.ui.GridLayout = popup.ui.Panel.gameObject.AddComponent<GridLayoutGroup>();
			popup.ui.Scrollbar = Host.Build.Go<Scrollbar>("Scrollbar", popup.transform);
			popup.ui.AdaptScrollRect = scroll.AddComponent<AdaptScrollRect>();
			popup.ui.AdaptScrollRect.Scrollbar = popup.ui.Scrollbar;
			popup.ui.AdaptScrollRect.MaxHeightComputer = 600;
			popup.ui.AdaptScrollRect.MaxHeightMobile = 800;
			Host.Build.Button("ButtonClose", popup.transform, "close");
			return popup;
		}

		/// <summary>
		/// The popup is made of stacked panels: name and icon, state, required, upgrade,
		/// description, then an options group with scavenge, repair and omega-repair sections.
		/// </summary>
		static PopupTechnologyOptions TechnologyOptionsPopup(Transform parent)
		{
			PopupTechnologyOptions popup = Host.Build.Popup<PopupTechnologyOptions>("PopupTechnologyOptions", parent);
			PopupTechnologyOptions.UI ui = new PopupTechnologyOptions.UI();
			popup.ui = ui;
			ui.RecPopup = popup.GetComponent<RectTransform>();
			ui.PanelNameIcon = Host.Build.Go("PanelName", popup.transform).GetComponent<RectTransform>();
			ui.Icon = Host.Build.Image("Icon", ui.PanelNameIcon);
			ui.Name = Host.Build.Label("Name", ui.PanelNameIcon);
			ui.PanelState = Host.Build.Go("PanelState", popup.transform).GetComponent<RectTransform>();
			ui.State = Host.Build.Label("State", ui.PanelState);
			ui.PanelRequired = Host.Build.Go("PanelRequired", popup.transform).GetComponent<RectTransform>();
			ui.IconRequired = Host.Build.Image("Icon", ui.PanelRequired);
			ui.Required = Host.Build.Label("Required", ui.PanelRequired);
			ui.PanelUpgrade = Host.Build.Go("PanelUpgrade", popup.transform).GetComponent<RectTransform>();
			ui.Upgrade = Host.Build.Label("Upgrade", ui.PanelUpgrade);
			ui.RecDescription = Host.Build.Go("PanelDescription", popup.transform).GetComponent<RectTransform>();
			ui.Description = Host.Build.Label("Description", ui.RecDescription);
			ui.PanelOptions = Host.Build.Go("PanelOptions", popup.transform).transform;
			Transform scavenge = Host.Build.Go("PanelScavenge", ui.PanelOptions).transform;
			Host.Build.Button("ButtonScavenge", scavenge, "scavenge");
			ui.PanelRepair = Host.Build.Go("PanelRepair", ui.PanelOptions).GetComponent<RectTransform>();
			ui.RepareButton = Host.Build.Button("ButtonRepair", ui.PanelRepair, "repair");
			ui.PanelRepairOmega = Host.Build.Go("PanelRepairOmega", ui.PanelOptions).GetComponent<RectTransform>();
			ui.RepareWithOmegaButton = Host.Build.Button("ButtonRepairOmega", ui.PanelRepairOmega, "repairWithOmega");
			ui.ResourceQuantitiesRepairOmega = Host.Build.Image("Omega", ui.PanelRepairOmega);
			// Indexes 0 and 1 are written directly, so the four arrays in
			// PopupTechnologyOptions.UI must already exist with at least two entries each, or
			// these assignments throw.
			for (int i = 0; i < 2; i++)
			{
				ui.ResourceQuantitiesScavenge[i] = Host.Build.Image("Scavenge" + i, scavenge);
				ui.QuantitiesTextScavenge[i] = Host.Build.Label("Quantity", ui.ResourceQuantitiesScavenge[i].transform);
				ui.ResourceQuantitiesRepair[i] = Host.Build.Image("Repair" + i, ui.PanelRepair);
				ui.QuantitiesTextRepair[i] = Host.Build.Label("Quantity", ui.ResourceQuantitiesRepair[i].transform);
			}
			Host.Build.Button("ButtonClose", popup.transform, "close");
			return popup;
		}
	}
}
