/*
 * At Awake, destroys the listed components and game objects only when the debug flag _force is
 * set, skipping null entries.
 */
using UnityEngine;

public class ExcludeOnWinStore : MonoBehaviour
{
	public MonoBehaviour[] BehavoursToExclude;
	public GameObject[] GameObjectsToExclude;
	
	[Header("Debug")]
	public bool _force;

	void Awake () {
		Proceed();
	}

	public void Proceed () {
		if (_force)	{
			DestroyObjects();
		}
	}
	
	void DestroyObjects ()
	{
		// DestroyImmediate removes each one at once, not at the end of the frame.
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
