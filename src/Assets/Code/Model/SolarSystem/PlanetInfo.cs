/*
 * Describes a planet in a solar system: its resources, how it looks, and its alien contact state.
 * The constructor sets the type and rolls a random display size around 0.7. The resource checks
 * read ListResourceQuantity. GetRingId decides a gas planet's ring on its first call and caches
 * the result. SOPlanet.SetRendering reads Size, InitialRotation, IndexRendering and the ring id to
 * draw the planet.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Code.Model.AlienModel;
using Assets.Code.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Code.Model.SolarSystem
{
    public class PlanetInfo : SpatialObjectInfo, IHasResources
    {

        public bool IsOccupiedByEnemy;
        public Resource MainResource;
        public List<ResourceQuantity> ListResourceQuantity { get; set; } //contenu de la planète influençant la façon dont elle peut être exploitée
        public List<ResourceType> ListOriginalResources { get; set; }

        public float Size = 0.7f;
        public Vector2 InitialRotation;
        public int IndexBackground;
        public bool HasArtifact;
        public int IndexRendering = -1;
        public int RingId = -1;

        public bool CanEncounterLife = true;
        public int AlienId = -1;
        public int IsAlienApproving = -1;

        public AlienDiplomacyType DiplomacyType;
        public ResourceType ResourceTypeWantedByAlien = ResourceType.undef;

        /// <summary>
        /// Initiatlise une planète gazeuse ou rocailleuse
        /// </summary>
        /// <param name="spatialObjectType">gas ou rocky</param>
        public PlanetInfo(SpatialObjectType spatialObjectType)
        {
            this.Type = spatialObjectType;

            // The four size cases from a 0.7 base (the upper bound is excluded): larger, exactly 1,
            // slightly varied, or smaller.
            switch (Dice.Range(1, 5))
            {
                case 1:
                    // Gives a size between about 0.85 and 0.95.
                    this.Size += Dice.Range(0.15f, 0.25f);
                    break;
                case 2:
                    this.Size = 1f;
                    break;
                case 3:
                    this.Size += Dice.Range(-0.05f, 0.05f);
                    break;
                case 4:
                    this.Size += Dice.Range(-0.1f, -0.2f);
                    break;
            }
        }

        /// <summary>
        /// Sums the tons across all entries, so an empty list returns false. ListResourceQuantity
        /// has no initializer and must be assigned before this is called.
        /// </summary>
        public bool HasResources()
        {

            int nbTons = 0;
            foreach (ResourceQuantity rq in ListResourceQuantity)
            {
                nbTons += rq.Tons;
            }
            return nbTons > 0;
        }

        /// <summary>
        /// True as soon as any entry of that type exists, even one holding zero tons.
        /// </summary>
        public bool HasResources(ResourceType rtype)
        {
            return ListResourceQuantity.Find(r => r.ResourceType == rtype) != null;
        }

        public int GetRingId()
        {
            // -1 means the ring is not decided yet. After the first call the value is 0 (no ring)
            // or a texture number, and it never changes again, so repeated renders show the same
            // ring.
            if (this.RingId == -1)
            {
                RingId = 0;
                if (this.Type == SpatialObjectType.GasPlanet && this.HasResources(ResourceType.Helium))
                {
                    int r = Dice.Range(0, 100);

                    // Rolls 0 to 20 leave the ring at 0. Higher rolls pick a ring.
                    if (r <= 20)
                    {
                        UnityEngine.Debug.LogWarning("No Rings");
                    }
                    else
                    {
                        // The +1 keeps 0 free to mean no ring. With 3 ring textures the id is 1 to
                        // 3, and SOPlanet subtracts 1 to index the texture.
                        this.RingId = Dice.Range(0, RenderingReference.Instance.RenderingData.RingsTextures.Count()) + 1;
                    }
                }
            }
            return this.RingId;
        }
    }
}
