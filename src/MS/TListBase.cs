/*
 * Keeps a pool of item components, one per data entry, cloned from a template child of the list's
 * GridLayoutGroup. RefreshData replaces the data list and clones items only when there are fewer
 * items than entries. It then fills and shows one item per entry and hides the rest, so the pool
 * only grows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MS
{
    /// <summary>
    /// 列表滚动基类
    /// </summary>
    public class TListBase<TData, TItem> : Entity where TData : TDataBase where TItem : TItemBase<TData>
    {
        protected ScrollRect scrollRect;
        protected GameObject listRoot;
        protected GameObject listPrefab;

        protected List<TData> dataList = new List<TData>();
        protected List<TItem> itemList = new List<TItem>();

        public List<TData> DataList
        {
            get { return dataList; }
        }

        public List<TItem> ItemList
        {
            get { return itemList; }
        }
        
        public bool resetPos;

        #region 初始化

        protected override void Awake()
        {
            base.Awake();
            InitObject();
        }

        #endregion

        public void RefreshData(List<TData> dataList)
        {
            this.dataList = dataList;
            RefreshUI();
        }

        protected virtual void RefreshUI()
        {
            CreateItem();
            RefreshItem();
        }

        protected void CreateItem()
        {
            InitObject();

            // Example: 5 entries and 3 items give 2 clones; 2 entries and 3 items give a negative
            // count, so no clones are made.
            int count = dataList.Count - itemList.Count;
            for (int i = 0; i < count; i++)
            {
                TItem item = Asset.Instantiate(listPrefab, listRoot.transform, false).GetComponent<TItem>();
                item.Show(false);
                itemList.Add(item);
            }
        }

        protected void RefreshItem()
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                TItem item = itemList[i];
                // With 3 items and 2 entries, items 0 and 1 are shown and refreshed, and item 2 is
                // hidden.
                bool isRefresh = i < dataList.Count;
                item.Show(isRefresh);
                if (isRefresh)
                {
                    TData data = dataList[i];
                    item.RefreshData(data);
                }
            }

            //重置位置
            if (scrollRect != null && resetPos)
            {
                // (1, 1) puts both scroll axes at their top or right end.
                scrollRect.normalizedPosition = new Vector2(1, 1);
            }
        }

        /// <summary>
        /// Runs on Awake and again before each creation pass; each lookup is skipped once its field
        /// is set. The template is the grid's first child and is deactivated so it never shows as a
        /// row. Clones are appended after it, so it stays child 0.
        /// </summary>
        private void InitObject()
        {
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>();
            }

            if (scrollRect == null)
            {
                scrollRect = GetComponentInChildren<ScrollRect>();
            }

            if (listRoot == null)
            {
                listRoot = gameObject.GetComponentInChildren<GridLayoutGroup>().gameObject;
            }

            if (listPrefab == null)
            {
                listPrefab = listRoot.transform.GetChild(0).gameObject;
            }

            listPrefab.SetActive(false);
        }
    }
}
