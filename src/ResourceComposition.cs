/*
 * Pairs a resource type with an amount that defaults to one.
 */
using System;
using Assets.Code.Model;

[Serializable]
public class ResourceComposition
{
    public ResourceType ResourceType;
    public int Quantity = 1;
}
