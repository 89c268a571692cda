// Stand-in for AYellowpaper's SerializedCollections (not available here): the inspector-serialisable
// dictionary is a plain Dictionary.
using System.Collections.Generic;

namespace AYellowpaper.SerializedCollections
{
    [System.Serializable]
    public class SerializedDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
