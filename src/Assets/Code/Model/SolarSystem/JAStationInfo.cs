/*
 * Spatial-object info that only sets its type to JAStation and carries no other data.
 */
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Model.SolarSystem
{
    public class JAStationInfo : SpatialObjectInfo
    {
        public JAStationInfo()
        {
            this.Type = SpatialObjectType.JAStation;
        }
    }
}
