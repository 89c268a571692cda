// Stand-in for the OpenAI Unity package's request and response models (namespace OpenAI, not available here):
// only the types and fields this project uses. Names map to the API's snake_case JSON through CustomNamingStrategy.
using System.Collections.Generic;

namespace OpenAI
{
    public interface IResponse
    {
        ApiError Error { get; set; }
        string Warning { get; set; }
    }

    public class ApiError
    {
        public string Message { get; set; }
        public string Type { get; set; }
    }

    public class ChatMessage
    {
        public string Role { get; set; }
        public string Content { get; set; }
    }

    public class CreateChatCompletionRequest
    {
        public string Model { get; set; }
        public List<ChatMessage> Messages { get; set; }
    }

    public class ChatChoice
    {
        public ChatMessage Message { get; set; }
    }

    public class CreateChatCompletionResponse : IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
        public List<ChatChoice> Choices { get; set; }
    }

    public class CreateEmbeddingsRequest
    {
        public string Model { get; set; }
        public string Input { get; set; }
    }

    public class EmbeddingData
    {
        public List<float> Embedding { get; set; }
    }

    public class CreateEmbeddingsResponse : IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
        public List<EmbeddingData> Data { get; set; }
    }

    public class CreateFineTuneRequest
    {
        public string TrainingFile { get; set; }
        public string Model { get; set; }
    }

    public class FineTune
    {
        public string Id { get; set; }
        public string FineTunedModel { get; set; }
    }

    public class FineTuneResponse : FineTune, IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
    }

    public class OpenAIFileResponse : IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
        public string Id { get; set; }
    }

    public class DeleteResponse : IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
    }
}
