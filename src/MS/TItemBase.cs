/*
 * Base for a list row component: RefreshData stores the row's data, then calls the overridable
 * ResetUI and RefreshUI hooks in that order.
 */
namespace MS
{
    /// <summary>
    /// 列表滚动的子物体基类
    /// </summary>
    public class TItemBase<TData> : Entity where TData : TDataBase
    {
        public TData data;
    
        public void RefreshData(TData data)
        {
            this.data = data;
            ResetUI();
            RefreshUI();
        }

        protected virtual void ResetUI()
        {
        
        }

        protected virtual void RefreshUI()
        {
        
        }
    }
}
