// Stand-in for the YoutubePlayer package (YoutubePlayer, not available here): only the member this project calls.
// The watch page is fetched through UnityWebRequest (so PROGRAM_SERVER redirects it) and the first direct stream
// URL of its player response becomes the VideoPlayer's url; nothing is decoded. A page without a direct URL
// (a ciphered or missing stream) is reported as an error and the callback is not called.
using System;
using System.Collections;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;

namespace YoutubePlayer
{
    public class SimpleYoutubeVideo : MonoBehaviour
    {
        public string videoUrl;

        public void VideoPreparePlay(string url, Action<GameObject> onPrepared)
        {
            videoUrl = url;
            StartCoroutine(Resolve(url, onPrepared));
        }

        IEnumerator Resolve(string url, Action<GameObject> onPrepared)
        {
            using (var request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError("YouTube page request failed: " + request.error);
                    yield break;
                }
                string stream = StreamUrl(request.downloadHandler.text);
                if (string.IsNullOrEmpty(stream))
                {
                    Debug.LogError("No playable stream found for " + url);
                    yield break;
                }
                var player = GetComponent<VideoPlayer>();
                if (player != null) player.url = stream;
                onPrepared?.Invoke(gameObject);
            }
        }

        // The page holds "ytInitialPlayerResponse = {...};" (or is that JSON itself); its streamingData lists the formats.
        internal static string StreamUrl(string page)
        {
            if (string.IsNullOrEmpty(page)) return null;
            int start = page.IndexOf("ytInitialPlayerResponse", StringComparison.Ordinal);
            start = start < 0 ? page.IndexOf('{') : page.IndexOf('{', start);
            if (start < 0) return null;
            JObject response;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(page.Substring(start))))
                    response = JObject.Load(reader);
            }
            catch (JsonException) { return null; }
            var data = response["streamingData"];
            if (data == null) return null;
            foreach (var list in new[] { data["formats"], data["adaptiveFormats"] })
            {
                if (!(list is JArray formats)) continue;
                foreach (var format in formats)
                {
                    string u = (string)format["url"];
                    if (!string.IsNullOrEmpty(u)) return u;
                }
            }
            return null;
        }
    }
}
