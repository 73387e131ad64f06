using System;
using UnityEngine;

/// <summary>
/// A reference to an asset; Reference is the referenced asset.
/// </summary>
[Serializable]
public abstract class ResourceReference<T> where T : UnityEngine.Object
{
    public T Reference;
}

[Serializable]
public class ResourceReferenceSprite : ResourceReference<Sprite>
{
}

[Serializable]
public class ResourceReferenceAudioClip : ResourceReference<AudioClip>
{
}

[Serializable]
public class ResourceReferenceViewConfiguration : ResourceReference<ViewConfiguration>
{
}

/// <summary>
/// A scene object that holds resource references.
/// </summary>
public class ResourceReferenceContainer : MonoBehaviour
{
}

/// <summary>
/// An asset that holds resource references.
/// </summary>
public class ResourceReferenceContainerSO : ScriptableObject
{
}

/// <summary>
/// Music tracks played one after the other.
/// </summary>
[Serializable]
public class Playlist
{
}

/// <summary>
/// A nebula layer of the galaxy map.
/// </summary>
[Serializable]
public class NebularLayer
{
}
