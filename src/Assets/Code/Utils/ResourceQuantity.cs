using System;
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;

namespace Assets.Code.Utils
{
    /// <summary>
    /// Tons of one resource held by a body; InitialTons is what was generated, which the save keeps.
    /// </summary>
    [Serializable]
    public class ResourceQuantity
    {
        public ResourceType ResourceType;
        public int Tons;
        public int InitialTons;

        public ResourceQuantity()
        {
        }

        public ResourceQuantity(ResourceType resourceType, int tons)
        {
            ResourceType = resourceType;
            Tons = tons;
            InitialTons = tons;
        }
    }

    /// <summary>
    /// A body that holds resources: a star or a planet.
    /// </summary>
    public interface IHasResources
    {
        List<ResourceQuantity> ListResourceQuantity { get; set; }

        bool HasResources();
    }

    public static class VectorExtensions
    {
        public static Vector2 ToVector2(this Vector3 vector)
        {
            return new Vector2(vector.x, vector.y);
        }
    }
}
