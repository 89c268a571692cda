/*
 * Destroys an object at once with DestroyImmediate in edit mode, where deferred Destroy cannot
 * run, and with Destroy during play.
 */
using UnityEngine;

namespace Mapbox.Unity
{
	public static class GameObjectExtensions
    {
        public static void Destroy(this UnityEngine.Object obj, bool deleteAsset = false)
        {
            if (Application.isEditor && !Application.isPlaying)
            {
                UnityEngine.Object.DestroyImmediate(obj, deleteAsset);
            }
            else
            {
                UnityEngine.Object.Destroy(obj);
            }
        }
    }
}
