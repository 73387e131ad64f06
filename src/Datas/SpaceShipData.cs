/*
 * Serializable asset data that pairs a ship type with its full and mini prefab references.
 */
using Code.UI;
using UnityEngine;

namespace Datas
{
	[System.Serializable]
	public class SpaceShipData : ResourceReferenceContainerSO
	{
		public SpaceShipType Type;
		public ResourceReferencePrefab PrefabSpaceShip;
		public ResourceReferencePrefab PrefabMiniSpaceShip;
	}
}
