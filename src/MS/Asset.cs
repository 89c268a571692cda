/*
 * Static pass-throughs to Unity that clone an object under an optional parent and load an asset
 * from a Resources folder.
 */
using UnityEngine;

namespace MS
{
    public class Asset
    {
        public static T Instantiate<T>(T original, Transform parent = null, bool worldPositionStays = false) where T : Object
        {
            return Object.Instantiate(original, parent, worldPositionStays);
        }
        public static T Load<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }
    }
}
