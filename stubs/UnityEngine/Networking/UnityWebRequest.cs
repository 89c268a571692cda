// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (not available here): only the members this project calls.
// Real HTTP through one shared HttpClient; file:// URLs read the local file. The environment variable
// PROGRAM_SERVER (e.g. http://127.0.0.1:5080) sends every http(s) request to that scheme/host/port with the
// original path and query kept (see UnityWebRequest.ApplyProgramServer). Completion comes back on the
// player loop through EngineLoop.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        static readonly HttpRequestOptionsKey<UnityWebRequest> OwnerKey = new HttpRequestOptionsKey<UnityWebRequest>("UnityWebRequest");
        static readonly HttpClient client = CreateClient();

        static HttpClient CreateClient()
        {
            // Redirects use HttpClientHandler's own limit, 50 by default. This stub has no
            // redirectLimit property, unlike Unity, where it defaults to 32.
            var handler = new HttpClientHandler
            {
                AllowAutoRedirect = true,
                UseCookies = false,
                AutomaticDecompression = DecompressionMethods.All,
                ServerCertificateCustomValidationCallback = (message, cert, chain, errors) =>
                {
                    if (message != null && message.Options.TryGetValue(OwnerKey, out var owner) && owner.certificateHandler != null)
                        return cert != null && owner.certificateHandler.Validate(cert.GetRawCertData());
                    return errors == SslPolicyErrors.None;
                }
            };
            return new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
        }

        // The one place where PROGRAM_SERVER is applied: http(s) URLs keep path and query, scheme/host/port are replaced.
        internal static string ApplyProgramServer(string url)
        {
            string server = Environment.GetEnvironmentVariable("PROGRAM_SERVER");
            if (string.IsNullOrWhiteSpace(server) || string.IsNullOrEmpty(url)) return url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out var original)) return url;
            if (original.Scheme != Uri.UriSchemeHttp && original.Scheme != Uri.UriSchemeHttps) return url;
            if (!Uri.TryCreate(server.Trim(), UriKind.Absolute, out var target)) return url;
            var builder = new UriBuilder(original) { Scheme = target.Scheme, Host = target.Host, Port = target.Port };
            return builder.Uri.AbsoluteUri;
        }

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        bool aborted, disposed;
        long contentLength = -1;
        long received;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        public bool useHttpContinue { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public ulong downloadedBytes => (ulong)Interlocked.Read(ref received);
        public ulong uploadedBytes { get; private set; }
        public float downloadProgress
        {
            get
            {
                if (isDone) return 1f;
                long total = Interlocked.Read(ref contentLength);
                return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
            }
        }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);

        public static UnityWebRequest Put(string uri, byte[] bodyData) =>
            new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

        const string FormUrlEncoded = "application/x-www-form-urlencoded";

        // The string is escaped as a whole and sent as application/x-www-form-urlencoded.
        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            if (!string.IsNullOrEmpty(form))
                request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(EscapeURL(form))) { contentType = FormUrlEncoded };
            return request;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            byte[] data = SerializeSimpleForm(formFields);
            if (data.Length > 0) request.uploadHandler = new UploadHandlerRaw(data) { contentType = FormUrlEncoded };
            return request;
        }

        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) =>
            Post(uri, multipartFormSections, GenerateBoundary());
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            var request = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), null);
            byte[] data = SerializeFormSections(multipartFormSections, boundary);
            request.uploadHandler = new UploadHandlerRaw(data)
            {
                contentType = "multipart/form-data; boundary=" + Encoding.UTF8.GetString(boundary)
            };
            return request;
        }

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return "";
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if (b < 128 && (char.IsLetterOrDigit(c) || c == '-' || c == '_' || c == '.' || c == '~' || c == '*')) sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        public static byte[] GenerateBoundary()
        {
            var random = new System.Random();
            var chars = new char[40];
            const string pool = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            for (int i = 0; i < chars.Length; i++) chars[i] = pool[random.Next(pool.Length)];
            return Encoding.ASCII.GetBytes(chars);
        }

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            if (formFields == null || formFields.Count == 0) return Array.Empty<byte>();
            var sb = new StringBuilder();
            foreach (var field in formFields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(EscapeURL(field.Key)).Append('=').Append(EscapeURL(field.Value ?? ""));
            }
            return Encoding.UTF8.GetBytes(sb.ToString());
        }

        public static byte[] SerializeFormSections(List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            string b = Encoding.UTF8.GetString(boundary);
            var body = new MemoryStream();
            void Write(string text) { var bytes = Encoding.UTF8.GetBytes(text); body.Write(bytes, 0, bytes.Length); }
            if (multipartFormSections != null)
            {
                foreach (var section in multipartFormSections)
                {
                    Write("--" + b + "\r\nContent-Disposition: form-data");
                    if (!string.IsNullOrEmpty(section.sectionName)) Write("; name=\"" + section.sectionName + "\"");
                    if (!string.IsNullOrEmpty(section.fileName)) Write("; filename=\"" + section.fileName + "\"");
                    Write("\r\n");
                    if (!string.IsNullOrEmpty(section.contentType)) Write("Content-Type: " + section.contentType + "\r\n");
                    Write("\r\n");
                    var data = section.sectionData ?? Array.Empty<byte>();
                    body.Write(data, 0, data.Length);
                    Write("\r\n");
                }
            }
            Write("--" + b + "--\r\n");
            return body.ToArray();
        }

        /// <summary>
        /// This stub accepts header changes even after SendWebRequest, and such a change races with
        /// BuildMessage on the worker task. Unity throws InvalidOperationException once the request
        /// has been sent.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            if (value == null) throw new ArgumentException("Cannot set a request header with a null value");
            requestHeaders[name] = value;
        }
        public string GetResponseHeader(string name) =>
            responseHeaders != null && responseHeaders.TryGetValue(name, out var v) ? v : null;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            cancel = new CancellationTokenSource();
            if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
            var token = cancel.Token;
            Task.Run(() => RunAsync(token));
            return operation;
        }

        public void Abort()
        {
            if (isDone || aborted) return;
            aborted = true;
            if (operation == null) { Complete(0, null, Result.ConnectionError, "Request aborted"); return; }
            try { cancel?.Cancel(); } catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            if (!isDone) Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
        }

        async Task RunAsync(CancellationToken token)
        {
            long code = 0;
            Dictionary<string, string> headers = null;
            Result outcome = Result.Success;
            string message = null;
            var handler = downloadHandler;
            try
            {
                handler?.Begin();
                string target = ApplyProgramServer(url);
                if (target != null && target.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] bytes = await File.ReadAllBytesAsync(LocalPath(target), token);
                    Interlocked.Exchange(ref contentLength, bytes.Length);
                    handler?.Receive(bytes, bytes.Length);
                    Interlocked.Exchange(ref received, bytes.Length);
                    code = 200;
                }
                else
                {
                    using var message2 = BuildMessage(target);
                    using var response = await client.SendAsync(message2, HttpCompletionOption.ResponseHeadersRead, token);
                    code = (long)response.StatusCode;
                    headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in response.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in response.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                    if (response.Content.Headers.ContentLength is long length) Interlocked.Exchange(ref contentLength, length);
                    if (method != kHttpVerbHEAD)
                    {
                        using var stream = await response.Content.ReadAsStreamAsync(token);
                        var buffer = new byte[81920];
                        int read;
                        while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                        {
                            handler?.Receive(buffer, read);
                            Interlocked.Add(ref received, read);
                        }
                    }
                    if (code >= 400)
                    {
                        outcome = Result.ProtocolError;
                        message = $"HTTP/{response.Version.Major}.{response.Version.Minor} {code} {response.ReasonPhrase}";
                    }
                }
            }
            catch (OperationCanceledException)
            {
                outcome = Result.ConnectionError;
                message = aborted ? "Request aborted" : "Request timeout";
            }
            catch (FileNotFoundException) { outcome = Result.ConnectionError; message = "Cannot connect to destination host"; }
            catch (DirectoryNotFoundException) { outcome = Result.ConnectionError; message = "Cannot connect to destination host"; }
            catch (HttpRequestException e)
            {
                outcome = Result.ConnectionError;
                message = ConnectionErrorText(e);
            }
            catch (Exception e)
            {
                outcome = Result.ConnectionError;
                message = aborted ? "Request aborted"
                    : e is UriFormatException || e is InvalidOperationException || e is NotSupportedException || e is ArgumentException ? "Malformed URL" : "Unknown Error";
            }
            try { handler?.End(outcome == Result.Success, aborted); } catch { }
            EngineLoop.Post(() => Complete(code, headers, outcome, message));
        }

        static string ConnectionErrorText(HttpRequestException e)
        {
            if (e.InnerException is AuthenticationException || e.InnerException?.InnerException is AuthenticationException)
                return "Unable to complete SSL connection";
            if (e.InnerException is SocketException se)
                return se.SocketErrorCode == SocketError.HostNotFound || se.SocketErrorCode == SocketError.NoData || se.SocketErrorCode == SocketError.TryAgain
                    ? "Cannot resolve destination host" : "Cannot connect to destination host";
            return "Cannot connect to destination host";
        }

        internal static string LocalPath(string fileUrl)
        {
            string path = fileUrl.Substring(fileUrl.IndexOf(':') + 1);
            if (path.StartsWith("//localhost/", StringComparison.OrdinalIgnoreCase)) path = path.Substring(11);
            else if (path.StartsWith("//")) path = path.Substring(2);
            if (path.Length >= 3 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
            return Uri.UnescapeDataString(path);
        }

        HttpRequestMessage BuildMessage(string target)
        {
            var message = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), target);
            message.Options.Set(OwnerKey, this);
            // useHttpContinue is ignored here, so no Expect: 100-continue header is ever sent.
            // Unity adds that header while the property is true, which is its default.
            message.Headers.ExpectContinue = false;
            byte[] body = uploadHandler?.data;
            requestHeaders.TryGetValue("Content-Type", out string contentType);
            if (contentType == null) contentType = uploadHandler?.contentType;
            if (body != null || contentType != null)
            {
                message.Content = new ByteArrayContent(body ?? Array.Empty<byte>());
                message.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
                // uploadedBytes jumps to the full body length as soon as the message is built,
                // before any byte is sent. Unity counts bytes as they actually go out.
                uploadedBytes = (ulong)(body?.Length ?? 0);
            }
            foreach (var h in requestHeaders)
            {
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return message;
        }

        void Complete(long code, Dictionary<string, string> headers, Result outcome, string message)
        {
            if (isDone) return;
            responseCode = code;
            responseHeaders = headers;
            if (outcome == Result.Success && downloadHandler != null && !downloadHandler.ProcessContent(this))
            {
                outcome = Result.DataProcessingError;
                message = downloadHandler.error ?? "Data Processing Error, see Download Handler error";
            }
            result = outcome;
            error = message;
            isDone = true;
            operation?.Finish();
        }
    }
}
