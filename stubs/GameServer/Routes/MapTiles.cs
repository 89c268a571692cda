// Stand-in for Mapbox's vector tile service (not available here): /v4/<tileset>/<z>/<x>/<y>.vector.pbf answers a Mapbox
// Vector Tile (protobuf: Tile.layers; Layer version, name, features, extent 4096; Feature type POLYGON and its geometry as
// MoveTo/LineTo/ClosePath commands with zigzag deltas, y down) that holds the seed's "mapFeatures" (a layer name such as
// "water" and a ring of [longitude, latitude] points) clipped to the tile in Web-Mercator; a tile they miss has no layers.
using System.Text.Json.Nodes;
using Google.Protobuf;

namespace GameServer.Routes;

public static class MapTiles
{
    const int Extent = 4096;
    const double Half = Math.PI * 6378137;   // half the Web-Mercator world, in metres

    public static void Map(WebApplication app, Store store)
    {
        app.MapGet("/v4/{tileset}/{z:int}/{x:int}/{file}", (int z, int x, string file) =>
        {
            const string suffix = ".vector.pbf";
            if (!file.EndsWith(suffix) || !int.TryParse(file[..^suffix.Length], out int y) || z < 0 || z > 22) return Results.NotFound();
            double size = 2 * Half / (1 << z), minX = -Half + x * size, maxY = Half - y * size;
            var layers = new Dictionary<string, List<List<(int, int)>>>();
            lock (store.Gate)
                foreach (var feature in store.Table("mapFeatures").OfType<JsonObject>())
                {
                    var ring = feature["ring"].AsArray().Select(p => Tile((double)p[0], (double)p[1], minX, maxY, size)).ToList();
                    var clipped = new List<(int, int)>();
                    foreach (var p in Clip(ring))
                        if (((int)Math.Round(p.x), (int)Math.Round(p.y)) is var q && (clipped.Count == 0 || clipped[^1] != q)) clipped.Add(q);
                    if (clipped.Count > 1 && clipped[0] == clipped[^1]) clipped.RemoveAt(clipped.Count - 1);
                    if (clipped.Count < 3) continue;
                    string layer = (string)feature["layer"];
                    if (!layers.TryGetValue(layer, out var features)) layers[layer] = features = new();
                    features.Add(clipped);
                }
            return Results.Bytes(Message(tile =>
            {
                foreach (var (name, features) in layers)
                    Field(tile, 3, Message(layer =>
                    {
                        layer.WriteTag(15, WireFormat.WireType.Varint); layer.WriteUInt32(2);
                        layer.WriteTag(1, WireFormat.WireType.LengthDelimited); layer.WriteString(name);
                        foreach (var ring in features)
                            Field(layer, 2, Message(f =>
                            {
                                f.WriteTag(3, WireFormat.WireType.Varint); f.WriteUInt32(3);   // POLYGON
                                Field(f, 4, Message(g => { foreach (uint v in Geometry(ring)) g.WriteUInt32(v); }));
                            }));
                        layer.WriteTag(5, WireFormat.WireType.Varint); layer.WriteUInt32(Extent);
                    }));
            }), "application/x-protobuf");
        });
    }

    // A [longitude, latitude] point in the tile's units (0..Extent, y down).
    static (double x, double y) Tile(double lng, double lat, double minX, double maxY, double size)
    {
        double mx = lng * Half / 180, my = Math.Log(Math.Tan((90 + lat) * Math.PI / 360)) * 6378137;
        return ((mx - minX) / size * Extent, (maxY - my) / size * Extent);
    }

    // The ring cut to the tile's square, one side at a time.
    static List<(double x, double y)> Clip(List<(double x, double y)> ring)
    {
        foreach (var (axis, edge, keepBelow) in new[] { (0, 0.0, false), (0, (double)Extent, true), (1, 0.0, false), (1, (double)Extent, true) })
        {
            var kept = new List<(double x, double y)>();
            for (int i = 0; i < ring.Count; i++)
            {
                var (a, b) = (ring[i], ring[(i + 1) % ring.Count]);
                double va = axis == 0 ? a.x : a.y, vb = axis == 0 ? b.x : b.y;
                bool ina = keepBelow ? va <= edge : va >= edge, inb = keepBelow ? vb <= edge : vb >= edge;
                if (ina) kept.Add(a);
                if (ina != inb)
                {
                    double t = (edge - va) / (vb - va);
                    kept.Add((a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t));
                }
            }
            ring = kept;
        }
        return ring;
    }

    // MoveTo the first point, LineTo the others, ClosePath; each move a zigzag-encoded delta.
    static IEnumerable<uint> Geometry(List<(int x, int y)> ring)
    {
        static uint Zigzag(int v) => (uint)((v << 1) ^ (v >> 31));
        int cx = 0, cy = 0;
        for (int i = 0; i < ring.Count; i++)
        {
            if (i == 0) yield return 1 | 1 << 3;
            if (i == 1) yield return 2 | (uint)(ring.Count - 1) << 3;
            yield return Zigzag(ring[i].x - cx);
            yield return Zigzag(ring[i].y - cy);
            (cx, cy) = ring[i];
        }
        yield return 7 | 1 << 3;
    }

    static void Field(CodedOutputStream o, int number, byte[] message)
    {
        o.WriteTag(number, WireFormat.WireType.LengthDelimited);
        o.WriteBytes(ByteString.CopyFrom(message));
    }

    static byte[] Message(Action<CodedOutputStream> write)
    {
        using var stream = new MemoryStream();
        var o = new CodedOutputStream(stream);
        write(o);
        o.Flush();
        return stream.ToArray();
    }
}
