/*
 * Holds a tag constant, an avatar object and an empty avatar URL; Start does nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using TriLibCore;
using UnityEngine.Networking;
using NWH.Common.SceneManagement;
using MS;
using Mirror;
using Beebyte.Obfuscator;
using GLTFast;

[Skip]
public class WebAvatarLoader : MonoBehaviour
{
    private const string TAG = "WebAvatarLoader";
    GameObject avatar;
    string avatarUrl = "";
    void Start()
    {
    }
}
