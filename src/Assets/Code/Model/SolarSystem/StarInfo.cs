/*
 * Info for a system's star, tagged Star, with a resource list. HasResources is true only when the
 * tons across all entries add up to more than zero, so an empty list returns false.
 */
using System.Collections.Generic;
using Assets.Code.Utils;

namespace Assets.Code.Model.SolarSystem
{
    public class StarInfo : SpatialObjectInfo, IHasResources
    {
        public StarInfo()
        {
            this.Type = SpatialObjectType.Star;
        }

		public List<ResourceQuantity> ListResourceQuantity { get; set; }

		public bool HasResources()
		{

            int nbTons = 0;
            foreach (ResourceQuantity rq in ListResourceQuantity)
            {
                nbTons += rq.Tons;
            }
            return nbTons > 0;
		}
    }
}
