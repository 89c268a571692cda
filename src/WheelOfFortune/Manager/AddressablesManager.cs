using UnityEngine;
using UnityEngine.AddressableAssets;

namespace WheelOfFortune.Manager
{
    /// <summary>
    /// Holds the Addressables references of the wheel game: the wheel prefabs (0 normal zone,
    /// 1 safe zone, 2 super zone), the reward row and its fly-in animation.
    /// </summary>
    public class AddressablesManager : MonoBehaviour
    {
        public static AddressablesManager Instance;

        public AssetReference[] WheelAssetReferences;
        public AssetReference ObjectRewardPrefabAssetReference;
        public AssetReference ObjectRewardAnimationPrefabAssetReference;

        private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
