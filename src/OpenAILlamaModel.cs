/*
 * Serializable data shapes for the vector store. TrainingVectorData is built from an embedding and
 * turned into JSON for the training upload, SearchVectorData describes a search, and the other
 * classes hold a status, a message and a data list from server replies.
 */
using OpenAI;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class AIUploadToESFiles
{
    public string status;
    public string message;
    public List<TrainingVectorData> data=new List<TrainingVectorData>();
}

[Serializable]
public class TrainingVectorData
{
    public long userId;
    public string sessionId;
    public string text;
    public string spaceId;
    public string fileName;
    public List<float> textVector= new List<float>();
}

[Serializable]
public class SearchVectorData
{
    public long userId;
    public string sessionId;
    public string spaceId;
    public long size;
    public List<float> searchVector = new List<float>();
}

[Serializable]
public class VectorSearchResult
{
    public string status;
    public string message;
    public List<VectorSearchResultData> data=new List<VectorSearchResultData>();
}

[Serializable]
public class VectorSearchResultData
{
    public string text;
    /// <summary>
    /// Unlike the float lists that are sent, the returned vector arrives as a single string.
    /// </summary>
    public string textVector;
}
