using System;
using System.Collections.Generic;

/// <summary>
/// A Google 3D tile the player removed: the tile name (URL stripped of its host and session) and
/// where the player stood, as strings, like the tile service stores them.
/// </summary>
[Serializable]
public class TileObjectEntity
{
    public string tileName;
    public string lng;
    public string lat;
}

/// <summary>
/// The tile service's answer: the removed tiles around a position (read by JsonUtility).
/// </summary>
[Serializable]
public class TileObjectCollection
{
    public List<TileObjectEntity> entities = new List<TileObjectEntity>();
}
