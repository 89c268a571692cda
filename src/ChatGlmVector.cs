/*
 * Holds a text, its float vector and an Id that defaults to a new GUID string.
 */
using System;
using System.Collections.Generic;

public class ChatGlmVector
{
    public ChatGlmVector()
    {
        Id = Id ?? Guid.NewGuid().ToString();
    }

    public string Id { get; set; }

    public string Text { get; set; }

    public IList<float> Vector { get; set; }
}
