/*
 * Holds a race name paired with a portrait sprite reference.
 */
using UnityEngine;

public class AlienRace : ResourceReferenceContainerSO
{
    public string RaceName;
    public ResourceReferenceSprite Portrait;
}
