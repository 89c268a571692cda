/*
 * Holds a status, timestamp and message response whose data is a list of placed models, each
 * storing coordinates, rotation and scale as strings.
 */
using System;
using System.Collections.Generic;

public class CustomModlesCollection1
{
    public string status, timestamp;
    public string message { get; set; }
    public List<test> data = new List<test>();
}

[Serializable]
public class test
{
    public string id; //空间物品ID
    public string userId; //用户ID
    public string modelFileName; //模型名称  avatar_7
    public string lng;
    public string lat;
    public string altitude;
    public string rotationY;
    public string scale;
}
