// Stand-in for Unity's WWWForm, multipart form sections and the legacy WWW class (not available here): only the members this project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
        string fileName { get; }
        string contentType { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        readonly string name;
        readonly byte[] bytes;
        readonly string type;

        public MultipartFormDataSection(string name, byte[] data, string contentType) { this.name = name; bytes = data; type = contentType; }
        public MultipartFormDataSection(string name, string data, Encoding encoding, string contentType)
            : this(name, (encoding ?? Encoding.UTF8).GetBytes(data ?? ""), contentType ?? "text/plain; charset=" + (encoding ?? Encoding.UTF8).WebName) { }
        public MultipartFormDataSection(string name, string data) : this(name, data, Encoding.UTF8, null) { }

        public string sectionName => name;
        public byte[] sectionData => bytes;
        public string fileName => null;
        public string contentType => type;
    }

    public class MultipartFormFileSection : IMultipartFormSection
    {
        readonly string name;
        readonly byte[] bytes;
        readonly string file;
        readonly string type;

        public MultipartFormFileSection(string name, byte[] data, string fileName, string contentType)
        {
            this.name = string.IsNullOrEmpty(name) ? "file" : name;
            bytes = data;
            file = string.IsNullOrEmpty(fileName) ? "file.dat" : fileName;
            type = string.IsNullOrEmpty(contentType) ? "application/octet-stream" : contentType;
        }

        public string sectionName => name;
        public byte[] sectionData => bytes;
        public string fileName => file;
        public string contentType => type;
    }
}

namespace UnityEngine
{

    // The legacy WWW: a request that starts when built and that a coroutine yields until it is done. file:// URLs are read at once.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        readonly string address;
        byte[] localBytes;
        string localError;
        Texture2D tex;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            address = url;
            if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                try { localBytes = File.ReadAllBytes(UnityWebRequest.LocalPath(url)); }
                catch (Exception) { localError = "Cannot connect to destination host"; localBytes = Array.Empty<byte>(); }
                return;
            }
            request = new UnityWebRequest(url, postData == null ? UnityWebRequest.kHttpVerbGET : UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(),
                postData == null ? null : new UploadHandlerRaw(postData) { contentType = "application/x-www-form-urlencoded" });
            if (headers != null) foreach (var h in headers) request.SetRequestHeader(h.Key, h.Value);
            request.SendWebRequest();
        }
        public bool isDone => request == null || request.isDone;
        public override bool keepWaiting => !isDone;
        public string error => request == null ? localError : (request.isDone && request.result != UnityWebRequest.Result.Success ? request.error : null);
        public byte[] bytes => request == null ? localBytes : (request.isDone ? request.downloadHandler.data ?? Array.Empty<byte>() : Array.Empty<byte>());

        public Texture2D texture
        {
            get
            {
                if (!isDone) return new Texture2D(2, 2);
                // Once the request is done, the image is decoded into one texture and that same
                // texture is returned on every later read, unlike Unity's WWW, which allocates a
                // new Texture2D on each read of texture.
                if (tex == null)
                {
                    tex = new Texture2D(2, 2);
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        public void Dispose() => request?.Dispose();
    }
}
