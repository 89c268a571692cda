/*
 * Maps each event type to a single handler that takes one object argument. AddEvent keeps the
 * first handler registered for a type and ignores later ones, RemoveEvent drops the entry, and
 * ExecuteEvent invokes the handler if one exists; types without a handler are skipped silently.
 */
using System.Collections.Generic;
using UnityEngine.Events;

namespace MS
{
    /// <summary>
    /// 逻辑层：事件中心管理类，处理游戏内部逻辑相关的事件
    /// </summary>
    public class EventMgr : Entity
    {
        public static EventMgr Ins
        {
            get { return Singleton<EventMgr>.Ins; }
        }

        /// <summary>
        /// 事件池
        /// </summary>
        private readonly Dictionary<EventTypes, UnityAction<object>> _actionDic = new Dictionary<EventTypes, UnityAction<object>>();

        /// <summary>
        /// 用户添加监听事件的方法
        /// </summary>
        /// <param name="eventTypes">用户自己定义的事件类型</param>
        /// <param name="action">响应事件</param>
        public void AddEvent(EventTypes eventTypes, UnityAction<object> action)
        {
            // A null action throws only for a new type; for a type already present, the call
            // returns without checking it.
            if (!_actionDic.ContainsKey(eventTypes))
            {
                if (action == null)
                {
                    throw new FrameworkException("警告：用户添加了空事件");
                }

                _actionDic.Add(eventTypes, action);
            }
        }

        /// <summary>
        /// 主要用于静态加载界面时的卸载监听事件
        /// </summary>
        /// <param name="eventTypes"></param>
        public void RemoveEvent(EventTypes eventTypes)
        {
            if (_actionDic.ContainsKey(eventTypes))
            {
                _actionDic.Remove(eventTypes);
            }
        }

        /// <summary>
        /// 用户能够手动执行某个事件的响应
        /// </summary>
        /// <param name="eventTypes">用户自己定义的类型</param>
        public void ExecuteEvent(EventTypes eventTypes, object arg0)
        {
            if (_actionDic.TryGetValue(eventTypes, out var actionDic))
            {
                actionDic?.Invoke(arg0);
            }
        }

        /// <summary>
        /// 多个参数时打包成 object[] 传给响应（响应按 object[] 解析）
        /// </summary>
        public void ExecuteEvent(EventTypes eventTypes, params object[] args)
        {
            // Several arguments reach the handler as one object[], for example {true, transform,
            // player}, which it unpacks by index. Passing an explicit object[] also resolves to
            // this overload and gives the same result.
            ExecuteEvent(eventTypes, (object)args);
        }
    }
}
