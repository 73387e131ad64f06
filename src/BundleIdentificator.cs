/*
 * Holds a bundle identifier string and exposes itself as the static Instance on Start, in edit
 * mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BundleIdentificator : MonoBehaviour
{
	public string bundleIdentifier = string.Empty;

	public static BundleIdentificator Instance = null;

	// Use this for initialization
	void Start ()
	{
		Instance = this;
	}
}
