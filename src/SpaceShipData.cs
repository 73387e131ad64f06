/*
 * Pairs a ship type with its full-size and mini prefabs.
 */
using UnityEngine;
public class SpaceShipData : MonoBehaviour
{
    public SpaceShipType Type;

    // Prefab
    public Transform PrefabSpaceShip;
    public Transform PrefabMiniSpaceShip;
}
