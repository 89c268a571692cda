/*
 * Wraps a page bar and a refresh panel whose buttons always call whichever actions the latest open
 * call supplied. Every open and close clears the button listeners first, so reopening replaces the
 * earlier handlers instead of stacking them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 创建空间面板的列表辅助：翻页栏（上一页、下一页、页码）和刷新面板。
/// The list that is open binds its own page actions; closing unbinds them, so only the open list
/// reacts to the buttons.
/// </summary>
public class ListHelper_CreateSpace : MonoBehaviour
{
    [Header("翻页")]
    public GameObject flipPageRoot;
    public Button btnLastPage;
    public Button btnNextPage;
    public Text textPageInfo;

    [Header("刷新")]
    public GameObject refreshPanel;
    public Button btnRefresh;

    /// <summary>
    /// 打开翻页栏，按钮调用当前列表的上一页、下一页。
    /// </summary>
    public void OpenFlipPage(Action lastPage, Action nextPage)
    {
        // Without this clearing, a second OpenFlipPage would leave the first list's handlers
        // attached, and one click would turn both lists' pages.
        btnLastPage.onClick.RemoveAllListeners();
        btnNextPage.onClick.RemoveAllListeners();
        // A null action leaves that button with no listener, so clicking it does nothing.
        if (lastPage != null) btnLastPage.onClick.AddListener(() => lastPage());
        if (nextPage != null) btnNextPage.onClick.AddListener(() => nextPage());
        flipPageRoot.SetActive(true);
    }

    public void CloseFlipPage()
    {
        btnLastPage.onClick.RemoveAllListeners();
        btnNextPage.onClick.RemoveAllListeners();
        flipPageRoot.SetActive(false);
    }

    public void SetFlipPageButtonState(bool lastPageInteractable, bool nextPageInteractable)
    {
        btnLastPage.interactable = lastPageInteractable;
        btnNextPage.interactable = nextPageInteractable;
    }

    /// <summary>页码，如 "1/5"</summary>
    public void SetPageInfo(string pageInfo)
    {
        textPageInfo.text = pageInfo;
    }

    /// <summary>
    /// 打开刷新面板；点击刷新时先关闭面板再调用 refresh。
    /// </summary>
    public void OpenRefreshPanel(Action refresh)
    {
        btnRefresh.onClick.RemoveAllListeners();
        // The panel closes before refresh runs, so a refresh that reopens the panel is not undone
        // by this close.
        btnRefresh.onClick.AddListener(() =>
        {
            CloseRefreshPanel();
            refresh?.Invoke();
        });
        refreshPanel.SetActive(true);
    }

    public void CloseRefreshPanel()
    {
        btnRefresh.onClick.RemoveAllListeners();
        refreshPanel.SetActive(false);
    }
}
