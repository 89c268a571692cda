/*
 * An IMessage that also carries the GameObject that sent it.
 */
using UnityEngine;

[System.Serializable]
public class InfoIMessage : IMessage
{
    //需要知道发送者
    public GameObject sender;
}
