/*
 * Request contracts: a file source starts a request for a URI, returns a cancellable handle and
 * hands a Response to the callback.
 */
using System;
using Mapbox.Map;
using Mapbox.Unity.Utilities;

namespace Mapbox.Platform
{
    public interface IAsyncRequest
    {
        bool IsCompleted { get; }

        void Cancel();

        HttpRequestType RequestType { get; }
    }

    public interface IFileSource
    {
        /// <summary>
        /// Optional arguments: timeout 10, tileId its default value, tilesetId null.
        /// </summary>
        IAsyncRequest Request(string uri, Action<Response> callback, int timeout = 10, CanonicalTileId tileId = default(CanonicalTileId), string tilesetId = null);
    }

    public interface IResource
    {
        string GetUrl();
    }
}
