using System.Collections.Generic;
using UnityEngine;
using WheelOfFortune.Model;

namespace WheelOfFortune.Handler
{
    /// <summary>
    /// Carries the rewards gained on the wheel into the collecting scene: one instance that is
    /// kept across scene loads, made on first use when no scene holds one.
    /// </summary>
    public class GainedRewardsHandler : MonoBehaviour
    {
        private static GainedRewardsHandler instance;

        public static GainedRewardsHandler Instance
        {
            get
            {
                if (instance == null)
                {
                    new GameObject(nameof(GainedRewardsHandler)).AddComponent<GainedRewardsHandler>();
                }
                return instance;
            }
        }

        public List<Reward> GainedRewards = new List<Reward>();

        private void Awake()
        {
            if (instance != null && instance != this)
            {
                Destroy(gameObject);
                return;
            }
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }
}
