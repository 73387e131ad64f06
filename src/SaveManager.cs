/*
 * Restores and saves a game. On scene start, Start decides whether a saved game can be continued,
 * and LoadGame then takes one of three paths: restore from an embryo file, load the standard save,
 * or seed and generate a new galaxy. A save is an XML tree with a Root element holding Player,
 * Stars and SpaceShip. SaveGame builds that tree in memory and EncryptFile writes it, encrypted
 * with Rijndael, into a folder chosen per platform; loading runs the reverse path through
 * DecryptFile and UXmlDocument. Order matters throughout: the saved seed goes into
 * UnityEngine.Random before CreateGalaxy runs, and only then does the star loop look saved stars
 * up by Index. An embryo restore calls the standard loader in partial mode to rebuild the galaxy,
 * then reads player state and the ship from the embryo file, and ends by writing the standard
 * save.
 */
using Assets.Code.Model.AlienModel;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Assets.Code.Model;
using Assets.Code.Utils;
using Assets.Code.Model.SolarSystem;

/// <summary>
/// A scene component reached through the static Instance; it holds no save data of its own between
/// calls, since every load and save rebuilds its XML document from scratch.
/// </summary>
public class SaveManager : MonoBehaviour {

	/// <summary>
	/// The default file name used by saving, loading, the existence check and deletion; an embryo
	/// restore passes its own file name to LoadEmbryoGame instead.
	/// </summary>
	public const string STD_FILE_NAME = "outthereomega.sav";

    /// <summary>
    /// Set in OnEnable, so it stays null until a SaveManager component has been enabled.
    /// </summary>
    public static SaveManager Instance;

    void OnEnable()
    {
        // Each enable overwrites the reference, so if several instances exist, the one enabled
        // most recently is the one used.
        Instance = this;
    }

	// Use this for initialization
	void Start () {
		// The game starts once the scene's objects are enabled: a saved game is continued when there is one.
		GameplayManager.Instance.Player.IsLoadingGame &= ExistSaveFilePath();
		// The line above left IsLoadingGame true only if it was already true and the standard save
		// exists, so LoadGame builds a new galaxy unless a save can be read or an embryo restore
		// is pending.
		LoadGame();
	}

    /// <summary>
    /// Picks a start path. A pending embryo restore wins over IsLoadingGame: with EmbryoToRestaure
    /// set and IsLoadingGame false, the embryo is still loaded and the flag is turned on first.
    /// Otherwise a standard save is loaded when the flag is set, and a new galaxy is created when
    /// it is not. Colour correction is applied after every path.
    /// </summary>
    public void LoadGame()
    {
        // Same test as !string.IsNullOrEmpty: a null or empty value falls through to the other two
        // paths.
        if (GameplayManager.Instance.Player.EmbryoToRestaure != null && GameplayManager.Instance.Player.EmbryoToRestaure != string.Empty)
        {
            // Marks the session as a loaded game before any file is read, so later reads of the
            // flag see a load even though this path was taken on an embryo request.
            GameplayManager.Instance.Player.IsLoadingGame = true;

			string dest = GameplayManager.Instance.Player.EmbryoToRestaure;
            // Clears the request before loading, so the embryo is restored only once; a later
            // LoadGame call will take one of the other paths.
            GameplayManager.Instance.Player.EmbryoToRestaure = null;
			// LoadEmbryoGame ends by calling SaveGame, so after this line the standard save file
			// holds the restored embryo game.
			LoadEmbryoGame (dest);

            // Runs only after the embryo load has returned, so the viable-embryo screen comes
            // after the galaxy and ship are rebuilt.
            MainView.Instance.ShowViableEmbryo();
        }
        else 
        if (GameplayManager.Instance.Player.IsLoadingGame)
        {
            LoadSavedGame();
        }
        else
		{
			// The current Unity seed is stored on the player so that SaveGame writes it out and a
			// later LoadSavedGame can feed it back in before CreateGalaxy.
			GameplayManager.Instance.Player.Seed = UnityEngine.Random.seed;
			// Writing the seed back resets the generator to the stored value, so the new galaxy is
			// generated from exactly the state that a reload will reproduce.
			UnityEngine.Random.seed = GameplayManager.Instance.Player.Seed;

            // Creation must come before InitGame; both load paths also end with InitGame once the
            // galaxy exists.
            View.Instance.GalaxyView.CreateGalaxy();
            View.Instance.GalaxyView.InitGame();
        }

        // Reached by all three branches, after the galaxy has been built.
        View.Instance.SolarSystemView.ApplyColorCorrection();
    }


    /// <summary>
    /// Joins the folder and the name by plain string concatenation, which works because every path
    /// returned by GetSavePath ends with a slash; with no argument it checks the standard save.
    /// </summary>
    public bool ExistSaveFilePath( string file = STD_FILE_NAME)
    {
        return File.Exists(GetSavePath() + file);
    }

