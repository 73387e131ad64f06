/*
 * Serializable rendering settings per planet type: solar-system and atmosphere materials, front
 * and back light colors, and surfaces that each carry a background and a star ship color.
 */
using Assets.Code.Model;
using Code.UI;
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class RenderingPlanet3D
{
    public PlanetType Type;

    public Material InSolarSystem;
    public Material Atmosphere;

    public Color FrontLight;
    public Color BackLight;

    public List<SurfacePlanet> Surfaces;
}

[Serializable]
public class SurfacePlanet
{
    public ResourceReferencePrefab BackgroundPrefab;

    public Transform Background;

    public Color ColorStarShip = Color.white;
}
