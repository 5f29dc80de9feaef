/*
 * A vertical list: one row an entry, each a copy of ItemBase (the row template) stacked under this
 * object by the template's height. The rows' contents come from the IInfiniteScrollSetup on the
 * same object (the equipment, item or avatar list).
 */
using System.Collections.Generic;
using UnityEngine;

namespace App.UI.Quest {
    /// <summary>
    /// 行の数と中身を与える（InfiniteScrollと同じGameObjectに付ける）
    /// </summary>
    public interface IInfiniteScrollSetup {
        int ItemCount();
        void OnUpdateItem(int index, GameObject item);
    }

    public class InfiniteScroll : MonoBehaviour {
        public GameObject ItemBase;

        private List<GameObject> items = new List<GameObject>();

        #region Methods
        /// <summary>
        /// 行を作り直す
        /// </summary>
        public void RefreshItems() {
            foreach (var item in items) {
                Destroy(item);
            }
            items.Clear();
            var setup = GetComponent<IInfiniteScrollSetup>();
            float height = ItemBase.GetComponent<RectTransform>().sizeDelta.y;
            for (int i = 0; i < setup.ItemCount(); i++) {
                var item = Instantiate(ItemBase, transform);
                item.SetActive(true);
                item.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -height * i);
                setup.OnUpdateItem(i, item);
                items.Add(item);
            }
        }
        #endregion
    }
}