    /// <summary>
    /// Returns the folder for save files, ending in a separator so a file name can be appended
    /// directly. Mobile players use Unity's persistentDataPath, so on Android the standard save
    /// becomes persistentDataPath + "/" + STD_FILE_NAME. Desktop, Windows Store and Windows Phone
    /// players use a subfolder of the user's local application data folder.
    /// </summary>
    public string GetSavePath()
    {
        // The relative fallback resolves against the process's working directory.
        string filepath = "./";
        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                filepath = Application.persistentDataPath + "/";
                break;
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.LinuxPlayer:
            case RuntimePlatform.WSAPlayerX86:
            case RuntimePlatform.WSAPlayerX64:
            case RuntimePlatform.WSAPlayerARM:
            case RuntimePlatform.WP8Player:
                // string.Format with no arguments returns the literal unchanged; because the
                // literal ends with "/", Path.Combine yields a path that file names can be
                // appended to, and SaveGame creates this directory before writing.
                filepath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), string.Format("SolteMex Studio/OutThereOmegaEdition/"));
                break;
            // Any platform not listed keeps the relative "./" folder.
            default:
                break;
        }

        return filepath;
    }
    /// <summary>
    /// Restores a game from an embryo file on top of the standard save. LoadSavedGame(true) first
    /// rebuilds the galaxy and each saved star's contents from the standard file. This method then
    /// overwrites player stats, lists and visit flags from the embryo file, makes the star that
    /// EmbryoManager maps to that file the current one, and turns the abandoned ship found there
    /// into the player's ship. It finishes by saving, so the standard file is replaced by the
    /// merged state.
    /// </summary>
    public void LoadEmbryoGame(string file)
    {
        // Needs the standard save to exist: DecryptFile opens it with FileMode.Open and rethrows
        // if it is missing.
        LoadSavedGame(true); //Charge le background

        MemoryStream stream = new MemoryStream();
        // Decrypts with the same key and IV that SaveGame uses, so an embryo file has to be
        // written by the same encryption path.
        DecryptFile(GetSavePath() + file, stream, "SAVE_KEY_16BYTES");
        // DecryptFile leaves the stream positioned at its end; rewinding lets the XML parser start
        // at the first byte.
        stream.Position = 0;

        UXmlDocument doc = new UXmlDocument(stream);

        UXmlNode nodePlayer = doc.ChildByName("Player");
        //Initialisation
        GameplayManager.Instance.Player.Seed = int.Parse(nodePlayer.Attribute("Seed"));

        // No EasyGame, Cemetery or StellarTwilight attributes are read here; those settings stay
        // as the partial load set them from the standard save.
        GameplayManager.Instance.Player.TelescopeRange = float.Parse(nodePlayer.Attribute("TelescopeRange"));
        GameplayManager.Instance.Player.SpaceFolderRange = float.Parse(nodePlayer.Attribute("SpaceFolderRange"));
        GameplayManager.Instance.Player.InterplanetaryRange = float.Parse(nodePlayer.Attribute("InterplanetaryRange"));
        GameplayManager.Instance.Player.DrillCapacity = float.Parse(nodePlayer.Attribute("DrillCapacity"));
        // The attribute is expected in the "(x, y, z)" form that Vector3.ToString("R") writes in
        // SaveGame.
        GameplayManager.Instance.Player.CurrentStarPosition = GetVector3(nodePlayer.Attribute("CurrentStarPosition"));

        GameplayManager.Instance.Player.LastChanceUsed = int.Parse(nodePlayer.Attribute("LastChanceUsed"));

        GameplayManager.Instance.Player.CountVisitedStars = int.Parse(nodePlayer.Attribute("CountVisitedStars"));
        GameplayManager.Instance.Player.CountSpaceShipUsed = int.Parse(nodePlayer.Attribute("CountSpaceShipUsed"));
        GameplayManager.Instance.Player.CountSpaceShipViewed = int.Parse(nodePlayer.Attribute("CountSpaceShipViewed"));
        GameplayManager.Instance.Player.CountStarsDestroyed = int.Parse(nodePlayer.Attribute("CountStarsDestroyed"));
        GameplayManager.Instance.Player.CountPlanetsTerraformed = int.Parse(nodePlayer.Attribute("CountPlanetsTerraformed"));
        GameplayManager.Instance.Player.CountWormholeJumps = int.Parse(nodePlayer.Attribute("CountWormholeJumps"));

        GameplayManager.Instance.Player.IsFirstContactBlueViewed = bool.Parse(nodePlayer.Attribute("IsFirstContactBlueViewed"));
        GameplayManager.Instance.Player.IsNightBeaconGreenViewed = bool.Parse(nodePlayer.Attribute("IsNightBeaconGreenViewed"));
        GameplayManager.Instance.Player.IsLegacyRedViewed = bool.Parse(nodePlayer.Attribute("IsLegacyRedViewed"));
        GameplayManager.Instance.Player.IsSOSYellowViewed = bool.Parse(nodePlayer.Attribute("IsSOSYellowViewed"));

		// Each list is read from its full path under /Root/Player; a missing node yields an empty
		// list instead of an error.
		GameplayManager.Instance.Player.ListLearnTechnologies = LoadGameList<TechnologyType> (doc, "/Root/Player/ListLearnTechnologies");
		GameplayManager.Instance.Player.AlienRacesIdDiscovered = LoadGameList<int> (doc, "/Root/Player/AlienRacesIdDiscovered");
		GameplayManager.Instance.Player.ListKnownTechnologies = LoadGameList<TechnologyType> (doc, "/Root/Player/ListKnownTechnologies");
		GameplayManager.Instance.Player.ListKnownWords = LoadGameList<string> (doc, "/Root/Player/ListKnownWords");
		GameplayManager.Instance.Player.ListUnknownArtifacts = LoadGameList<int> (doc, "/Root/Player/ListUnknownArtifacts");
		// The embryo file's list replaces the one just read from the standard save by the partial
		// load.
		EmbryoManager.Instance.ListEmbyos = LoadGameList<string> (doc, "/Root/Player/LastEmbyoId");

		// The partial load already seeded the generator with the standard save's seed and built
		// the galaxy; this resets it to the embryo file's seed for code that runs afterwards,
		// without regenerating stars.
		UnityEngine.Random.seed = GameplayManager.Instance.Player.Seed;
		
		//Chargement des Stars
		List<Star> listStars = View.Instance.GalaxyView.Stars;

        // List.Find returns null when no star has this index, and the member access on the next
        // line would then throw.
        int indexCurrentStar = EmbryoManager.Instance.GetEmbryoSysyemIdx(file);
		Star starSelected = listStars.Find (s => s.Index == indexCurrentStar);

        { //Chargement du vaisseau de l'embryon
            // The abandoned ship that the partial load attached to this star becomes the player's
            // ship, and is then removed from the star so the star no longer lists the ship the
            // player now flies.
            AbandonnedSpaceShipInfo ab = starSelected.GetSpatialObjectInfo<AbandonnedSpaceShipInfo>();
            LoadEmbryoSpaceship(ab);
            starSelected.ListSpatialObjectInfos.Remove(ab);
        }

		// Only the visit and exploration flags come from the embryo file; star size, type and
		// contents stay as the partial load set them.
		UXmlNode nodeStars = doc.ChildByName("Stars"); 
		List<UXmlNode> listNodeStars = nodeStars.Children () ;
		for (int i = 0 ; i < listNodeStars.Count ; i++)
		{
			UXmlNode nodeStar = listNodeStars[i] ;
			int index = int.Parse(nodeStar.Attribute("Index")) ;
			Star star = listStars.Find( s => s.Index == index);
			star.IsVisited = bool.Parse (nodeStar.Attribute ("IsVisited"));
			star.IsExplored = bool.Parse (nodeStar.Attribute ("IsExplored"));
			
			// Only explored stars get their sprite shown; visited but unexplored stars stay
			// hidden.
			if (star.IsExplored)
			{
				star.ShowStarSprite();
			}
		}

		
		// Objectives the player had already seen are shown again in the galaxy view, in the same
		// way LoadSavedGame does at the end of a full load.
		if (GameplayManager.Instance.Player.IsNightBeaconGreenViewed)
		{
			View.Instance.GalaxyView.ShowGreenObjective (false);
		}
		if (GameplayManager.Instance.Player.IsFirstContactBlueViewed)
		{
			View.Instance.GalaxyView.ShowBlueObjective (false);
		}
		if (GameplayManager.Instance.Player.IsSOSYellowViewed)
		{
			View.Instance.GalaxyView.ShowYellowObjective (false);
		}

        //Set current Star ---------------------------------------------
		GameplayManager.Instance.Player.CurrentStar = starSelected;
		// The selection starts on the current star, so the first selected target is where the
		// player is.
		GameplayManager.Instance.Player.SelectedStar = GameplayManager.Instance.Player.CurrentStar ;
		GameplayManager.Instance.Player.CurrentStar.ShowStarSprite();
		// The current star is marked explored even if the embryo file saved it as unexplored.
		GameplayManager.Instance.Player.CurrentStar.IsExplored = true ;
		
		//deplace la camera sur l'etoile
		Vector3 pos = GameplayManager.Instance.Player.CurrentStar.transform.position;
		// Moves the camera over the star but keeps the camera's own depth: for a star at (3, 4, 0)
		// and a camera at z = -10, the camera ends at (3, 4, -10).
		View.Instance.CameraStars.transform.position = pos + new Vector3(0, 0, View.Instance.CameraStars.transform.position.z); 
       
        // anchoredPosition is a Vector2, so only the camera's x and y are copied.
        View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.position ;
        View.Instance.GalaxyMoveable.position = pos ;
        View.Instance.GalaxyRange.position = View.Instance.GalaxyMoveable.position ;
		// The inverted-colour layer follows the moveable layer but sits 50 units further along z.
		View.Instance.GalaxyInvertColor.position = View.Instance.GalaxyMoveable.position + new Vector3(0, 0, 50);
			
		// InitGame runs only after the current star and the view positions are set.
		View.Instance.GalaxyView.InitGame();

        // Writes to the default file name, so the embryo state overwrites the standard save.
        SaveGame();
    }

    /// <summary>
    /// Reads the standard save. With partialLoad true it rebuilds the galaxy and each saved star's
    /// size, type and contents, then returns, leaving out the visit flags, the player's ship, the
    /// objectives and the current star. LoadEmbryoGame fills those parts in from its own file. A
    /// full load also restores the ship and centres the view on the saved current star.
    /// </summary>
    public void LoadSavedGame(bool partialLoad = false)
    {
        MemoryStream stream = new MemoryStream();
        // Always reads STD_FILE_NAME; if the file is missing or fails to decrypt, DecryptFile logs
        // the error and rethrows, so nothing below runs.
        DecryptFile(GetSavePath() + STD_FILE_NAME, stream, "SAVE_KEY_16BYTES");

        stream.Position = 0;
        UXmlDocument doc = new UXmlDocument(stream); 

        UXmlNode nodePlayer = doc.ChildByName("Player");
        //Initialisation 
        GameplayManager.Instance.Player.Seed = int.Parse(nodePlayer.Attribute("Seed"));

        // A save without EasyGame leaves the game parameters as they are. When EasyGame is
        // present, the other two settings must be present too, and Parameters.Save then keeps the
        // values that were read.
        if (nodePlayer.HasAttribute("EasyGame"))
        {
            GameplayManager.Instance.Parameters.EasyGame = bool.Parse(nodePlayer.Attribute("EasyGame"));
            GameplayManager.Instance.Parameters.CemeteryGates = bool.Parse(nodePlayer.Attribute("Cemetery"));
            // "StellarTwiligh" is the exact name SaveGame writes; renaming it on only one side
            // breaks the round trip.
            GameplayManager.Instance.Parameters.StellarTwilight = bool.Parse(nodePlayer.Attribute("StellarTwiligh"));

            GameplayManager.Instance.Parameters.Save();
        }

        GameplayManager.Instance.Player.TelescopeRange = float.Parse(nodePlayer.Attribute("TelescopeRange"));
        GameplayManager.Instance.Player.SpaceFolderRange = float.Parse(nodePlayer.Attribute("SpaceFolderRange"));
        GameplayManager.Instance.Player.InterplanetaryRange = float.Parse(nodePlayer.Attribute("InterplanetaryRange"));
        GameplayManager.Instance.Player.DrillCapacity = float.Parse(nodePlayer.Attribute("DrillCapacity"));
        GameplayManager.Instance.Player.CurrentStarPosition = GetVector3(nodePlayer.Attribute("CurrentStarPosition"));

        GameplayManager.Instance.Player.LastChanceUsed = int.Parse(nodePlayer.Attribute("LastChanceUsed"));

        GameplayManager.Instance.Player.CountVisitedStars = int.Parse(nodePlayer.Attribute("CountVisitedStars"));
        GameplayManager.Instance.Player.CountSpaceShipUsed = int.Parse(nodePlayer.Attribute("CountSpaceShipUsed"));
        GameplayManager.Instance.Player.CountSpaceShipViewed = int.Parse(nodePlayer.Attribute("CountSpaceShipViewed"));
        GameplayManager.Instance.Player.CountStarsDestroyed = int.Parse(nodePlayer.Attribute("CountStarsDestroyed"));
        GameplayManager.Instance.Player.CountPlanetsTerraformed = int.Parse(nodePlayer.Attribute("CountPlanetsTerraformed"));
        GameplayManager.Instance.Player.CountWormholeJumps = int.Parse(nodePlayer.Attribute("CountWormholeJumps"));

        GameplayManager.Instance.Player.IsFirstContactBlueViewed = bool.Parse(nodePlayer.Attribute("IsFirstContactBlueViewed"));
        GameplayManager.Instance.Player.IsNightBeaconGreenViewed = bool.Parse(nodePlayer.Attribute("IsNightBeaconGreenViewed"));
        GameplayManager.Instance.Player.IsLegacyRedViewed = bool.Parse(nodePlayer.Attribute("IsLegacyRedViewed"));
        GameplayManager.Instance.Player.IsSOSYellowViewed = bool.Parse(nodePlayer.Attribute("IsSOSYellowViewed"));

		GameplayManager.Instance.Player.ListLearnTechnologies = LoadGameList<TechnologyType> (doc, "/Root/Player/ListLearnTechnologies");
		GameplayManager.Instance.Player.AlienRacesIdDiscovered = LoadGameList<int> (doc, "/Root/Player/AlienRacesIdDiscovered");
		GameplayManager.Instance.Player.ListKnownTechnologies = LoadGameList<TechnologyType> (doc, "/Root/Player/ListKnownTechnologies");
		GameplayManager.Instance.Player.ListKnownWords = LoadGameList<string> (doc, "/Root/Player/ListKnownWords");
		GameplayManager.Instance.Player.ListUnknownArtifacts = LoadGameList<int> (doc, "/Root/Player/ListUnknownArtifacts");
		EmbryoManager.Instance.ListEmbyos = LoadGameList<string> (doc, "/Root/Player/LastEmbyoId");

		// The seed has to be in place before CreateGalaxy so the galaxy comes from the saved seed;
		// the loop below then overwrites the saved stars with their stored values.
		UnityEngine.Random.seed = GameplayManager.Instance.Player.Seed;

        View.Instance.GalaxyView.CreateGalaxy();

		//Chargement des Stars
		List<Star> listStars = View.Instance.GalaxyView.Stars;
		UXmlNode nodeStars = doc.ChildByName("Stars"); 
		List<UXmlNode> listNodeStars = nodeStars.Children () ;
		for (int i = 0 ; i < listNodeStars.Count ; i++)
		{
			UXmlNode nodeStar = listNodeStars[i] ;
			int index = int.Parse(nodeStar.Attribute("Index")) ;
			// A saved index with no matching generated star leaves star null, and the next line
			// throws.
			Star star = listStars.Find( s => s.Index == index);
			star.StarSize = float.Parse(nodeStar.Attribute("StarSize")) ;
			// SaveGame writes the type as its integer value; Enum.Parse accepts numeric strings,
			// so "2" loads as whichever member has value 2.
			star.Type = (Assets.Code.Model.SolarSystemType) Enum.Parse (typeof(Assets.Code.Model.SolarSystemType), nodeStar.Attribute("StarType"));
			// Loaded stars are flagged as fully initialized; SaveGame writes only stars with
			// IsInitializationFinished set, so these are saved again next time.
			star.IsInitializationFinished = true ;
			star.IsInitialized = true ;

			// A partial load keeps the visit and exploration state the caller provides, here the
			// embryo file's.
			if (!partialLoad)
			{
				star.IsVisited = bool.Parse (nodeStar.Attribute ("IsVisited"));
				star.IsExplored = bool.Parse (nodeStar.Attribute ("IsExplored"));
			
				if (star.IsExplored)
				{
					star.ShowStarSprite();
				}
			}
            
			// The star's contents are replaced entirely by the saved objects rather than merged
			// with what generation produced.
			star.ListSpatialObjectInfos = new List<SpatialObjectInfo>() ;
			
			// Every child of a Star node is an "SO" element written by SaveGame, one per spatial
			// object.
			List<UXmlNode> listNodeSO = nodeStar.Children() ;
			for (int j = 0 ; j < listNodeSO.Count ; j++)
			{
				UXmlNode nodeSolarObject = listNodeSO[j] ;

                SpatialObjectInfo spatialObjectInfo = null;


                // Matches the name SaveGame writes with item.Type.ToString(). Any other value
                // leaves spatialObjectInfo null, skips both blocks below and hands null to
                // AddSpatialObjectInfo.
                switch (nodeSolarObject.Attribute("Type"))
                {
                    case "GardenPlanet" :
                        spatialObjectInfo = new PlanetInfo(SpatialObjectType.GardenPlanet);
                        break;
                    case "TerrestrialPlanet":
                        spatialObjectInfo = new PlanetInfo(SpatialObjectType.TerrestrialPlanet);
                        break;
                    case "GasPlanet":
                        spatialObjectInfo = new PlanetInfo(SpatialObjectType.GasPlanet);
                        break;
                    case "SpaceStationLegacy" :
                        spatialObjectInfo = new SpaceStationInfo();
                        ((SpaceStationInfo)spatialObjectInfo).TypeJauge = (SpaceShipResourceType)Enum.Parse(typeof(SpaceShipResourceType), nodeSolarObject.Attribute("TypeJauge"));
						// Only the legacy station sets its Type explicitly after construction; the
						// plain SpaceStation case keeps whatever Type the constructor gives.
						spatialObjectInfo.Type = SpatialObjectType.SpaceStationLegacy;
                        break;
                    case "SpaceStation" :
                        spatialObjectInfo = new SpaceStationInfo();
                        ((SpaceStationInfo)spatialObjectInfo).TypeJauge = (SpaceShipResourceType)Enum.Parse(typeof(SpaceShipResourceType), nodeSolarObject.Attribute("TypeJauge"));
                        break;
                    case "AbandonedSpaceShip" :
                        // SaveGame nests the abandoned ship as a "SpaceShip" child of the SO node,
                        // so its data sits in the first child.
                        spatialObjectInfo = LoadAbandonnedSpaceShip(nodeSolarObject.Children()[0]);
                        break;
                    case "Star" :
                        spatialObjectInfo = new StarInfo();
                        break;
                    case "JAStation":
                        spatialObjectInfo = new JAStationInfo();
                        break ;
                }

                //Chargement des PlanetInfo
                PlanetInfo planetInfo = spatialObjectInfo as PlanetInfo;
                // Planet attributes are optional markers. IsOccupiedByEnemy and HasArtifact count
                // as set whenever the attribute exists, whatever its value; SaveGame writes "1"
                // for them.
                if (planetInfo != null)
                {
                    planetInfo.InitialRotation = GetVector2(nodeSolarObject.Attribute("InitialRotation"));
                    planetInfo.IndexRendering = int.Parse(nodeSolarObject.Attribute("IndexRendering"));
                    if (nodeSolarObject.HasAttribute("IsOccupiedByEnemy"))
                    {
                        planetInfo.IsOccupiedByEnemy = true ;
                    }
                    if (nodeSolarObject.HasAttribute("HasArtifact"))
                    {
                        planetInfo.HasArtifact = true;
                    }
                    // The reverse rule: an absent CanEncounterLife forces false, and a present one
                    // leaves the constructor's value. SaveGame writes it only for garden planets
                    // that can encounter life, so every other planet loads with false.
                    if (!nodeSolarObject.HasAttribute("CanEncounterLife"))
                    {
                        planetInfo.CanEncounterLife = false;
                    }
                    if (nodeSolarObject.HasAttribute("DiplomacyType"))
                    {
                        // Stored as the enum's integer value and cast back.
                        planetInfo.DiplomacyType = (AlienDiplomacyType)(int.Parse(nodeSolarObject.Attribute("DiplomacyType")));
                    }
                    if (nodeSolarObject.HasAttribute("AlienId"))
                    {
						planetInfo.AlienId = int.Parse(nodeSolarObject.Attribute("AlienId")) ;;
                    }
                    if (nodeSolarObject.HasAttribute("RingId"))
                    {
						planetInfo.RingId = int.Parse (nodeSolarObject.Attribute ("RingId")); ;
                    }
                    // SaveGame always writes Size for planets; the check still leaves the
                    // constructor's value if the attribute is missing.
                    if (nodeSolarObject.HasAttribute("Size"))
                    {
                        planetInfo.Size = float.Parse(nodeSolarObject.Attribute("Size"));
                    }
                }

                //Chargement des IHasResources
                IHasResources iHasResources = spatialObjectInfo as IHasResources;
                // Each child of the SO node is read here as a Resource element with Type and Tons.
                if (iHasResources != null)
                {
                    // Starts below any possible tonnage so the first resource always becomes the
                    // main one. The comparison is strict, so with tons 5, 12, 12 the first 12
                    // wins.
                    float maxTons = Mathf.NegativeInfinity;

                    iHasResources.ListResourceQuantity = new List<ResourceQuantity>();
                    List<UXmlNode> listNodeResource = nodeSolarObject.Children();
                    for (int k = 0; k < listNodeResource.Count; k++)
                    {
                        UXmlNode nodeResource = listNodeResource[k];


                        ResourceQuantity resourceQuantity = new ResourceQuantity();
                        resourceQuantity.ResourceType = (ResourceType)Enum.Parse(typeof(ResourceType), nodeResource.Attribute("Type")) ;
                        resourceQuantity.Tons = int.Parse(nodeResource.Attribute("Tons"));
                        // SaveGame writes InitialTons into Tons, so after a load the current
                        // amount equals the initial amount.
                        resourceQuantity.InitialTons = resourceQuantity.Tons;

                        iHasResources.ListResourceQuantity.Add(resourceQuantity);
                   
						if (spatialObjectInfo is PlanetInfo && resourceQuantity.Tons > maxTons )
						{
							maxTons = resourceQuantity.Tons ;
							((PlanetInfo)spatialObjectInfo).MainResource = Data.Instance.Resources.Find( r => r.Type == resourceQuantity.ResourceType) ;
						}
                    }
                }

                // Objects are added in file order, and a null object from an unknown type is added
                // as well.
                star.AddSpatialObjectInfo(spatialObjectInfo);
			}
		}


        // The partial-load path stops here, before the player's ship and current star are touched.
        if (partialLoad)
        {
            return;
        }

        //Chargement du vaisseau
        UXmlNode nodeSpaceShip = doc.Root().ChildByPath("/Root/SpaceShip") ;
		// TypeSpaceShip is written by name by SaveGameSpaceship and parsed back by name.
		SpaceShipType shipType = (SpaceShipType) Enum.Parse(typeof(SpaceShipType), nodeSpaceShip.Attribute("TypeSpaceShip"));

        SpaceShip mini = null;
        // CreateSpaceShip also hands back the mini ship through mini, whose sprite renderer the
        // view keeps as the current mini ship.
        GameplayManager.Instance.Player.SpaceShip = View.Instance.SpaceShipView.CreateSpaceShip(shipType, out mini);
        GameplayManager.Instance.Player.SpaceShip.Init(View.Instance.SpaceShipView.ui.Specs);
        View.Instance.CurrentMiniSpaceShip = mini.ui.SpaceShipImage.GetComponent<SpriteRenderer>();

        // The player's fuel, oxygen and hull come from the SpaceShip node, just as SaveGame wrote
        // them from the player.
        GameplayManager.Instance.Player.Fuel = int.Parse(nodeSpaceShip.Attribute("Fuel"));
        GameplayManager.Instance.Player.Oxygen = int.Parse(nodeSpaceShip.Attribute("Oxygen"));
        GameplayManager.Instance.Player.Hull = int.Parse(nodeSpaceShip.Attribute("Hull"));

        // Slots are filled only after the ship has been created and initialized, because
        // LoadGameSpaceship looks the slots up on that ship.
        LoadGameSpaceship(GameplayManager.Instance.Player.SpaceShip, nodeSpaceShip);

        if (GameplayManager.Instance.Player.IsNightBeaconGreenViewed)
        {
            View.Instance.GalaxyView.ShowGreenObjective(false);
        }
        if (GameplayManager.Instance.Player.IsFirstContactBlueViewed)
        {
            View.Instance.GalaxyView.ShowBlueObjective(false);
        }
        if (GameplayManager.Instance.Player.IsSOSYellowViewed)
        {
            View.Instance.GalaxyView.ShowYellowObjective(false);
        }

        //Set current Star ---------------------------------------------
		int indexCurrentStar = int.Parse(nodePlayer.Attribute("IndexCurrentStar")) ;
		// An IndexCurrentStar with no matching star leaves CurrentStar null, and the next lines
		// throw.
		GameplayManager.Instance.Player.CurrentStar = listStars.Find( s => s.Index == indexCurrentStar);
		GameplayManager.Instance.Player.SelectedStar = GameplayManager.Instance.Player.CurrentStar ;
		GameplayManager.Instance.Player.CurrentStar.ShowStarSprite();
		GameplayManager.Instance.Player.CurrentStar.IsExplored = true ;
		
		//deplace la camera sur l'etoile
		Vector3 pos = GameplayManager.Instance.Player.CurrentStar.transform.position;
		View.Instance.CameraStars.transform.position = pos + new Vector3(0, 0, View.Instance.CameraStars.transform.position.z); 

		View.Instance.GalaxyInput.anchoredPosition = View.Instance.CameraStars.transform.position ;
        View.Instance.GalaxyMoveable.position = pos ;
        View.Instance.GalaxyRange.position = View.Instance.GalaxyMoveable.position ;
		View.Instance.GalaxyInvertColor.position = View.Instance.GalaxyMoveable.position + new Vector3(0, 0, 50);
			
			
		// Runs last, once the ship, the objectives and the camera are in place.
		View.Instance.GalaxyView.InitGame() ;
	}


    /// <summary>
    /// Builds a data-only record of a ship from its XML node, creating no scene objects. Presence
    /// flags count as true whenever the attribute exists. Slot children are chosen by element name,
    /// and unknown names are skipped. Resources and technologies are looked up in the shared Data
    /// tables by type, so a type missing there is stored as null.
    /// </summary>
    public static AbandonnedSpaceShipInfo LoadAbandonnedSpaceShip(UXmlNode nodeAbSpaceShip) 
    {
        AbandonnedSpaceShipInfo abss = new AbandonnedSpaceShipInfo();

        abss.SpaceShipType = (SpaceShipType)Enum.Parse(typeof(SpaceShipType), nodeAbSpaceShip.Attribute("TypeSpaceShip"));
        abss.ListSlotItem = new List<SlotItem>();
        abss.Fuel = int.Parse(nodeAbSpaceShip.Attribute("Fuel"));
        abss.Oxygen = int.Parse(nodeAbSpaceShip.Attribute("Oxygen"));
        abss.Hull = int.Parse(nodeAbSpaceShip.Attribute("Hull"));
        if (nodeAbSpaceShip.HasAttribute("IsUsed"))
        {
            abss.IsUsed = true;
        }
        if (nodeAbSpaceShip.HasAttribute("IsViewed"))
        {
            abss.IsViewed = true;
        }
        if (nodeAbSpaceShip.HasAttribute("IsUserGenerated"))
        {
            abss.IsUserGenerated = true;
        }

        List<UXmlNode> listSlotItems = nodeAbSpaceShip.Children();
        for (int i = 0; i < listSlotItems.Count; i++)
        {
            UXmlNode item = listSlotItems[i];

            // These element names are the ones SaveGameSpaceship writes.
            if (item.Name() == "BrokenSlot")
            {
                BrokenSlotItem bsi = new BrokenSlotItem();
                bsi.IndexSlot = int.Parse(item.Attribute("IndexSlot"));
                abss.ListSlotItem.Add(bsi);
            }
            else if (item.Name() == "Resource")
            {
                ResourceType rt = (ResourceType)Enum.Parse(typeof(ResourceType), item.Attribute("Type"));
                ResourceItem ri = new ResourceItem();
                ri.IndexSlot = int.Parse(item.Attribute("IndexSlot"));
                ri.Resource = Data.Instance.Resources.Find(r => r.Type == rt);
                ri.Tons = int.Parse(item.Attribute("Tons"));
                abss.ListSlotItem.Add(ri);
            }
            else if (item.Name() == "Technology")
            {
                TechnologyType tt = (TechnologyType)Enum.Parse(typeof(TechnologyType), item.Attribute("Type"));
                TechnologyItem ri = new TechnologyItem();
                ri.IndexSlot = int.Parse(item.Attribute("IndexSlot"));
                ri.Technology = Data.Instance.Technologies.Find(r => r.Type == tt);
                // Any IsBreaked attribute marks the technology as not working; SaveGameSpaceship
                // writes it only for items that are not working.
                if (item.HasAttribute("IsBreaked"))
                {
                    ri.IsWorking = false ;
                }
                abss.ListSlotItem.Add(ri);
            }

        }

        if (nodeAbSpaceShip.HasAttribute("EmbryoId"))
        {
            // Keeps the embryo id so a later save can write it back with the ship.
            abss.aliveEmbryoId = nodeAbSpaceShip.Attribute("EmbryoId");
        }

        return abss;
    }

    /// <summary>
    /// Fills the player's live ship from the saved node by instantiating scene items into its
    /// slots. Every child must carry IndexSlot, broken slots included. The slot from FindSlot is
    /// used without a null check, and unlike LoadEmbryoSpaceship there is no fallback to caravan
    /// slots.
    /// </summary>
    void LoadGameSpaceship(SpaceShip spaceShip, UXmlNode nodeSpaceShip)
    {
        // The embryo id is set only when saved, so a ship saved without one keeps whatever Init
        // left.
        if (nodeSpaceShip.HasAttribute("EmbryoId"))
        {
            spaceShip.aliveEmbryoId = nodeSpaceShip.Attribute("EmbryoId");
        }

        List<UXmlNode> listSlotItems = nodeSpaceShip.Children();
        for (int i = 0; i < listSlotItems.Count; i++)
        {
            UXmlNode item = listSlotItems[i] ;

            int idx = int.Parse(item.Attribute("IndexSlot"));
            EmptySlot emptySlot = spaceShip.FindSlot(idx); 

            if (item.Name() == "BrokenSlot")
            {
                emptySlot.IsBroken = true;
                // The prefab is created at the slot's position and then parented; the local scale
                // is reset to one afterwards so the item matches the slot's scale after
                // reparenting.
                Transform tsf = Instantiate(RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference, emptySlot.transform.position, Quaternion.identity) as Transform;
                BrokenSlotItem si = tsf.GetComponent<BrokenSlotItem>();
                tsf.SetParent(emptySlot.transform);
                si.transform.localScale = Vector3.one;
                si.Init(emptySlot);
            }
            else if (item.Name() == "Resource")
            {
                ResourceType rt = (ResourceType)Enum.Parse(typeof(ResourceType), item.Attribute("Type"));
                int tons = int.Parse(item.Attribute("Tons"));
                Transform tsf = Instantiate(RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference, emptySlot.transform.position, Quaternion.identity) as Transform;
                ResourceItem ri = tsf.GetComponent<ResourceItem>();
                tsf.SetParent(emptySlot.transform);
                ri.transform.localScale = Vector3.one;
                ri.Init(emptySlot, rt, tons);
            }
            else if (item.Name() == "Technology")
            {
                TechnologyType tt = (TechnologyType)Enum.Parse(typeof(TechnologyType), item.Attribute("Type"));
                // The technology is looked up in the shared table and passed to the ship's factory
                // together with the slot, so the ship builds and places the item itself.
                Technology technology = Data.Instance.Technologies.Find(r => r.Type == tt);

                TechnologyItem ti = spaceShip.CreateTechnologyItem(technology, emptySlot);

                if (item.HasAttribute("IsBreaked"))
                {
                    // Marked out of service only after it has been created in its slot.
                    ti.SetOutOfService();
                }

            }
             
        }
  
    }

    /// <summary>
    /// Turns an abandoned-ship record into the player's live ship: it creates and initializes the
    /// ship, copies the fuel, oxygen and hull values, and instantiates each slot item. A slot not
    /// found on the ship is looked up among the caravan slots. Technologies of the Embryo type are
    /// not recreated.
    /// </summary>
    void LoadEmbryoSpaceship(AbandonnedSpaceShipInfo abandonedSpaceShipInfo)
    {
        SpaceShip mini;
        GameplayManager.Instance.Player.SpaceShip = View.Instance.SpaceShipView.CreateSpaceShip(abandonedSpaceShipInfo.SpaceShipType, out mini);
        GameplayManager.Instance.Player.SpaceShip.Init(View.Instance.SpaceShipView.ui.Specs);
        View.Instance.CurrentMiniSpaceShip = mini.ui.SpaceShipImage.GetComponent<SpriteRenderer>();

        GameplayManager.Instance.Player.Fuel = abandonedSpaceShipInfo.Fuel;
        GameplayManager.Instance.Player.Oxygen = abandonedSpaceShipInfo.Oxygen;
        GameplayManager.Instance.Player.Hull = abandonedSpaceShipInfo.Hull;

        // Clearing the id means the next SaveGame writes no EmbryoId for the player's ship,
        // because SaveGameSpaceship skips null or empty ids.
        GameplayManager.Instance.Player.SpaceShip.aliveEmbryoId = null;
        foreach (SlotItem item in abandonedSpaceShipInfo.ListSlotItem)
        {
            EmptySlot emptySlot = GameplayManager.Instance.Player.SpaceShip.FindSlot(item.IndexSlot);
            if (emptySlot == null)
            {
                // If neither lookup finds the index, emptySlot stays null and the item code below
                // fails on it.
                emptySlot = GameplayManager.Instance.Player.SpaceShip.ui.ListEmptyCaravanSlot.Find(es => es.Index == item.IndexSlot) ;
            }

            if (item is ResourceItem)
            {
                ResourceItem ressourceItem = item as ResourceItem;
                Transform tsItem = RenderingReference.Instance.RenderingData.PrefabResourceItem.Reference;
                Transform tsf = Instantiate(tsItem, emptySlot.transform.position, Quaternion.identity) as Transform;
                ResourceItem spcItem = tsf.GetComponent<ResourceItem>();
                tsf.SetParent(emptySlot.transform);
                spcItem.transform.localScale = Vector3.one;
                spcItem.Init(emptySlot, ressourceItem.Resource.Type, ressourceItem.Tons);
            }
            else if (item is TechnologyItem)
            {
                TechnologyItem technologyItem = item as TechnologyItem;

                // Every technology except the Embryo type is rebuilt, through the overload that
                // takes a type and a slot index.
                if (technologyItem.Technology.Type != TechnologyType.Embryo)			// le auto réparateur de l'embryon
				{
                    // Broken technologies are first created in the normal way and then switched
                    // out of service.
                    TechnologyItem ti = GameplayManager.Instance.Player.SpaceShip.CreateTechnologyItem(technologyItem.Technology.Type, emptySlot.Index);

                    if (!technologyItem.IsWorking)
                    {
                        ti.SetOutOfService();
                    }
                }
            }
            else if (item is BrokenSlotItem)
            {
                // Broken slots get the same prefab treatment as in LoadGameSpaceship: flag,
                // instantiate, parent, reset scale, init.
                emptySlot.IsBroken = true;
                Transform tsItem = RenderingReference.Instance.RenderingData.PrefabBrokenSlotItem.Reference;
                Transform tsf = Instantiate(tsItem, emptySlot.transform.position, Quaternion.identity) as Transform;
                BrokenSlotItem bsi = tsf.GetComponent<BrokenSlotItem>();
                tsf.SetParent(emptySlot.transform);
                bsi.transform.localScale = Vector3.one;
                bsi.Init(emptySlot);
            }
        }
    }
	
	/// <summary>
	/// Parses the "(x, y, z)" text written by Vector3.ToString("R"): it strips the parentheses and
	/// splits on comma-space, so "(1.5, 2, 3)" gives x 1.5, y 2, z 3. Fewer than three parts makes
	/// the indexing throw.
	/// </summary>
	private Vector3 GetVector3(string value)
	{
		Vector3 pos = Vector3.zero;
		
		//((10, 20, 30))
		
		value = value.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] tab = value.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
		
		pos.x = float.Parse(tab[0]);
		pos.y = float.Parse(tab[1]);
		pos.z = float.Parse(tab[2]);
		
		return pos;		
	}

    /// <summary>
    /// Same parsing for two components: "(0.25, 90)" gives x 0.25 and y 90.
    /// </summary>
    private Vector2 GetVector2(string value)
    {
        Vector2 pos = Vector2.zero;

        value = value.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] tab = value.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

        pos.x = float.Parse(tab[0]);
        pos.y = float.Parse(tab[1]);

        return pos;
    }



    /// <summary>
    /// Shows the save indicator, then builds the XML tree: Player attributes and lists, every star
    /// with IsInitializationFinished set and its objects, and finally the player's ship. The tree
    /// is serialized to memory and encrypted to the target file, which FileMode.Create truncates or
    /// creates. CurrentStar and the ship must be set, since both are dereferenced.
    /// </summary>
    public void SaveGame(string file = STD_FILE_NAME)
    {
        MainView.Instance.ShowProgressSaved();
        UXmlDocument doc = new UXmlDocument();

        UXmlNode Root = doc.AddChild("Root");
        UXmlNode nodePlayer = Root.AddChild("Player");
        UXmlNode nodeStars = Root.AddChild("Stars");
        UXmlNode nodeSpaceShip = Root.AddChild("SpaceShip");

        nodePlayer.SetAttribute("Seed", GameplayManager.Instance.Player.Seed.ToString());
        nodePlayer.SetAttribute("Version", GameplayManager.Instance.Parameters.Version.ToString());
        nodePlayer.SetAttribute("EasyGame", GameplayManager.Instance.Parameters.EasyGame.ToString());
        nodePlayer.SetAttribute("Cemetery", GameplayManager.Instance.Parameters.CemeteryGates.ToString());
        nodePlayer.SetAttribute("StellarTwiligh", GameplayManager.Instance.Parameters.StellarTwilight.ToString());
        // This line dereferences CurrentStar, so a save attempted before a current star exists
        // throws.
        nodePlayer.SetAttribute("IndexCurrentStar", GameplayManager.Instance.Player.CurrentStar.Index.ToString());

        nodePlayer.SetAttribute("TelescopeRange", GameplayManager.Instance.Player.TelescopeRange.ToString());
        nodePlayer.SetAttribute("SpaceFolderRange", GameplayManager.Instance.Player.SpaceFolderRange.ToString());
        nodePlayer.SetAttribute("InterplanetaryRange", GameplayManager.Instance.Player.InterplanetaryRange.ToString());
        nodePlayer.SetAttribute("DrillCapacity", GameplayManager.Instance.Player.DrillCapacity.ToString());
        // The "R" format writes the parenthesized, comma-space form that GetVector3 splits on
        // load.
        nodePlayer.SetAttribute("CurrentStarPosition", GameplayManager.Instance.Player.CurrentStarPosition.ToString("R"));

        nodePlayer.SetAttribute("LastChanceUsed", GameplayManager.Instance.Player.LastChanceUsed.ToString());

        nodePlayer.SetAttribute("CountVisitedStars", GameplayManager.Instance.Player.CountVisitedStars.ToString());
        nodePlayer.SetAttribute("CountSpaceShipUsed", GameplayManager.Instance.Player.CountSpaceShipUsed.ToString());
        nodePlayer.SetAttribute("CountSpaceShipViewed", GameplayManager.Instance.Player.CountSpaceShipViewed.ToString());
        nodePlayer.SetAttribute("CountStarsDestroyed", GameplayManager.Instance.Player.CountStarsDestroyed.ToString());
        nodePlayer.SetAttribute("CountPlanetsTerraformed", GameplayManager.Instance.Player.CountPlanetsTerraformed.ToString());
        nodePlayer.SetAttribute("CountWormholeJumps", GameplayManager.Instance.Player.CountWormholeJumps.ToString());

        nodePlayer.SetAttribute("IsFirstContactBlueViewed", GameplayManager.Instance.Player.IsFirstContactBlueViewed.ToString());
        nodePlayer.SetAttribute("IsNightBeaconGreenViewed", GameplayManager.Instance.Player.IsNightBeaconGreenViewed.ToString());
        nodePlayer.SetAttribute("IsLegacyRedViewed", GameplayManager.Instance.Player.IsLegacyRedViewed.ToString());
        nodePlayer.SetAttribute("IsSOSYellowViewed", GameplayManager.Instance.Player.IsSOSYellowViewed.ToString());

		SaveGameList (nodePlayer, "ListLearnTechnologies", GameplayManager.Instance.Player.ListLearnTechnologies) ;
		SaveGameList (nodePlayer, "AlienRacesIdDiscovered", GameplayManager.Instance.Player.AlienRacesIdDiscovered) ;
		SaveGameList (nodePlayer, "ListKnownTechnologies", GameplayManager.Instance.Player.ListKnownTechnologies) ;
		SaveGameList (nodePlayer, "ListKnownWords", GameplayManager.Instance.Player.ListKnownWords) ;
		SaveGameList (nodePlayer, "ListUnknownArtifacts", GameplayManager.Instance.Player.ListUnknownArtifacts) ;
		SaveGameList (nodePlayer, "LastEmbyoId", EmbryoManager.Instance.ListEmbyos) ;
        
        //Sauvegarde des Stars
        foreach (Star star in View.Instance.GalaxyView.Stars)
        {
            // Stars still being initialized are left out; on load they keep whatever CreateGalaxy
            // produced from the seed.
            if (star.IsInitializationFinished)
            {
                UXmlNode nodeStar = nodeStars.AddChild("Star");
                nodeStar.SetAttribute("Index", star.Index.ToString());
                nodeStar.SetAttribute("StarSize", star.StarSize.ToString());
                // Written as an integer; the loader's Enum.Parse accepts that numeric form.
                nodeStar.SetAttribute("StarType", ((int)star.Type).ToString());
                nodeStar.SetAttribute("IsVisited", star.IsVisited.ToString());
                nodeStar.SetAttribute("IsExplored", star.IsExplored.ToString());

                foreach (Assets.Code.Model.SolarSystem.SpatialObjectInfo item in star.ListSpatialObjectInfos)
                {
                    PlanetInfo planetInfo = item as PlanetInfo;
                    SpaceStationInfo spatialStation = item as SpaceStationInfo;
                    AbandonnedSpaceShipInfo abSpaceAhip = item as AbandonnedSpaceShipInfo;
                    IHasResources iHasResources = item as IHasResources;

                    // Every object becomes an "SO" element whose Type drives the loader's switch.
                    UXmlNode nodeSolarObject = nodeStar.AddChild("SO");
                    nodeSolarObject.SetAttribute("Type", item.Type.ToString());
                    if (iHasResources != null)
                    {
                        foreach (ResourceQuantity resource in iHasResources.ListResourceQuantity)
                        {
                            UXmlNode nodeResource = nodeSolarObject.AddChild("Resource");
                            nodeResource.SetAttribute("Type", resource.ResourceType.ToString());
                            // The initial tonnage is written, not the current Tons, so depletion
                            // is not part of the save.
                            nodeResource.SetAttribute("Tons", resource.InitialTons.ToString());
                        }
                    }

                    if (item is PlanetInfo)
                    {
                        nodeSolarObject.SetAttribute("InitialRotation", planetInfo.InitialRotation.ToString("R"));
                        nodeSolarObject.SetAttribute("IndexRendering", planetInfo.IndexRendering.ToString());
                        if (planetInfo.IsOccupiedByEnemy)
                        {
                            nodeSolarObject.SetAttribute("IsOccupiedByEnemy", "1");
                        }
                        if (planetInfo.HasArtifact)
                        {
                            nodeSolarObject.SetAttribute("HasArtifact", "1");
                        }
                        // CanEncounterLife is written only for garden planets that can encounter
                        // life, and AlienId and DiplomacyType only when that holds as well; the
                        // loader reads each one only if it is present.
                        if (planetInfo.Type == SpatialObjectType.GardenPlanet && planetInfo.CanEncounterLife)
                        {
                            nodeSolarObject.SetAttribute("CanEncounterLife", "1");
                        }
                        if (planetInfo.Type == SpatialObjectType.GardenPlanet && planetInfo.AlienId != -1 && planetInfo.CanEncounterLife)
                        {
                            nodeSolarObject.SetAttribute("AlienId", planetInfo.AlienId.ToString());
                        }
						if (planetInfo.Type == SpatialObjectType.GardenPlanet && planetInfo.DiplomacyType != AlienDiplomacyType.NONE && planetInfo.CanEncounterLife )
						{
							nodeSolarObject.SetAttribute ("DiplomacyType",((int)planetInfo.DiplomacyType) .ToString ());
						}

                        // A RingId of -1 or less means no ring and is left out; the loader then
                        // keeps the constructor's value.
                        if (planetInfo.RingId > -1)
                        {
                            nodeSolarObject.SetAttribute("RingId", planetInfo.RingId.ToString());
                        }
                        nodeSolarObject.SetAttribute("Size", planetInfo.Size.ToString());
                    }
                    if (item is SpaceStationInfo)
                    {
                        nodeSolarObject.SetAttribute("TypeJauge", spatialStation.TypeJauge.ToString());
                    }

                    if (item is AbandonnedSpaceShipInfo)
                    {
                        // The ship is nested as the SO node's first child, which is where
                        // LoadAbandonnedSpaceShip reads it from.
                        UXmlNode nodeSpaceShipSaved = nodeSolarObject.AddChild("SpaceShip");
                        SaveGameSpaceship(abSpaceAhip.Fuel, abSpaceAhip.Oxygen, abSpaceAhip.Hull,
                            abSpaceAhip.SpaceShipType,
                            abSpaceAhip.IsUsed,
                            abSpaceAhip.IsViewed,
                            abSpaceAhip.IsUserGenerated,
                            abSpaceAhip.GetSlotItems(),
                            abSpaceAhip.aliveEmbryoId,
                            nodeSpaceShipSaved);
                    }
                }
            }
        }

        //Sauvegarde du Spaceship
        SaveGameSpaceship(GameplayManager.Instance.Player.Fuel, 
            GameplayManager.Instance.Player.Oxygen,
            GameplayManager.Instance.Player.Hull,
            GameplayManager.Instance.Player.SpaceShip.Type, null, null, null, 
            GameplayManager.Instance.Player.SpaceShip.GetSlotItems(),
            GameplayManager.Instance.Player.SpaceShip.aliveEmbryoId,
            nodeSpaceShip);

        // Creates the save folder if needed; for the relative "./" path the directory name is "."
        // and the call changes nothing.
        Directory.CreateDirectory(Path.GetDirectoryName(GetSavePath() + file));

        MemoryStream ms = new MemoryStream();
        // Serializing to memory first lets EncryptFile stream the plain bytes straight into the
        // encrypted file.
        doc.Save(ms);
        // Rewinding is needed because EncryptFile reads from the current position; left at the
        // end, it would read no bytes.
        ms.Position = 0; 
        EncryptFile(ms, GetSavePath() + file, "SAVE_KEY_16BYTES");
    }

    /// <summary>
    /// Reads a list stored by SaveGameList, taking the full node path, for example
    /// "/Root/Player/ListKnownWords". Each child's Value attribute becomes one item: enums are
    /// parsed by name, which matches the ToString output SaveGameList writes, and other types go
    /// through Convert.ChangeType, so "42" becomes 42 for an int list.
    /// </summary>
    private List<T> LoadGameList<T>(UXmlDocument doc, string nodeName)
    {
		List<T> list = new List<T>() ;
		
		UXmlNode nodePath = doc.Root().ChildByPath(nodeName) ;
		
		if (nodePath.Node == null)
		{	// Pour une raison inconnue, il manque les nodes à Android
			return list ;
		}

		List<UXmlNode> listInPath = nodePath.Children() ;
		for (int i = 0 ; i < listInPath.Count ; i++)
		{
			UXmlNode node = listInPath[i] ;
						
			string val = node.Attribute("Value") ;
			if (typeof(T).IsEnum)
			{
				list.Add((T)Enum.Parse(typeof(T), val));
			}
			else
			{
				list.Add((T)Convert.ChangeType(val, typeof(T)));
			}
		}
		
		return list ;
	}
	
	/// <summary>
	/// Writes one child element named childName, holding a "Node" element with a Value attribute
	/// for each item. An empty list gives an empty element, which LoadGameList reads back as an
	/// empty list.
	/// </summary>
	private void SaveGameList<T>(UXmlNode parent, string childName, List<T> list)
	{
		UXmlNode node = parent.AddChild(childName) ;
		
		foreach (T item in list)
		{
			UXmlNode newNode = node.AddChild("Node") ;
			newNode.SetAttribute("Value", item.ToString()) ;
		}
	}




    /// <summary>
    /// Shared by the player's ship and the abandoned ships in star contents. The nullable flags are
    /// written as "1" only when they hold true, so null and false both omit the attribute; the
    /// player's ship passes null for all three. Slot items are written in list order, with element
    /// names that both loaders match on.
    /// </summary>
    public static void SaveGameSpaceship(int fuel, int oxygen, int hull, SpaceShipType spaceShipType, bool? isUsed, bool? isViewed, bool? isUserGen, List<SlotItem> listSlotItems, string embryoId, UXmlNode parent)
    {
        parent.SetAttribute("TypeSpaceShip", spaceShipType.ToString());
        parent.SetAttribute("Fuel", fuel.ToString());
        parent.SetAttribute("Oxygen", oxygen.ToString());
        parent.SetAttribute("Hull", hull.ToString());
        if (isUsed.HasValue && isUsed.Value)
        {
            parent.SetAttribute("IsUsed", "1");
        }
        if (isViewed.HasValue && isViewed.Value)
        {
            parent.SetAttribute("IsViewed", "1");
        }
        if (isUserGen.HasValue && isUserGen.Value)
        {
            parent.SetAttribute("IsUserGenerated", "1");
        }

        foreach (SlotItem item in listSlotItems)
        {
            if (item is BrokenSlotItem)
            {
                UXmlNode nodeSpaceShipSaved = parent.AddChild("BrokenSlot");
                nodeSpaceShipSaved.SetAttribute("IndexSlot", item.IndexSlot.ToString());
            }
            else if (item is ResourceItem)
            {
                ResourceItem ri = item as ResourceItem;
                UXmlNode nodeSpaceShipSaved = parent.AddChild("Resource");
                nodeSpaceShipSaved.SetAttribute("IndexSlot", ri.IndexSlot.ToString());
                nodeSpaceShipSaved.SetAttribute("Type", ri.Resource.Type.ToString());
                nodeSpaceShipSaved.SetAttribute("Tons", ri.Tons.ToString());
            }
            else if (item is TechnologyItem)
            {
                TechnologyItem ti = item as TechnologyItem;
                UXmlNode nodeSpaceShipSaved = parent.AddChild("Technology");
                nodeSpaceShipSaved.SetAttribute("IndexSlot", ti.IndexSlot.ToString());
                // The marker is written only for items that are not working; the loaders treat its
                // presence as broken.
                if (!ti.IsWorking)
                {
                    nodeSpaceShipSaved.SetAttribute("IsBreaked", "1");
                }
                nodeSpaceShipSaved.SetAttribute("Type", ti.Technology.Type.ToString());
            }

        }

        // Null or empty ids are left out, and both loaders then leave the ship's embryo id unset.
        if (!string.IsNullOrEmpty(embryoId))
        {
            parent.SetAttribute("EmbryoId", embryoId);
        }
    }

    /// <summary>
    /// Deleting a missing file does nothing, so calling this with no save present has no effect.
    /// </summary>
    public void DeleteSavedGame(string file = STD_FILE_NAME)
    {
        string path = GetSavePath()  + file;

        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Encrypts the plain bytes from the stream's current position into outputFile with Rijndael.
    /// The key comes from the UTF-8 bytes of skey and the IV from a fixed string, using the class
    /// defaults of CBC mode and PKCS7 padding. Errors are logged and rethrown.
    /// </summary>
    private void EncryptFile(MemoryStream stream, string outputFile, string skey)
    {
        try
        {   // Create the file streams to handle the input and output files.
            using (RijndaelManaged RMCrypto = new RijndaelManaged())
            {
                byte[] key = Encoding.UTF8.GetBytes(skey);
                byte[] iv = Encoding.UTF8.GetBytes("SAVE_IV_16_BYTES");

                // The usings dispose in reverse order, so the CryptoStream flushes its final
                // padded block into the file stream before the file is closed.
                using (FileStream fsOutput = new FileStream(outputFile, FileMode.Create))
                using (ICryptoTransform encryptor = RMCrypto.CreateEncryptor(key, iv))
                // Creates a CryptoStream using the FileStream and the passed key and initialization vector (IV).
                using (CryptoStream csEncrypt = new CryptoStream(fsOutput, encryptor, CryptoStreamMode.Write))
                {
                    int bytesRead;
                    // Copies one byte at a time until ReadByte returns -1 at the end of the memory
                    // stream.
                    while ((bytesRead = stream.ReadByte()) != -1) 
                    {	// Encrypt the input file using the CryptoStream object.
                        csEncrypt.WriteByte((Byte)bytesRead);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            throw;
        }
    }

    /// <summary>
    /// Decrypts inputFile into stream with the same key derivation and fixed IV as EncryptFile. The
    /// bytes are written at the stream's current position, so callers rewind before parsing. A
    /// missing file, or a wrong key or padding, throws; the error is logged and rethrown.
    /// </summary>
    static void DecryptFile(string inputFile, MemoryStream stream, string skey)
    {
        try
        {	// Create the file streams to handle the input and output files.
            using (RijndaelManaged RMCrypto = new RijndaelManaged())
            {
                byte[] key = Encoding.UTF8.GetBytes(skey);
                byte[] iv = Encoding.UTF8.GetBytes("SAVE_IV_16_BYTES");

                using (FileStream fsread = new FileStream(inputFile, FileMode.Open))
                using (ICryptoTransform decryptor = RMCrypto.CreateDecryptor(key, iv))
                using (CryptoStream csDecrypt = new CryptoStream(fsread, decryptor, CryptoStreamMode.Read))
                {
                    int bytesRead;
                    // Reading through the CryptoStream strips the padding at the end, so only the
                    // original plain bytes reach the memory stream.
                    while ((bytesRead = csDecrypt.ReadByte()) != -1)
                    {
                        stream.WriteByte((Byte)bytesRead);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
            throw;
        }
    }
}
