namespace MS
{
    /// <summary>
    /// 列表滚动的数据基类
    /// </summary>
    public class TDataBase
    {
    
    }
}
