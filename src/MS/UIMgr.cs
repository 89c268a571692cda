/*
 * Manages UI panels: creates them by type, parents them to layer transforms and tracks one
 * instance per UIType. Open<T> maps the class name to a UIType, reuses or creates the instance,
 * then pushes it and calls its Open. Only main panels enter the stack; Push hands each one Pop as
 * its closeEvent, and Pop restores the panel underneath. Also provides static tip helpers,
 * conversions between the effects camera and the main camera, pointer-over-UI raycasts and
 * toggling of registered input fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MS
{
    public class UIMgr : SingletonMono<UIMgr>
    {
        public EventSystem eventSystem;
        public Canvas canvas2D;
        /// <summary>
        /// Camera that renders the UI; used for conversions between UI positions and screen
        /// positions.
        /// </summary>
        [SerializeField] Camera cameraEffects;
        [SerializeField] Transform layerMain2D;
        [SerializeField] public Transform layarPops2D;
        [SerializeField] Transform layarMask2D;
        [SerializeField] Transform layarPrior2D;
        [SerializeField] Transform layerRayMask2D;
        public Transform layerRoot3D;
        /// <summary>
        /// Type of the main panel on top of the stack; None after CloseAll or once the stack
        /// empties.
        /// </summary>
        [SerializeField] UIType currMainUI;

        #region 区分类型
        public static UIAnimTip2D UIMoveTip2D(ResponseBase response)
        {
            // Response tips are always logged with their error flag.
            return UIMoveTip2D(response.Tip, response.Error, true);
        }

        public static UIAnimTip2D UIMoveTip2D(string tip, bool error = false, bool log = false)
        {
            // An empty or null tip opens nothing and returns null.
            if (string.IsNullOrEmpty(tip))
            {
                return null;
            }
            if (log)
            {
                Log.Warn(string.Format("UITip[{0}]={1}", error, tip));
            }
            Color c = error ? Color.red : Color.white;
            // Tip text and colour reach the panel as Open arguments.
            return UIMgr.Ins.Open<UIAnimTip2D>(tip, c);
        }

        public static UIStaticTip2D UIStaticTip2D(string tip, Action callback = null)
        {
            UIStaticTip2D uiTip2D = UIMgr.Ins.Open<UIStaticTip2D>();
            uiTip2D.SetContent(tip, callback);
            return uiTip2D;
        }

        public static UIInput UIInput(string title, string desc, string input = "", Action<bool, string> clickEvent = null)
        {
            UIInput uiInput = UIMgr.Ins.Open<UIInput>();
            uiInput.SetContent(title, desc, input, clickEvent);
            return uiInput;
        }
        #endregion

        public Camera CameraEffects { get { return cameraEffects; } }
        public Transform LayerMain { get { return layerMain2D; } }
        public Transform LayerPops { get { return layarPops2D; } }
        public Transform LayarMask { get { return layarMask2D; } }

        public UIType CurrUI
        {
            get { return currMainUI; }
            set { currMainUI = value; }
        }
        /// <summary>
        /// Holds only main panels; the top one has focus.
        /// </summary>
        Stack<UIBase> stack = new Stack<UIBase>();
        /// <summary>
        /// One instance per type, kept after closing so Open can reuse it.
        /// </summary>
        Dictionary<UIType, UIBase> dictOpened = new Dictionary<UIType, UIBase>();
        /// <summary>
        /// Types whose creation is under way; Open returns null for them instead of creating a
        /// second instance.
        /// </summary>
        Dictionary<UIType, UIType> dictOpening = new Dictionary<UIType, UIType>();

        public List<InputField> inputFieldsList = new List<InputField>();

        protected override void Awake()
        {
            base.Awake();
            layarMask2D.gameObject.SetActive(true);
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
        }

        public T GetUI<T>() where T : UIBase
        {
            string name = typeof(T).Name;
            // Enum.Parse throws if the class name is not a UIType member, so panel class names
            // must match enum names exactly.
            UIType type = (UIType)Enum.Parse(typeof(UIType), name);
            if (dictOpened.ContainsKey(type))
            {
                // Returns the instance even if it is closed; null only if it was never created.
                return dictOpened[type] as T;
            }
            else
            {
                return default(T);
            }
        }

        public void OpenByUIName(string UIName, string content)
        {
            // 获取类型
            Type uiType = Assembly.Load("Assembly-CSharp").GetType(UIName ?? "");   // 此处必须指定程序集的名字
            // The name must be a full type name found in that assembly, including namespace, and
            // the type must derive from UIBase.
            if (uiType != null && typeof(UIBase).IsAssignableFrom(uiType))
            {
                // 反射获取Open方法
                MethodInfo method = this.GetType().GetMethod("Open", BindingFlags.Public | BindingFlags.Instance).MakeGenericMethod(uiType);
                try
                {
                    // 调用Open方法
                    method.Invoke(this, new object[] { new object[] { content } });
                }
                catch (Exception ex)
                {
                    Debugger.LogError("调用Open<" + UIName + ">时发生错误: " + ex.Message);
                }
            }
            else
            {
                Debugger.LogError("无法找到名为" + nameof(MS) + "." + UIName + "的UI类型，或该类型未继承自UIBase");
            }
        }

        public T Open<T>(params object[] args) where T : UIBase
        {
            string name = typeof(T).Name;
            UIType type = (UIType)Enum.Parse(typeof(UIType), name);
            // Animated tips skip the current-main shortcut, so repeated tips reopen the same
            // instance with new arguments.
            if (type == UIType.UIAnimTip2D)
            {

            }
            else if (currMainUI == type)
            {
                // Re-opening the main panel that is already current returns it without calling
                // Open, so new args are ignored.
                return dictOpened[type] as T;
            }

            if (dictOpening.ContainsKey(type))
            {
                return default(T);
            }
            // Otherwise the instance is taken from dictOpened if it exists, or created and
            // parented if it does not.
            T ui = default(T);
            if (dictOpened.ContainsKey(type))
            {
                ui = dictOpened[type] as T;
            }
            else
            {
                dictOpening.Add(type, type);
                ui = Tool.CreateObjGetCom<T>(name, null);
                // Outside play mode the new object is destroyed at once and null is returned.
                if (!Application.isPlaying)
                {
                    DestroyImmediate(ui.gameObject);
                    return default(T);
                }
                dictOpening.Remove(type);
                dictOpened.Add(type, ui);
                // The panel's Layer decides which layer transform it is parented under.
                Transform root = GetLayerRoot(ui.Layer);
                ui.transform.SetParentReset(root);
            }
            // Push runs before Open, so the panel is already on the stack and has Pop as
            // closeEvent when it opens.
            Push(ui);
            ui.Open(args);

            return ui;
        }

        #region 2D 3D
        public void Open2DUI(UIType type, params object[] args)
        {
            if (!dictOpened.ContainsKey(type))
            {
                // The first open is handed to AssetMgr with the args; later opens reuse the
                // instance without the opening guard or the current-main shortcut.
                AssetMgr.Ins.Load2DUI(type, args);
            }
            else
            {
                UIBase ui = dictOpened[type];
                Push(ui);
                ui.Open(args);
            }
        }

        public void Open3DUI(UIType type, Vector3 pos = default, params object[] args)
        {
            if (!dictOpened.ContainsKey(type))
            {
                AssetMgr.Ins.Load3DUI(type, pos, args);
            }
            else
            {
                UIBase ui = dictOpened[type];
                Push(ui);
                // Reuse calls Open without args; only UIStaticTip3D gets pos and args, through
                // SetStartInfo.
                ui.Open();
                if (ui is UIStaticTip3D)
                {
                    UIMgr.Ins.GetUI<UIStaticTip3D>().SetStartInfo(pos, args, null);
                }
            }
        }
        #endregion

        #region 关闭
        public void Close(UIType type)
        {
            if (dictOpened.ContainsKey(type))
            {
                UIBase ui = dictOpened[type];
                // Closing an unknown type or an already closed panel does nothing.
                if (ui.IsOpen)
                {
                    Log.Warn(string.Format("Close ui = {0}", type));
                    ui.Close();
                }
            }
        }

        public void CloseAll(bool containPop = true)
        {
            // A copy is iterated because closing a main panel can run Pop, which pops or replaces
            // the stack.
            List<UIBase> list = stack.ToList();
            foreach (UIBase item in list)
            {
                Close(item.Type);
            }
            // Cleared anyway so no entry survives even if a close did not run Pop.
            stack.Clear();
            currMainUI = UIType.None;
            if (containPop)
            {
                // Copied for the same reason; main panels were already closed above, so only open
                // non-main panels are closed here.
                List<UIBase> values = dictOpened.Values.ToList();
                foreach (UIBase item in values)
                {
                    if (!item.IsMain && item.IsOpen)
                    {
                        item.Close();
                    }
                }
            }
        }
        #endregion

        void Push(UIBase ui)
        {
            // Non-main panels never enter the stack and leave currMainUI unchanged.
            if (!ui.IsMain)
            {
                return;
            }
            currMainUI = ui.Type;
            if (stack.Count > 0)
            {
                stack.Peek().FocusOut();
            }
            stack.Push(ui);
            // Replaces any earlier closeEvent on this panel.
            ui.closeEvent = new Action<UIType>(Pop);
        }

        // UIBase ui 发生隐藏调用
        void Pop(UIType type)
        {
            currMainUI = UIType.None;
            // Removes the entry of the closing panel, whether or not it is on top.
            bool wasTop = stack.Count > 0 && stack.Peek().Type == type;
            if (wasTop)
            {
                stack.Pop();
            }
            else
            {
                // Stack enumerates top first and its constructor pushes in order, so Reverse keeps
                // the order. Example: bottom→top A,B,C; closing B enumerates C,A; reversed A,C;
                // the new stack has C on top.
                stack = new Stack<UIBase>(stack.Where(u => u.Type != type).Reverse());
            }
            if (stack.Count > 0)
            {
                UIBase ui = stack.Peek();
                // Focus is given back only when the removed panel was on top; removing a lower one
                // leaves the top focused.
                if (wasTop)
                {
                    ui.FocusIn();
                }
                currMainUI = ui.Type;
            }
        }

        public Transform GetLayerRoot(UILayer layer)
        {
            if (layer == UILayer.Main2D)
            {
                return layerMain2D;
            }
            else if (layer == UILayer.RayMask2D)
            {
                return layerRayMask2D;
            }
            else if (layer == UILayer.Pops2D)
            {
                return layarPops2D;
            }
            else if (layer == UILayer.Mask2D)
            {
                return layarMask2D;
            }
            else if (layer == UILayer.Prior2D)
            {
                return layarPrior2D;
            }
            else
            {
                // Any layer not listed above, including 3D layers, goes to layerRoot3D.
                return layerRoot3D;
            }
        }

        /// <summary>
        /// 场景的OverLay UI层位置，并不是真实世界位置
        /// </summary>
        public Vector3 ConvertPos2To3(Vector3 pos2)
        {
            // The screen-space z from the effects camera is passed on unchanged as the depth for
            // the main camera.
            Vector3 posScreen = cameraEffects.WorldToScreenPoint(pos2);
            return ConvertScreen2World(posScreen);
        }

        /// <summary>
        /// UI坐标是overlay,只有 x,y
        /// </summary>
        public Vector3 ConvertPos3To2(Vector3 pos3)
        {
            Vector3 posScreen = Camera.main.WorldToScreenPoint(pos3);
            return ConvertScreen2UI(posScreen);
        }

        public Vector3 ConvertScreen2World(Vector3 posScreen)
        {
            return Camera.main.ScreenToWorldPoint(posScreen);
        }

        public Vector3 ConvertScreen2UI(Vector3 posScreen)
        {
            Vector3 pos2 = cameraEffects.ScreenToWorldPoint(posScreen);
            // z is zeroed so the result lies on the UI plane.
            pos2.z = 0;
            return pos2;
        }

        /// <summary>
        /// 判断指针是否在UI上（通常将鼠标用于鼠标，fingerid用于触屏）
        /// </summary>
        /// <param name="fingerID"></param>
        /// <returns></returns>
        public bool IsPointerOverUIObject(int fingerID = 0)
        {
            return EventSystem.current.IsPointerOverGameObject(fingerID);
        }

        public bool IsPointerOverUIObject(Vector2 screenPosition, List<RaycastResult> results)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = screenPosition;

            // The hits are written into the caller's list, so the caller can inspect what was hit
            // as well as get the bool.
            EventSystem.current.RaycastAll(eventData, results);

            return results.Count > 0;
        }

        public List<RaycastResult> GraphicRaycaster(GraphicRaycaster graphicRaycaster, Vector2 pos)
        {
            PointerEventData eventData = new PointerEventData(EventSystem.current);
            eventData.position = pos;
            List<RaycastResult> results = new List<RaycastResult>();
            // Only this raycaster's graphics are tested, and each call returns a new list.
            graphicRaycaster.Raycast(eventData, results);
            return results;
        }

        public void SetActiveInputFields(bool isActive)
        {
            if (inputFieldsList.Count > 0)
            {
                for (int i = 0; i < inputFieldsList.Count; i++)
                {
                    if (isActive)
                    {
                        // Only fields whose state differs are changed; an empty list does nothing.
                        if (!inputFieldsList[i].interactable)
                        {
                            inputFieldsList[i].interactable = true;
                        }
                    }
                    else
                    {
                        if (inputFieldsList[i].interactable)
                        {
                            inputFieldsList[i].interactable = false;
                        }
                    }
                }
            }
        }
    }
}
