// Stand-in for glTFast (namespace GLTFast, not available here): only the members this project calls. A glTF is read
// for real (binary container and JSON); its main scene is instantiated as empty GameObjects with the nodes' names
// and transforms. Meshes, materials and textures are not built.
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GLTFast
{
    public class ImportSettings { }

    public class GltfImport : IDisposable
    {
        JObject _gltf;

        public bool LoadingDone { get; private set; }
        public bool LoadingError { get; private set; }

        public Task<bool> LoadGltfBinary(byte[] bytes, Uri uri = null, ImportSettings importSettings = null, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            _gltf = GltfDocument.Read(bytes, "glb", out var error);
            LoadingDone = true;
            LoadingError = _gltf == null;
            if (LoadingError) Debug.LogError("glTFast: " + error);
            return Task.FromResult(!LoadingError);
        }

        public Task<bool> InstantiateMainSceneAsync(Transform parent, CancellationToken cancellationToken = default)
        {
            cancellationToken.ThrowIfCancellationRequested();
            if (_gltf == null) return Task.FromResult(false);
            GltfDocument.InstantiateMainScene(_gltf, parent);
            return Task.FromResult(true);
        }

        public void Dispose() { _gltf = null; }
    }

    // The part of a glTF 2.0 file that the stand-ins use: the JSON document and the node tree of its main scene.
    internal static class GltfDocument
    {
        // extension "glb" expects the binary container, "gltf" the JSON text; returns null and an error otherwise.
        internal static JObject Read(byte[] data, string extension, out string error)
        {
            error = null;
            if (data == null || data.Length == 0) { error = "empty glTF data"; return null; }
            try
            {
                string json;
                if (data.Length >= 12 && BitConverter.ToUInt32(data, 0) == 0x46546C67)
                {
                    uint version = BitConverter.ToUInt32(data, 4);
                    if (version != 2) { error = "unsupported glTF version " + version; return null; }
                    if (data.Length < 20 || BitConverter.ToUInt32(data, 16) != 0x4E4F534A) { error = "glb without JSON chunk"; return null; }
                    int length = (int)BitConverter.ToUInt32(data, 12);
                    if (20 + length > data.Length) { error = "truncated glb"; return null; }
                    json = Encoding.UTF8.GetString(data, 20, length);
                }
                else if (extension != null && extension.TrimStart('.').Equals("glb", StringComparison.OrdinalIgnoreCase))
                {
                    error = "not a glb file (bad magic)";
                    return null;
                }
                else json = Encoding.UTF8.GetString(data);
                var doc = JObject.Parse(json);
                if (doc["asset"]?["version"] == null) { error = "glTF without asset version"; return null; }
                return doc;
            }
            catch (Exception e) { error = e.Message; return null; }
        }

        internal static void InstantiateMainScene(JObject gltf, Transform parent)
        {
            var nodes = gltf["nodes"] as JArray;
            var scenes = gltf["scenes"] as JArray;
            if (nodes == null) return;
            int sceneIndex = gltf["scene"]?.Value<int>() ?? 0;
            var roots = scenes != null && sceneIndex < scenes.Count ? scenes[sceneIndex]["nodes"] as JArray : null;
            if (roots == null) return;
            foreach (var r in roots) CreateNode(nodes, r.Value<int>(), parent);
        }

        static void CreateNode(JArray nodes, int index, Transform parent)
        {
            if (index < 0 || index >= nodes.Count) return;
            var node = nodes[index];
            var go = new GameObject(node["name"]?.ToString() ?? "Node-" + index);
            go.transform.SetParent(parent, false);
            // glTF is right-handed; Unity's x axis is mirrored.
            if (node["translation"] is JArray t && t.Count == 3) go.transform.localPosition = new Vector3(-(float)t[0], (float)t[1], (float)t[2]);
            if (node["rotation"] is JArray q && q.Count == 4) go.transform.localRotation = new Quaternion((float)q[0], -(float)q[1], -(float)q[2], (float)q[3]);
            if (node["scale"] is JArray s && s.Count == 3) go.transform.localScale = new Vector3((float)s[0], (float)s[1], (float)s[2]);
            if (node["children"] is JArray children)
                foreach (var c in children) CreateNode(nodes, c.Value<int>(), go.transform);
        }
    }
}
