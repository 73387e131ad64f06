using System;
using UnityEngine;

namespace Code.UI
{
    /// <summary>
    /// A prefab referenced by an asset or a scene object.
    /// </summary>
    [Serializable]
    public class ResourceReferencePrefab : ResourceReference<Transform>
    {
    }
}
