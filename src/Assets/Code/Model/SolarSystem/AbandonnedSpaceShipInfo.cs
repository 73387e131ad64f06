/*
 * Holds the saved state of an abandoned ship found in a solar system: its ship type, slot
 * contents, fuel, oxygen and hull levels, and several flags. The constructor tags it with the
 * abandoned-ship type.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Model.SolarSystem
{
    public class AbandonnedSpaceShipInfo : SpatialObjectInfo
    {
        public SpaceShipType SpaceShipType;
        public List<SlotItem> ListSlotItem;
        public int Fuel, Oxygen, Hull;
        public bool IsUsed;
        public bool IsViewed;
        public bool IsUserGenerated;
        public string aliveEmbryoId;
        public AbandonnedSpaceShipInfo()
        {
            this.Type = SpatialObjectType.AbandonedSpaceShip;
        }

        /// <summary>
        /// Returns the stored list itself, so changes made by callers show up here.
        /// </summary>
        public List<SlotItem> GetSlotItems()
        {
            return ListSlotItem;
        }

    }
}
