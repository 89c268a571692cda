// Stand-in for Unity's UnityEngine.AssetBundle (not available here): only the members this project calls.
// Bundle contents cannot be read without the engine: a file that is no bundle (or is missing) gives null, as in
// Unity; a real bundle (UnityFS signature) opens but yields no assets.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {

        static AssetBundle Open(byte[] data, string name)
        {
            if (data == null || data.Length < 7 || Encoding.ASCII.GetString(data, 0, 7) != "UnityFS") return null;
            return new AssetBundle { name = name ?? "" };
        }
        static byte[] ReadHead(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            using var f = File.OpenRead(path);
            var head = new byte[7];
            return f.Read(head, 0, 7) == 7 ? head : null;
        }

        public static AssetBundle LoadFromFile(string path) => Open(ReadHead(path), Path.GetFileName(path ?? ""));
        public static AssetBundle LoadFromMemory(byte[] binary) => Open(binary, "");
        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

        public string[] GetAllAssetNames() => new string[0];
        public T LoadAsset<T>(string name) where T : Object => null;
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object => new AssetBundleRequest(null);
        public AssetBundleRequest LoadAllAssetsAsync() => new AssetBundleRequest(new Object[0]);
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; }
        internal AssetBundleCreateRequest(AssetBundle bundle) { assetBundle = bundle; Finish(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset => allAssets.Length > 0 ? allAssets[0] : null;
        public Object[] allAssets { get; }
        internal AssetBundleRequest(Object[] assets) { allAssets = assets ?? new Object[0]; Finish(); }
    }
}
