/*
 * Holds inspector-assigned game content lists and two solar system compositions on one component.
 * Each OnEnable sets the static Instance, so the most recently enabled Data is the one callers
 * reach.
 */
using Assets.Code.Model;
using System.Collections.Generic;
using UnityEngine;

public class Data : MonoBehaviour
{
	public List<SolarSystem> SolarSystems;
	public List<Resource> Resources;
	public List<Technology> Technologies;
	public List<Word> Words;
	public List<AlienRace> AlienRaces;
	public List<NebularLayer> Nebulas;
	public List<Achievement> Achievements;
	public List<Artifact> Artifacts;
	public SolarSystemComposition System2And3;
	public SolarSystemComposition BlueSystem;
	public List<Datas.SpaceShipData> SpaceShips;

	public static Data Instance;
	
	public void OnEnable()
	{
		Instance = this;
	}
}
