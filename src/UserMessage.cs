/*
 * Response shapes for a space's comments. SpaceMessageData wraps a list of top-level SpaceMessage
 * entries, and each entry nests its replies in gameSpaceSubCommentList. SubSpaceMessage has the
 * same fields minus subCommentCount and the reply list. Every value is a string, counts included.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;
using Stopwatch = System.Diagnostics.Stopwatch;
using MS;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

public class SpaceMessageData
{
    public string status;
    public string message;
    public string timestamp;
    public List<SpaceMessage> data = new List<SpaceMessage>();
}

public class SpaceMessage
{
    public string id;
    public string userId;
    public string spaceId;
    public string content;
    public string commentId;
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
    public string subCommentCount;
    /// <summary>
    /// Starts as an empty list, so a freshly constructed comment has no replies rather than null.
    /// </summary>
    public List<SubSpaceMessage> gameSpaceSubCommentList = new List<SubSpaceMessage>();
}

public class SubSpaceMessage
{
    public string id;
    public string userId;
    public string spaceId;
    public string content;
    public string commentId;
    public string likeCount;
    public string notLikeCount;
    public string skinCode;
    public string playerName;
    public string commentTime;
    public string likeStatus;
}
