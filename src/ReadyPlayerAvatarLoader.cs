using System.Collections.Generic;
using GLTFast;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Concurrent;
using BestHTTP;
using MS;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.Serialization;

/// <summary>
/// Holds the loaded avatar and reports when loading has finished.
/// </summary>
public class ReadyPlayerAvatarLoader : MonoBehaviour
{
    [SerializeField] private string avatarUrl;

    bool IsInitFinished;

    private readonly List<SkinnedMeshRenderer> meshRenderersList = new List<SkinnedMeshRenderer>();

    public async UniTask LoadLodAvatar(string avatrUrl)
    {
        
    }
    // Start is called before the first frame update
    void Start()
    {
    }

    private bool loading;

    /// <summary>
    /// Returns false until IsInitFinished is set.
    /// </summary>
    public bool IsAvatarFinishLoad()
    {
        if (!IsInitFinished)
        {
            return false;
        }

        return true;
    }
    
    // Update is called once per frame
    void Update()
    {
    }

    public GameObject mainAvatar;

    private SkinnedMeshRenderer mainMeshRenderer;

    private void OnDestroy()
    {
        // DestroyImmediate removes the avatar in the same frame as this loader, not at the end of
        // the frame.
        if (mainAvatar != null)
        {
            DestroyImmediate(mainAvatar);
        }
    }
}
