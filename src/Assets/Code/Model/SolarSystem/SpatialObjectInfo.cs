/*
 * Abstract base of every object info: a type tag and an index.
 */
using UnityEngine;

namespace Assets.Code.Model.SolarSystem
{
    public abstract class SpatialObjectInfo
    {
        public SpatialObjectType Type;
        public int Index;
    }
}
