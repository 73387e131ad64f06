/*
 * At Awake, destroys the listed components and game objects, but only when the debug flag _force
 * is set. Null entries are skipped.
 */
using UnityEngine;

public class ExcludeOnPC : MonoBehaviour
{
	
	public enum PcModes {Steam, Classic}
	
	public PcModes mode;
	
	public MonoBehaviour[] BehavoursToExclude;
	public GameObject[] GameObjectsToExclude;
	
	[Header("Debug")]
	public bool _force;
	
	void Awake () {
		Proceed();
	}
	
	/// <summary>
	/// Public, so the removal can be triggered again after Awake; it is still gated by _force.
	/// </summary>
	public void Proceed () {
		if (_force)	{
			DestroyObjects();
		}
	}
	
	void DestroyObjects () {
		for (int i = 0; i < BehavoursToExclude.Length; i++) {
			if (BehavoursToExclude[i] != null)
				DestroyImmediate(BehavoursToExclude[i]);		
		}	
		for (int i = 0; i < GameObjectsToExclude.Length; i++) {
			if (GameObjectsToExclude[i] != null)
				DestroyImmediate(GameObjectsToExclude[i]);		
		}	
	}
}
