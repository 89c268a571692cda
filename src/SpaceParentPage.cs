using UnityEngine;


using Mirror;

using Photon.Pun;
using Photon.Realtime;
using Photon.Voice.Unity;

using UnityEngine.SceneManagement;

/// <summary>
/// SpaceParentPage 는 내부 컴포넌트를 껏다 키기만 할뿐 , 오브젝트 자체는 날아가지않는다.
/// </summary>
public class SpaceParentPage : MonoBehaviour
{

    private void OnEnable()
    {
    }
    private void OnDisable()
    {
    }
    // Start is called before the first frame update
    void Start()
    {
    }
     
    /// <summary>
    /// Stops coroutines and deactivates each direct child. This object itself stays active.
    /// </summary>
    void SpaceParentMapbox(object args)
    {
        StopAllCoroutines();

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }

    }
    /// <summary>
    /// args must be a boxed Vector3. The local player gets the same scale.
    /// </summary>
    private void SetSpaceScale(object args)
    {
        transform.localScale = (Vector3)args;

        (PlayerRolesMaster.Ins.localPlayer).localScale = (Vector3)args;
    }
}
