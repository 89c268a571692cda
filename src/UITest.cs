/*
 * Edits stored test data. Open lists the values of the saved dictionary, and Close rebuilds the
 * dictionary from the list, keyed by each entry's type, and saves it.
 */
using System.Collections.Generic;
using System.Linq;
using MS;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UITest : UIBase
{
    public UITListTest testList;

    public override void Open(params object[] args)
    {
        base.Open(args);

        List<TestData> dataList = StorageMgr.Ins.Data.testData.testDict.Values.ToList();
        testList.RefreshData(dataList);
    }

    public override void Close()
    {
        base.Close();

        // ToDictionary throws ArgumentException if two entries share a type, in which case nothing
        // is saved.
        Dictionary<TestType, TestData> testDict = testList.DataList.ToDictionary(key => key.type, value => value);
        StorageMgr.Ins.Data.testData.testDict = testDict;
        StorageMgr.Ins.Save();
    }
}
