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
        public object Param { get; set; }
        public object Code { get; set; }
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
        public float? Temperature { get; set; }
        public int? MaxTokens { get; set; }
    }

    public class ChatChoice
    {
        public ChatMessage Message { get; set; }
        public int Index { get; set; }
        public string FinishReason { get; set; }
    }

    public class Usage
    {
        public int PromptTokens { get; set; }
        public int CompletionTokens { get; set; }
        public int TotalTokens { get; set; }
    }

    public class CreateChatCompletionResponse : IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
        public string Id { get; set; }
        public string Object { get; set; }
        public long Created { get; set; }
        public string Model { get; set; }
        public List<ChatChoice> Choices { get; set; }
        public Usage Usage { get; set; }
    }

    public class CreateEmbeddingsRequest
    {
        public string Model { get; set; }
        public string Input { get; set; }
        public string User { get; set; }
    }

    public class EmbeddingData
    {
        public string Object { get; set; }
        public List<float> Embedding { get; set; }
        public int Index { get; set; }
    }

    public class CreateEmbeddingsResponse : IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
        public string Object { get; set; }
        public List<EmbeddingData> Data { get; set; }
        public string Model { get; set; }
        public Usage Usage { get; set; }
    }

    public class CreateFineTuneRequest
    {
        public string TrainingFile { get; set; }
        public string ValidationFile { get; set; }
        public string Model { get; set; }
        public string Suffix { get; set; }
    }

    public class FineTune
    {
        public string Id { get; set; }
        public string Object { get; set; }
        public long CreatedAt { get; set; }
        public long? FinishedAt { get; set; }
        public string Model { get; set; }
        public string FineTunedModel { get; set; }
        public string OrganizationId { get; set; }
        public string Status { get; set; }
        public string TrainingFile { get; set; }
        public string ValidationFile { get; set; }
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
        public string Object { get; set; }
        public long Bytes { get; set; }
        public long CreatedAt { get; set; }
        public string Filename { get; set; }
        public string Purpose { get; set; }
    }

    public class DeleteResponse : IResponse
    {
        public ApiError Error { get; set; }
        public string Warning { get; set; }
        public string Id { get; set; }
        public string Object { get; set; }
        public bool Deleted { get; set; }
    }
}
