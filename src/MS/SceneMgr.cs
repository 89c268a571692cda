/*
 * Wraps Unity's SceneManager to load scenes by name and read the active scene's name, and keeps a
 * sceneLoaded callback registered for the lifetime of this component.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

namespace MS
{
    /// <summary>
    /// @Function       场景管理器
    /// </summary>
    public class SceneMgr : Entity
    {
        [SerializeField] private bool isLoading = false;

        [SerializeField] private Scene currScene;
        [SerializeField] private string nextScene;
        /// <summary>
        /// Found through Singleton, which locates an existing scene instance and never creates one.
        /// </summary>
        public static SceneMgr Ins
        {
            get { return Singleton<SceneMgr>.Ins; }
        }

        public bool IsLoading
        {
            get { return isLoading; }
        }

        public Scene CurrScene
        {
            get { return currScene; }
        }

        protected override void Awake()
        {
            base.Awake();

            // Subscribed in Awake and removed in OnDestroy so the static sceneLoaded event does
            // not keep calling a destroyed manager.
            SceneManager.sceneLoaded += ExecuteWhenLoaded;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            SceneManager.sceneLoaded -= ExecuteWhenLoaded;
        }

        private void ExecuteWhenLoaded(Scene scene, LoadSceneMode sceneModel)
        {

        }

        /// <summary>
        /// 加载场景
        /// </summary>
        /// <param name="sceneName"></param>
        /// <param name="loadSceneMode"></param>
        public void LoadScene(string sceneName, LoadSceneMode loadSceneMode = LoadSceneMode.Single)
        {
            if (isLoading)
            {
                return;
            }

            // LoadSceneMode.Single unloads the scenes currently open, and Additive keeps them.
            SceneManager.LoadScene(sceneName, loadSceneMode);
        }

        /// <summary>
        /// 获取当前场景名称
        /// </summary>
        /// <returns></returns>
        public string GetCurrSceneName()
        {
            // This is the active scene, which need not be the scene loaded most recently in
            // Additive mode.
            return SceneManager.GetActiveScene().name;
        }
    }
}
