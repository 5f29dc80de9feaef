/*
 * Sizes and places one entry of the menu bar in its quarter of the parent width, choosing the slot
 * from the MenuItemType order.
 */
using App.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace App.UI.Quest
{
  public class MenuElement : MonoBehaviour
  {
    /// <summary>
    /// メニュー要素の種類
    /// </summary>
    public enum MenuItemType
    {
      Equipment,
      Item,
      Status,
      BackTop
    }
    public MenuItemType ItemType;

    void Awake()
    {
    }

    void Start()
    {
      var rectTransform = this.gameObject.GetComponent<RectTransform>();
      // Example: with a parent 800 wide and each entry 200 wide, the x offsets are -300, -100, 100
      // and 300 for Equipment, Item, Status and BackTop; reordering the enum moves the entries.
      var parentRect = this.gameObject.transform.parent.GetComponent<RectTransform>();

      // 親要素の4分割する(=1/4 * parent.width)
      rectTransform.sizeDelta = new Vector2(parentRect.rect.width / 4, rectTransform.rect.height);
      // order ごとの移動 + (距離 / 2) - (長さ / 2)
      // 　トップからの距離 = 要素長さ * 列数
      // 　要素の距離 = (要素の長さ / 2) + (要素の長さ * (座標 - 1))
      // 　要素の長さ / 2 を引いて，ボタン自体の中央を求める
      rectTransform.anchoredPosition = new Vector2(
        rectTransform.rect.width / 2 + (rectTransform.rect.width * (int)this.ItemType) - (parentRect.rect.width / 2),
        rectTransform.anchoredPosition.y
      );
    }

    void Update()
    {
    }
  }
}
