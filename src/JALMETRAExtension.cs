using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public static class JALMETRAExtension
{
    /// <summary>
    /// Keeps only components whose parent is go itself. Grandchildren are dropped, and so are go's
    /// own components, since their parent is not go.
    /// </summary>
    public static T[] GetComponentsInRealChildren<T>(this GameObject go, bool includeInactive = false) where T : Component
    {
        // Get all component children
        List<T> allChildren = go.GetComponentsInChildren<T>(includeInactive).ToList();
        List<T> directChildren = new List<T>();

        // Loop through all children and check if the parent is the original object
        for (int i = 0; i < allChildren.Count; i++)
        {
            if (allChildren[i].transform.parent == go.transform)
            {
                directChildren.Add(allChildren[i]);
            }
        }

        // Empty array, not null, when no direct child has T.
        return directChildren.ToArray();
    }

    /// <summary>
    /// Get only the components on direct children
    /// </summary>
    public static T[] GetComponentsInRealChildren<T>(this Transform go, bool includeInactive = false) where T : Component
    {
        // Get all component children
        List<T> allChildren = go.GetComponentsInChildren<T>(includeInactive).ToList();
        List<T> directChildren = new List<T>();

        // Loop through all children and check if the parent is the original object
        for (int i = 0; i < allChildren.Count; i++)
        {
            // go.transform on a Transform is the same Transform, so both overloads filter
            // identically.
            if (allChildren[i].transform.parent == go.transform)
            {
                directChildren.Add(allChildren[i]);
            }
        }

        return directChildren.ToArray();
    }
}
