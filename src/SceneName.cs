/// <summary>
/// Names of the game's scenes; ToString() gives the name SceneMgr reports for the scene.
/// </summary>
public enum SceneName
{
    PlayerMaps,
    PlayerMapsMapBox,
}
