using System.Collections;
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 保存地图编辑的界面（UIMain 的编辑地图按钮打开）：打开期间是移除建筑模式（ConstDef.IsDestroyMode），
/// CesiumBoxExcluder 把右键双击移除的瓦片记入 MathCalc.TempRemovedTiles；保存把这些瓦片发到服务器
/// （ServerResRequester.AddCustomRemovedTiles），关闭时退出该模式。
/// </summary>
public class UISaveEditMap : UIBase
{
    public Button btnSave;

    protected override void Awake()
    {
        base.Awake();

        btnSave.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            StartCoroutine(IESaveRemovedTiles());
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        ConstDef.IsDestroyMode = true;
    }

    public override void Close()
    {
        base.Close();
        ConstDef.IsDestroyMode = false;
    }

    private IEnumerator IESaveRemovedTiles()
    {
        string jsonTilesObj = JsonUtility.ToJson(new TileObjectCollection { entities = MathCalc.TempRemovedTiles });
        yield return new ServerResRequester().AddCustomRemovedTiles(jsonTilesObj);
        MathCalc.TempRemovedTiles.Clear();
        Close();
    }
}
