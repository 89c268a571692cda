// Stand-in for the OpenAI Unity package (namespace OpenAI, not available here; not NuGet's OpenAI, whose API
// differs): only the members this project calls. Requests are the JSON the OpenAI REST API takes, sent over
// UnityWebRequest (so PROGRAM_SERVER redirects them), and the answers are parsed with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;
using UnityEngine.Networking;

namespace OpenAI
{
    // Property names go over the wire in snake_case: FineTunedModel is "fine_tuned_model".
    public class CustomNamingStrategy : SnakeCaseNamingStrategy
    {
    }

    public class Configuration
    {
        public string ApiKey { get; }
        public string Organization { get; }

        // With no key given, the key comes from OPENAI_API_KEY, else from ~/.openai/auth.json ("api_key", "organization").
        public Configuration(string apiKey = null, string organization = null)
        {
            if (string.IsNullOrEmpty(apiKey))
            {
                apiKey = Environment.GetEnvironmentVariable("OPENAI_API_KEY");
                if (string.IsNullOrEmpty(apiKey))
                {
                    string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".openai", "auth.json");
                    if (File.Exists(file))
                    {
                        var auth = JObject.Parse(File.ReadAllText(file));
                        apiKey = (string)auth["api_key"];
                        organization ??= (string)auth["organization"];
                    }
                }
            }
            ApiKey = apiKey;
            Organization = organization;
        }
    }

    public static class ExtensionMethods
    {
        public static void SetHeaders(this UnityWebRequest request, Configuration configuration, string type = null)
        {
            if (!string.IsNullOrEmpty(configuration?.Organization))
                request.SetRequestHeader("OpenAI-Organization", configuration.Organization);
            if (!string.IsNullOrEmpty(configuration?.ApiKey))
                request.SetRequestHeader("Authorization", "Bearer " + configuration.ApiKey);
            if (type != null)
                request.SetRequestHeader("Content-Type", type);
        }

        public static void AddValue(this List<IMultipartFormSection> form, object value, string name)
        {
            if (value != null)
                form.Add(new MultipartFormDataSection(name, Convert.ToString(value, CultureInfo.InvariantCulture)));
        }
    }

    public class OpenAIApi
    {
        const string BasePath = "https://api.openai.com/v1";
        readonly Configuration configuration;

        readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new DefaultContractResolver { NamingStrategy = new CustomNamingStrategy() },
            MissingMemberHandling = MissingMemberHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
        };

        public OpenAIApi(string apiKey = null, string organization = null)
        {
            configuration = new Configuration(apiKey, organization);
        }

        public Task<CreateChatCompletionResponse> CreateChatCompletion(CreateChatCompletionRequest request) =>
            Dispatch<CreateChatCompletionResponse>(BasePath + "/chat/completions", UnityWebRequest.kHttpVerbPOST, request);

        public Task<FineTuneResponse> CreateFineTune(CreateFineTuneRequest request) =>
            Dispatch<FineTuneResponse>(BasePath + "/fine_tuning/jobs", UnityWebRequest.kHttpVerbPOST, request);

        public Task<DeleteResponse> DeleteFile(string id) =>
            Dispatch<DeleteResponse>(BasePath + "/files/" + Uri.EscapeDataString(id ?? string.Empty), UnityWebRequest.kHttpVerbDELETE, null);

        async Task<T> Dispatch<T>(string path, string method, object body) where T : IResponse
        {
            byte[] payload = body == null ? null : Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body, settings));
            string text;
            using (var request = new UnityWebRequest(path, method, new DownloadHandlerBuffer(), payload == null ? null : new UploadHandlerRaw(payload)))
            {
                request.SetHeaders(configuration, payload == null ? null : "application/json");
                var done = new TaskCompletionSource<bool>();
                request.SendWebRequest().completed += _ => done.TrySetResult(true);
                await done.Task;
                text = request.downloadHandler.text;
                if (string.IsNullOrEmpty(text) && request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError("OpenAI request failed: " + request.error);
                    return default;
                }
            }
            T result = JsonConvert.DeserializeObject<T>(text, settings);
            if (result?.Error != null)
                Debug.LogError($"Error Message: {result.Error.Message}\nError Type: {result.Error.Type}\n");
            if (result?.Warning != null)
                Debug.LogWarning(result.Warning);
            return result;
        }
    }
}
