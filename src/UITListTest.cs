using MS;

/// <summary>
/// 测试列表：TestData 的滚动列表，每行是一个 TestItem。
/// </summary>
public class UITListTest : TListBase<TestData, TestItem>
{
}
