// Stand-in for Cesium for Unity (CesiumForUnity, not available here): only the members this project calls.
// The conversions between longitude/latitude/height, earth-centred earth-fixed (ECEF) coordinates and the
// georeference's local East-Up-North frame are real WGS84 math; tiles are not drawn, and a tileset's tiles are the scene's
// plain ground, streamed in as the height of the ground under the camera's place (see Cesium3DTileset).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;

namespace CesiumForUnity
{
    public static class CesiumWgs84Ellipsoid
    {
        const double A = 6378137.0;
        const double F = 1.0 / 298.257223563;
        const double B = A * (1 - F);
        const double E2 = F * (2 - F);
        const double Deg = Math.PI / 180.0;

        // x longitude and y latitude in degrees, z height above the ellipsoid in metres.
        public static double3 LongitudeLatitudeHeightToEarthCenteredEarthFixed(double3 lonLatHeight)
        {
            double lon = lonLatHeight.x * Deg, lat = lonLatHeight.y * Deg, h = lonLatHeight.z;
            double sinLat = Math.Sin(lat), cosLat = Math.Cos(lat);
            double n = A / Math.Sqrt(1 - E2 * sinLat * sinLat);
            return new double3((n + h) * cosLat * Math.Cos(lon), (n + h) * cosLat * Math.Sin(lon), (n * (1 - E2) + h) * sinLat);
        }

        public static double3 EarthCenteredEarthFixedToLongitudeLatitudeHeight(double3 ecef)
        {
            double x = ecef.x, y = ecef.y, z = ecef.z;
            double p = Math.Sqrt(x * x + y * y);
            double lon = Math.Atan2(y, x);
            if (p < 1e-9)
                return new double3(lon / Deg, z >= 0 ? 90 : -90, Math.Abs(z) - B);
            double lat = Math.Atan2(z, p * (1 - E2));
            double h = 0;
            for (int i = 0; i < 10; i++)
            {
                double sinLat = Math.Sin(lat);
                double n = A / Math.Sqrt(1 - E2 * sinLat * sinLat);
                h = p / Math.Cos(lat) - n;
                double next = Math.Atan2(z, p * (1 - E2 * n / (n + h)));
                if (Math.Abs(next - lat) < 1e-14) { lat = next; break; }
                lat = next;
            }
            return new double3(lon / Deg, lat / Deg, h);
        }

        // Columns of the local frame at a point: east, up (ellipsoid normal), north, in ECEF.
        internal static void EastUpNorth(double3 lonLatHeight, out double3 east, out double3 up, out double3 north)
        {
            double lon = lonLatHeight.x * Deg, lat = lonLatHeight.y * Deg;
            double sLon = Math.Sin(lon), cLon = Math.Cos(lon), sLat = Math.Sin(lat), cLat = Math.Cos(lat);
            east = new double3(-sLon, cLon, 0);
            up = new double3(cLat * cLon, cLat * sLon, sLat);
            north = new double3(-sLat * cLon, -sLat * sLon, cLat);
        }
    }

    // Unity coordinates of the georeference: x east, y up, z north, metres scaled by 1/scale, origin at the
    // georeference's origin. They are positions in the georeference's own frame, as Cesium defines them.
    public class CesiumGeoreference : MonoBehaviour
    {
        double _longitude, _latitude, _height;
        public double scale { get; set; } = 1;

        // The origin's longitude, latitude and height.
        internal double3 OriginLongitudeLatitudeHeight => new double3(_longitude, _latitude, _height);

        double3 Origin => CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new double3(_longitude, _latitude, _height));

        public double3 TransformEarthCenteredEarthFixedPositionToUnity(double3 earthCenteredEarthFixed)
        {
            CesiumWgs84Ellipsoid.EastUpNorth(new double3(_longitude, _latitude, _height), out var e, out var u, out var n);
            var o = Origin;
            double dx = earthCenteredEarthFixed.x - o.x, dy = earthCenteredEarthFixed.y - o.y, dz = earthCenteredEarthFixed.z - o.z;
            return new double3(Dot(e, dx, dy, dz) / scale, Dot(u, dx, dy, dz) / scale, Dot(n, dx, dy, dz) / scale);
        }

        public double3 TransformUnityPositionToEarthCenteredEarthFixed(double3 unityPosition)
        {
            CesiumWgs84Ellipsoid.EastUpNorth(new double3(_longitude, _latitude, _height), out var e, out var u, out var n);
            var o = Origin;
            double x = unityPosition.x * scale, y = unityPosition.y * scale, z = unityPosition.z * scale;
            return new double3(o.x + e.x * x + u.x * y + n.x * z, o.y + e.y * x + u.y * y + n.y * z, o.z + e.z * x + u.z * y + n.z * z);
        }

