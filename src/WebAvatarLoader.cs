using UnityEngine;
using UnityEngine.Events;
using DrariNia.Actors.Avatars;
using TriLibCore;
using UnityEngine.Networking;
using NWH.Common.SceneManagement;
using Cinemachine;
using VRFramework.Manager;
using MS.UI;
using MS;
using Mirror;
using Mirror.Examples.NetRooms;
using Siccity.GLTFUtility;
using Mono.CSharp;
using UnityEngine.TextCore.LowLevel;
using NWH.DWP2.ShipWakeParticles;
using Beebyte.Obfuscator;
using GLTFast;

[Skip]
public class WebAvatarLoader : MonoBehaviour
{
    /// <summary>
    /// Log tag for messages from this loader.
    /// </summary>
    private const string TAG = "WebAvatarLoader";
    GameObject avatar;
    string avatarUrl = "";
    void Start()
    {
    }
}
