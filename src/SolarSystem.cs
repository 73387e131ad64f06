/*
 * Settings for one star type: its galaxy icon and orbit background, a color ramp and RGB curves, a
 * music playlist, a chance of appearing, a saturation correction from 0 to 5, and a size range in
 * which both bounds default to 60.
 */
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

public class SolarSystem : ResourceReferenceContainer
{
    public SolarSystemType Type;

	[Header("Visuel")]
	[Tooltip("Icône de l'étoile dans la galaxie")]
	public ResourceReferenceSprite Icon;
	[Tooltip("Image de fond lors de la mise en orbite")]
	public ResourceReferenceSprite Orbit;
	public Texture Ramp;
	public Color MainColor;
	public Color ColorStartShip;
	public AnimationCurve Red;
	public AnimationCurve Green;
	public AnimationCurve Blue;
    
    [Space(10)]
	public Playlist Playlist;
	public int CurrentMusicIndex;

	[Tooltip("Probabilité d'apparition de l'étoile dans la galaxie")]
    public int Probability = 10;

    [Header("Correction des couleurs")]
    [Range(0f, 5f)]
    public float Saturation = 1f;

    [Header("Taille")]
	public int StarSizeMin = 60;
	public int StarSizeMax = 60;
}
