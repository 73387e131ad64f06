/*
 * Scene object for the star. It holds references to the star's mesh renderer, particles, halo and
 * light, plus a lighting percentage that the inspector limits to 0 to 1.
 */
using System;
using UnityEngine;

namespace Assets.Code.Model.SolarSystem
{
    public class SOStar : SpatialObject
    {
        [Serializable]
        public class UIStar
        {
            public MeshRenderer Renderer;
            public ParticleSystem Particles;
            public SpriteRenderer Halo;
            public Light Light;

            [Range(0.0f, 1.0f)]
            public float PercentStarLighting = 0.2f;
        }
        public UIStar uiStar;
    }
}
