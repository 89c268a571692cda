// The world map scene on the Mapbox map, "PlayerMapsMapBox" (loaded instead of "PlayerMaps" when GameStart.isMapbox):
// the objects of PlayerMaps (PlayerMaps.cs) and the Mapbox map (AbstractMap, PlayerRolesMaster.abstractMap) with
// "SpaceParent", the parent of the spaces placed on it (MirrorPlayer finds it by name).
namespace Start.Scenes
{
    [Scene("PlayerMapsMapBox")]
    public static class PlayerMapsMapBox
    {
        public static void Build() => PlayerMaps.Build(true);
    }
}
