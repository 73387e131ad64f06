/*
 * Data asset pairing an image sprite reference with a numeric identifier.
 */
using UnityEngine;

public class Artifact : ResourceReferenceContainerSO
{
    public int Id; //For save
    public ResourceReferenceSprite Image;
}
