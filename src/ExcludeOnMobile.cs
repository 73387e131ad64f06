/*
 * At Awake, destroys the listed components and game objects when GameplayManager.IsMobile reports
 * a mobile build.
 */
using UnityEngine;

public class ExcludeOnMobile : MonoBehaviour {
	
	public static ExcludeOnMobile Instance;

	public MonoBehaviour[] BehavoursToExclude;
	public GameObject[] GameObjectsToExclude;
	
	void OnEnable()
	{
		Instance = this;
	}
	
	void Awake (){
		DestroyObjects ();
	}

	/// <summary>
	/// Public, so the removal can be run again after Awake.
	/// </summary>
	public void DestroyObjects()
	{
		// IsMobile is a compile-time check, so other builds remove nothing.
		if (GameplayManager.IsMobile ()) {
			for (int i = 0; i < BehavoursToExclude.Length; i++) {
				if (BehavoursToExclude [i] != null)
					DestroyImmediate (BehavoursToExclude [i]);		
			}	
			for (int i = 0; i < GameObjectsToExclude.Length; i++) {
				DestroyImmediate (GameObjectsToExclude [i]);		
			}	
		}
	}
}
