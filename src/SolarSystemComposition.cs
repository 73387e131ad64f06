/*
 * One possible list of object types in a system, with its chance of appearing.
 */
using System.Collections.Generic;
using Assets.Code.Model;
using UnityEngine;

public class SolarSystemComposition : MonoBehaviour
{
	public List<SpatialObjectType> Composition;
	public int Probability = 10;
}