        // Moves the origin to a globe place (CesiumOriginShift); the anchored objects under it keep their globe places, so
        // their transforms move.
        internal void SetOriginEarthCenteredEarthFixed(double3 earthCenteredEarthFixed)
        {
            var llh = CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(earthCenteredEarthFixed);
            if (llh.x == _longitude && llh.y == _latitude && llh.z == _height) return;
            var anchors = GetComponentsInChildren<CesiumGlobeAnchor>(true);
            var kept = new double3[anchors.Length];
            for (int i = 0; i < anchors.Length; i++) kept[i] = anchors[i].positionGlobeFixed;
            (_longitude, _latitude, _height) = (llh.x, llh.y, llh.z);
            for (int i = 0; i < anchors.Length; i++) anchors[i].positionGlobeFixed = kept[i];
            foreach (var tileset in GetComponentsInChildren<Cesium3DTileset>(true)) tileset.PlaceTiles(this);
        }

        // A direction in the georeference's frame turned into world space.
        public Vector3 TransformDirection(Vector3 direction) => transform.TransformDirection(direction);

        static double Dot(double3 a, double x, double y, double z) => a.x * x + a.y * y + a.z * z;
    }

    // Keeps the globe position of its GameObject. Setting a position moves the transform to the matching
    // place of the parent georeference; a transform moved by the game is read back when the position is read.
    public class CesiumGlobeAnchor : MonoBehaviour
    {
        double3 _ecef;
        bool _hasPosition;
        Vector3 _lastPosition;

        public bool detectTransformChanges { get; set; } = true;
        public quaternion rotationEastUpNorth { get; set; } = new quaternion(0f, 0f, 0f, 1f);
        public double3 scaleEastUpNorth { get; set; } = new double3(1, 1, 1);

        public double3 positionGlobeFixed
        {
            get { Sync(); return _ecef; }
            set { _ecef = value; _hasPosition = true; GetComponent<CesiumOriginShift>()?.Follow(value); MoveTransform(); }
        }

        public double3 longitudeLatitudeHeight
        {
            get => CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(positionGlobeFixed);
            set => positionGlobeFixed = CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(value);
        }

        CesiumGeoreference Georeference => GetComponentInParent<CesiumGeoreference>();

        public void Sync()
        {
            var geo = Georeference;
            if (geo == null) return;
            var p = transform.localPosition;
            if (!_hasPosition || (detectTransformChanges && p != _lastPosition))
            {
                _ecef = geo.TransformUnityPositionToEarthCenteredEarthFixed(new double3(p.x, p.y, p.z));
                _hasPosition = true;
                _lastPosition = p;
            }
        }

        void MoveTransform()
        {
            var geo = Georeference;
            if (geo == null) return;
            var u = geo.TransformEarthCenteredEarthFixedPositionToUnity(_ecef);
            transform.localPosition = _lastPosition = new Vector3((float)u.x, (float)u.y, (float)u.z);
        }
    }

    // Keeps the georeference's origin at its object's globe place (the dynamic camera): the origin follows the object
    // whenever its globe place is set (a flight, a teleport), and after a frame in which the object was moved farther than
    // distance metres from it (0: any move). The scene's georeference when the object is not under one (a camera taken
    // off it for a flight).
    public class CesiumOriginShift : MonoBehaviour
    {
        public double distance { get; set; }

        CesiumGeoreference Georeference => GetComponentInParent<CesiumGeoreference>() ?? FindObjectOfType<CesiumGeoreference>();

        internal void Follow(double3 place) => Georeference?.SetOriginEarthCenteredEarthFixed(place);

        void LateUpdate()
        {
            var anchor = GetComponent<CesiumGlobeAnchor>();
            var georeference = Georeference;
            if (anchor == null || georeference == null) return;
            var place = anchor.positionGlobeFixed;
            if (math.length(place - georeference.TransformUnityPositionToEarthCenteredEarthFixed(new double3(0, 0, 0))) > distance)
                georeference.SetOriginEarthCenteredEarthFixed(place);
        }
    }

    public class Cesium3DTile
    {
        public Bounds bounds { get; internal set; }
    }

    public abstract class CesiumTileExcluder : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public abstract bool ShouldExclude(Cesium3DTile tile);
    }

    // Keeps its settings. Its children stand for its tiles (a scene's plain flat ground): Cesium streams the tiles that the
    // main camera sees, so they stay under the camera, at the height of the ground there. Once the camera rests at a new
    // place (a frame without a move, so not during a flight; a kilometre or more from the last one), the tiles of that place
    // are streamed in: the ground's height there is asked of Google's elevation service with the key of the tileset's url
    // (Google's tiles carry the ground's shape; the flat tile takes its height), the tiles stand at that height, each shown
    // as a tile made anew, and OnTileGameObjectCreated is raised for each. No url or no answer: nothing is streamed, the
    // tiles stay at the last height (the globe's surface, height 0, at first).
    public class Cesium3DTileset : MonoBehaviour
    {
        public string url { get; set; } = "";
        public float maximumScreenSpaceError { get; set; } = 16;
        public long maximumCachedBytes { get; set; } = 512 * 1024 * 1024;
        public event Action<GameObject> OnTileGameObjectCreated;

        double _groundHeight;
        (double Lng, double Lat) _lastPlace = (double.NaN, double.NaN), _streamed = (double.NaN, double.NaN);
        bool _streaming;

        CesiumGeoreference Georeference => GetComponentInParent<CesiumGeoreference>();

        // The main camera's longitude, latitude and height (the georeference's origin without one).
        static double3 CameraPlace(CesiumGeoreference georeference)
        {
            var camera = Camera.main;
            if (camera == null) return georeference.OriginLongitudeLatitudeHeight;
            var p = georeference.transform.InverseTransformPoint(camera.transform.position);
            return CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(georeference.TransformUnityPositionToEarthCenteredEarthFixed(new double3(p.x, p.y, p.z)));
        }

        internal void PlaceTiles(CesiumGeoreference georeference)
        {
            var place = CameraPlace(georeference);
            var ground = georeference.TransformEarthCenteredEarthFixedPositionToUnity(
                CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(new double3(place.x, place.y, _groundHeight)));
            foreach (Transform tile in transform) tile.localPosition = new Vector3((float)ground.x, (float)ground.y, (float)ground.z);
        }

        void Update()
        {
            var georeference = Georeference;
            if (georeference == null) return;
            PlaceTiles(georeference);
            int key = url.IndexOf("key=", StringComparison.Ordinal);
            if (key < 0 || _streaming) return;
            var llh = CameraPlace(georeference);
            (double Lng, double Lat) place = (llh.x, llh.y);
            bool rested = place == _lastPlace;
            _lastPlace = place;
            bool moved = !(Math.Abs(place.Lng - _streamed.Lng) < 1e-2 && Math.Abs(place.Lat - _streamed.Lat) < 1e-2);   // a kilometre
            if (rested && moved) StartCoroutine(Stream(georeference, place, url.Substring(key + 4).Split('&')[0]));
        }

        IEnumerator Stream(CesiumGeoreference georeference, (double Lng, double Lat) place, string key)
        {
            (_streaming, _streamed) = (true, place);
            using var request = UnityWebRequest.Get(string.Format(CultureInfo.InvariantCulture,
                "https://maps.googleapis.com/maps/api/elevation/json?locations={0},{1}&key={2}", place.Lat, place.Lng, key));
            yield return request.SendWebRequest();
            _streaming = false;
            var reply = request.result == UnityWebRequest.Result.Success ? JObject.Parse(request.downloadHandler.text) : null;
            if (reply == null || (string)reply["status"] != "OK" || georeference == null) yield break;
            _groundHeight = (double)reply["results"][0]["elevation"];
            PlaceTiles(georeference);
            foreach (Transform tile in transform)
            {
                foreach (var renderer in tile.GetComponentsInChildren<MeshRenderer>(true)) renderer.enabled = true;
                OnTileGameObjectCreated?.Invoke(tile.gameObject);
            }
        }
    }

    public class CesiumCameraController : MonoBehaviour
    {
        public bool enableMovement { get; set; } = true;
        public bool enableRotation { get; set; } = true;
    }

    // Flies its GameObject's globe anchor to a destination over flightDuration seconds of game time.
    public class CesiumFlyToController : MonoBehaviour
    {
        public delegate void CompletedFlightDelegate();
        public event CompletedFlightDelegate OnFlightComplete;

        public double flightDuration { get; set; } = 5;

        bool _flying;
        double _elapsed;
        double3 _from, _to;

        public void FlyToLocationLongitudeLatitudeHeight(double3 destination, float yawAtDestination, float pitchAtDestination, bool canInterruptByMoving = true)
        {
            var anchor = GetComponent<CesiumGlobeAnchor>();
            if (anchor == null) return;
            _from = anchor.positionGlobeFixed;
            _to = CesiumWgs84Ellipsoid.LongitudeLatitudeHeightToEarthCenteredEarthFixed(destination);
            _elapsed = 0;
            _flying = true;
        }

        void Update()
        {
            if (!_flying) return;
            var anchor = GetComponent<CesiumGlobeAnchor>();
            _elapsed += Time.deltaTime;
            double t = flightDuration <= 0 ? 1 : Math.Min(1, _elapsed / flightDuration);
            if (anchor != null)
            {
                // Along the great circle: the straight line between the ends, lifted to the interpolated height.
                var p = new double3(_from.x + (_to.x - _from.x) * t, _from.y + (_to.y - _from.y) * t, _from.z + (_to.z - _from.z) * t);
                var a = CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(_from);
                var b = CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(_to);
                var llh = CesiumWgs84Ellipsoid.EarthCenteredEarthFixedToLongitudeLatitudeHeight(p);
                anchor.longitudeLatitudeHeight = new double3(llh.x, llh.y, a.z + (b.z - a.z) * t);
            }
            if (t >= 1)
            {
                _flying = false;
                OnFlightComplete?.Invoke();
            }
        }
    }
}
