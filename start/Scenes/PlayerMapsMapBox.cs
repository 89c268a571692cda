// The world map scene on the Mapbox map, "PlayerMapsMapBox" (PlatformLogin, SkinSelecter and the leave panels load it
// instead of "PlayerMaps" when GameStart.isMapbox, which CalriniaMetaMaskManager sets on the WebGL player): the objects
// of PlayerMaps (PlayerMaps.cs) but the tileset's stand-in tile (the Google tiles stream nothing in a browser), and, last,
// so that it starts once PlayerCoordinates has set its centre to the player's place, the Mapbox map (AbstractMap.Instance,
// PlayerRolesMaster.abstractMap), 100 m under the scene's origin where the player starts: world scale, its tiles the
// ground (layer 3), the water of the vector tiles carrying WaterMesh; "SpaceParent", the parent of the spaces placed on it
// (MirrorPlayer finds it by name); and the teleport's loading picture (SearchGeocodeUserInput.image).
using System;
using CesiumForUnity;
using Mapbox.Unity.Map;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.UI;

namespace Start.Scenes
{
    [Scene("PlayerMapsMapBox")]
    public static class PlayerMapsMapBox
    {
        public static void Build() => PlayerMaps.Build(true);

        internal static void Add(Func<string, GameObject> root, PlayerRolesMaster master, SearchGeocodeUserInput search)
        {
            // No globe place is given to the camera on this map (PlayerCoordinates sets the map's centre instead). The local
            // player starts at the scene's height 0 (OnStartLocalPlayer) and hovers where PlayerMapsMgr drops it, 2 m under
            // the drone camera that follows it, so the map lies 100 m under the scene's origin: the player starts 100 m over
            // the map's centre, as the globe's over the seeded place, above the spaces placed there. The georeference's
            // origin and the camera's globe place (set here: while the scene's objects are inactive the anchor cannot read
            // it) are that point over the map's start place (GameStart's, where the Mapbox map always starts), so the
            // camera's anchor, which GameMgr measures the spaces' distances from, tells the place the map shows. The Google
            // tileset streams nothing in a browser: the ground is the map's tiles, not PlayerMaps' stand-in tile.
            const float height = 100;
            var coordinates = master.playerCoordinates;
            var origin = CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(
                new double3(double.Parse(GameStart.longitude), double.Parse(GameStart.latitude), height));
            coordinates.georeference.SetOriginEarthCenteredEarthFixed(origin);
            coordinates.CesiumDynamicCam.GetComponent<CesiumGlobeAnchor>().positionGlobeFixed = origin;
            UnityEngine.Object.DestroyImmediate(coordinates.georeference.GetComponentInChildren<Cesium3DTileset>(true).transform.GetChild(0).gameObject);

            var loading = new GameObject("ImageLoading");
            loading.transform.SetParent(search.transform, false);
            search.image = loading.AddComponent<Image>();
            loading.SetActive(false);

            root("SpaceParent").AddComponent<SpaceParentPage>();
            var mapObj = root("Map");
            mapObj.layer = 3;   // its tiles are the ground the code's probes cast onto
            mapObj.transform.position = new Vector3(0, -height, 0);
            var map = mapObj.AddComponent<AbstractMap>();
            // At world scale (a unit a metre, as the globe's), its tiles 4 each way round the centre tile (about 2.5 km at
            // zoom 16): the hunt sets its chest up to 2000 m from the player.
            (map.worldScale, map.tileRange) = (true, 4);
            // The water of the streets tileset: each area carries WaterMesh (layer 4, tag "Water", its water material).
            map.vectorSubLayers.Add(new AbstractMap.VectorSubLayer { layerName = "water", behaviours = { nameof(WaterMesh) } });
            master.abstractMap = map;
        }
    }
}
