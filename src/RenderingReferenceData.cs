/*
 * Groups the rendering assets the game looks up into one ScriptableObject: fonts, icons, prefabs,
 * colours, view configurations and platform-dependent sizes. Most sprites and both fonts are
 * direct asset references. Prefabs, views and the black hole background go through
 * ResourceReference wrappers, matching the ResourceReferenceContainerSO base.
 */
using Code.UI;
using UnityEngine;

public class RenderingReferenceData : ResourceReferenceContainerSO
{
	public RenderingPlanet3D RenderingEarth;

	public Texture2D[] RingsTextures;

	public Font NormalFont;
	public Font RussianFont;

	public Material InvertCurrentImageColor;
	
	public Material DefaultDiffuse;

	[Header("Sprites")]
	public Sprite RedStarIcon;
	public Sprite YellowStarIcon;
	public Sprite BlueStarIcon;
	public Sprite WhiteStarIcon;
	public Sprite BlackHoleIcon;
	public Sprite GainFuelIcon;
	public Sprite GainOxygenIcon;
	public Sprite GainHullIcon;
	public Sprite LostFuelIcon;
	public Sprite LostOxygenIcon;
	public Sprite LostHullIcon;
	public Sprite WordIcon;
	public Sprite WarpedIcon;
	public Sprite ForgetAllIcon;
	public ResourceReferenceSprite BlackHoleBackground;
	public Sprite ButtonEmptyLeft;

	[Header("Prefabs")]
	public ResourceReferencePrefab PrefabStar;
	public ResourceReferencePrefab Dot;
	public ResourceReferencePrefab PrefabPlanet;
	public ResourceReferencePrefab PrefabButton;
	public ResourceReferencePrefab PrefabAdadonnedShip;

	public ResourceReferencePrefab PrefabSpaceStation;
	public ResourceReferencePrefab PrefabTextValue;
	public ResourceReferencePrefab PrefabResourceItem;
	public ResourceReferencePrefab PrefabTechnologyItem;
	public ResourceReferencePrefab PrefabSynergyIcon;
	public ResourceReferencePrefab PrefabTechnologyBar;
	public ResourceReferencePrefab PrefabBrokenSlotItem;
	public ResourceReferencePrefab PrefabAdventureResultValueBar;
	public ResourceReferencePrefab PrefabResourceQuantity;

	[Header("Colors")]
	public Color BlackHoleColor;
	public Color ColorNoProblem;
	public Color ColorWarning;
	public Color ColorProblem;
	public Color ColorDeactivate;

	public Color Green;
	public Color Red;
	public Color Grey;

	[Header("Views")]
	public ResourceReferenceViewConfiguration PrefabNightBeaconGreen;
	public ResourceReferenceViewConfiguration PrefabFirstContactBlue;
	public ResourceReferenceViewConfiguration PrefabLegacyRed;
	public ResourceReferenceViewConfiguration PrefabSOSYellow;
	public ResourceReferenceViewConfiguration PrefabGreenEnding;
	public ResourceReferenceViewConfiguration PrefabBlueEnding;
	public ResourceReferenceViewConfiguration PrefabRedEnding;
	public ResourceReferenceViewConfiguration PrefabYellowEnding;
	public ResourceReferenceViewConfiguration PrefabGameOver;

	[Header("Parameters")]
	public int FontSizeMobile = 35;
	public int FontSizeComputer = 25;
	public float ScaleComputer = 0.5f;
	public float ScaleMobile = 1.0f;
}
