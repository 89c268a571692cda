/*
 * Loads the poker room prefab under a parent once, starts the game right after, and destroys the
 * room on request. The component registers itself as instance each time it is enabled.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexasHoldemPoker
{
    public class TexasPokerRoom : MonoBehaviour
    {
        [SerializeField]
        private GameObject mTexasPokerRoom;

        [SerializeField]
        private Transform mTexasPokerRoomParent;

        public static TexasPokerRoom instance;

        private void OnEnable()
        {
            instance = this;
        }

        public async Task<GameObject> LoadTexasPokerRoom()
        {
            // If a room is already held, returns at once without loading or starting the game. The
            // task result is null on every path.
            if (mTexasPokerRoom != null)
            {
                return null;
            }

            mTexasPokerRoom = await LoadGameObjectManager.LoadGameObject(GameObjectConfig.TexasPokerRoom, mTexasPokerRoomParent);
            Debugger.Log("加载游戏房间");

            //加载的时候，通知游戏部分开始进入
            GameControl.instance.StartGame();

            return null;
        }

        public void DisTexasPokerRoom()
        {
            if (mTexasPokerRoom == null)
            {
                return;
            }

            Destroy(mTexasPokerRoom);
        }
    }
}
