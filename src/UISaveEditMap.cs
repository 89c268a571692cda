using MS;

/// <summary>
/// 保存地图编辑的界面；no behaviour beyond UIBase (its buttons live on the prefab).
/// </summary>
public class UISaveEditMap : UIBase
{
}
