/*
 * Rebuilds the Achievement components on this object each time it is enabled, in the editor too:
 * it removes the old ones and adds 58 new ones, each with an Apple and a Google identifier.
 */
using System;
using Assets.Code.Model;
using UnityEngine;

[ExecuteInEditMode]
public class AchievementCreator : MonoBehaviour
{	
	[Multiline]
	public string GoogleIDs;
	
	private void OnEnable()
	{
		var achievements = GetComponents<Achievement>();
		foreach (var achievement in achievements)
		{
			DestroyImmediate(achievement);
		}

		// GoogleIDs must hold at least 58 non-empty lines. Line i-1 goes to achievement type i,
		// and appleID always equals i, zero-padded to three digits, so 7 gives 007.
		var googleIDs = GoogleIDs.Split(new[] {Environment.NewLine}, StringSplitOptions.RemoveEmptyEntries);
		var appleID = 1;
		for (var i = 1; i <= 58; i++)
		{
			var item = gameObject.AddComponent<Achievement>();
			item.Type = (AchievementType) i;
			item.AppleID = string.Format("com.soltemex.outthere.{0:000}", appleID++);
			item.GoogleID = googleIDs[i - 1];
		}
	}

}
