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
        public MultipartFormDataSection(string name, byte[] data) : this(name, data, null) { }
        public MultipartFormDataSection(byte[] data) : this(null, data, null) { }
        public MultipartFormDataSection(string name, string data, Encoding encoding, string contentType)
            : this(name, (encoding ?? Encoding.UTF8).GetBytes(data ?? ""), contentType ?? "text/plain; charset=" + (encoding ?? Encoding.UTF8).WebName) { }
        public MultipartFormDataSection(string name, string data, string contentType) : this(name, data, Encoding.UTF8, contentType) { }
        public MultipartFormDataSection(string name, string data) : this(name, data, Encoding.UTF8, null) { }
        public MultipartFormDataSection(string data) : this(null, data, Encoding.UTF8, null) { }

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
        public MultipartFormFileSection(byte[] data) : this(null, data, null, null) { }
        public MultipartFormFileSection(string fileName, byte[] data) : this(null, data, fileName, null) { }
        public MultipartFormFileSection(string name, string data, Encoding dataEncoding, string fileName)
            : this(name, (dataEncoding ?? Encoding.UTF8).GetBytes(data ?? ""), fileName, "text/plain; charset=" + (dataEncoding ?? Encoding.UTF8).WebName) { }

        public string sectionName => name;
        public byte[] sectionData => bytes;
        public string fileName => file;
        public string contentType => type;
    }
}

namespace UnityEngine
{
    // Urlencoded while it holds only text fields; multipart/form-data once a binary field is added.
    public class WWWForm
    {
        readonly List<(string name, byte[] data, string fileName, string mimeType)> fields = new List<(string, byte[], string, string)>();
        readonly byte[] boundary = UnityWebRequest.GenerateBoundary();
        bool multipart;

        public void AddField(string fieldName, string value) => AddField(fieldName, value, Encoding.UTF8);
        public void AddField(string fieldName, string value, Encoding e) =>
            fields.Add((fieldName, (e ?? Encoding.UTF8).GetBytes(value ?? ""), null, "text/plain; charset=\"" + (e ?? Encoding.UTF8).WebName + "\""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public void AddBinaryData(string fieldName, byte[] contents) => AddBinaryData(fieldName, contents, null, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) => AddBinaryData(fieldName, contents, fileName, null);
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add((fieldName, contents ?? Array.Empty<byte>(), fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers => new Dictionary<string, string>
        {
            ["Content-Type"] = multipart
                ? "multipart/form-data; boundary=\"" + Encoding.ASCII.GetString(boundary) + "\""
                : "application/x-www-form-urlencoded"
        };

        public byte[] data
        {
            get
            {
                if (!multipart)
                {
                    var sb = new StringBuilder();
                    foreach (var f in fields)
                    {
                        if (sb.Length > 0) sb.Append('&');
                        sb.Append(UnityWebRequest.EscapeURL(f.name)).Append('=').Append(UnityWebRequest.EscapeURL(Encoding.UTF8.GetString(f.data)));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                var sections = new List<IMultipartFormSection>();
                foreach (var f in fields)
                    sections.Add(f.fileName == null ? new MultipartFormDataSection(f.name, f.data, f.mimeType) : new MultipartFormFileSection(f.name, f.data, f.fileName, f.mimeType));
                return UnityWebRequest.SerializeFormSections(sections, boundary);
            }
        }
    }

    // The legacy WWW: a request that starts when built and that a coroutine yields until it is done. file:// URLs are read at once.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest request;
        readonly string address;
        byte[] localBytes;
        string localError;
        Texture2D tex;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form?.data, form?.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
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

        public string url => address;
        public bool isDone => request == null || request.isDone;
        public override bool keepWaiting => !isDone;
        public float progress => request == null ? 1f : request.downloadProgress;
        public string error => request == null ? localError : (request.isDone && request.result != UnityWebRequest.Result.Success ? request.error : null);
        public byte[] bytes => request == null ? localBytes : (request.isDone ? request.downloadHandler.data ?? Array.Empty<byte>() : Array.Empty<byte>());
        public string text => Encoding.UTF8.GetString(bytes);
        public Dictionary<string, string> responseHeaders => request?.GetResponseHeaders() ?? new Dictionary<string, string>();

        public Texture2D texture
        {
            get
            {
                if (!isDone) return new Texture2D(2, 2);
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
