/*
 * Gathers the game's sound effects and music into one ScriptableObject. Effects are
 * ResourceReferenceAudioClip wrappers, while music tracks are direct AudioClip references, plus
 * one Playlist for the garden.
 */
using UnityEngine;

public class SoundReferenceData : ResourceReferenceContainerSO
{
	[Header("Sound FX")]
	public ResourceReferenceAudioClip AlienDialogue;
	public ResourceReferenceAudioClip ButtonPush;
	public ResourceReferenceAudioClip Cancel;
	public ResourceReferenceAudioClip Close;
	public ResourceReferenceAudioClip Craft;
	public ResourceReferenceAudioClip Dismantle;
	public ResourceReferenceAudioClip Drill;
	public ResourceReferenceAudioClip Equipment;
	public ResourceReferenceAudioClip Fuel;
	public ResourceReferenceAudioClip GrabResource;
	public ResourceReferenceAudioClip Hull;
	public ResourceReferenceAudioClip Omega;
	public ResourceReferenceAudioClip Orbit;
	public ResourceReferenceAudioClip Probe;
	public ResourceReferenceAudioClip ReleaseResource;
	public ResourceReferenceAudioClip Repair;
	public ResourceReferenceAudioClip Reward;
	public ResourceReferenceAudioClip Shocked;
	public ResourceReferenceAudioClip SpaceTravel;
	public ResourceReferenceAudioClip Tab;
	public ResourceReferenceAudioClip TechWin;
	public ResourceReferenceAudioClip Terraform;
	public ResourceReferenceAudioClip TouchCube;
	public ResourceReferenceAudioClip TouchStar;
	public ResourceReferenceAudioClip TouchPlanet;
	public ResourceReferenceAudioClip Vital;
	public ResourceReferenceAudioClip Warning;

	[Header("Music")]
	public AudioClip GameplayMusic;
	public AudioClip GameOverMusic;
	public AudioClip AmbienceMusic;
	public AudioClip CinematicMusic;
	public AudioClip EnemiesMusic;
	public AudioClip EndingMusic;
	public Playlist GardenPlaylist;
}
