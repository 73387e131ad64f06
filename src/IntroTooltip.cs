/*
 * Passes a tooltip action to the intro canvas so it shows its next message.
 */
using UnityEngine;

public class IntroTooltip : MonoBehaviour
{

	public void ReadNextMessage()
	{
		IntroSceneCanvas.Instance.ReadNextMessage();
	}
}
