/*
 * Deals a floor's cards onto the panels under this object, and saves or restores a floor in
 * progress through PlayerPrefs. Refresh and RestoreFromTemp both go through Lay. Lay gives the
 * first cards.Length panels a card and hides all the others, so Total and CountAvailable look only
 * at that first stretch. SaveTemp writes the card codes and the hidden positions, and
 * RestoreFromTemp reads them back for the same floor.
 */
using System.Linq;
using App.Extensions;
using App.Model.Data;
using UnityEngine;
using UnityEngine.Events;

namespace App.UI.Quest
{
  /// <summary>
  /// フロアのパネル群（GameObject名がマップ名：Panels8, Panels16...）
  /// </summary>
  public class Panels : MonoBehaviour
  {
    // 一時保存のキー（値は「フロア;カードの種類;取得済みの位置」）
    private static readonly string TempKey = "PanelsTemp";

    private Panel[] panels;
    private int total;

    /// <summary>
    /// Found once, inactive children included, so panels that Lay hides stay in the array in the
    /// same order.
    /// </summary>
    private Panel[] All {
      get {
        if (panels == null) panels = GetComponentsInChildren<Panel>(true);
        return panels;
      }
    }

    public void Refresh(FloorCards cards)
    {
      Refresh(cards, true);
    }

    public void Refresh(FloorCards cards, bool isShuffle)
    {
      var types = cards.Types.ToArray();
      Lay(isShuffle ? types.Shuffle() : types, new int[0]);
    }

    public void AddClickHandler(UnityAction<GameObject> handler)
    {
      foreach (var panel in All) panel.AddClickHandler(handler);
    }

    /// <summary>
    /// 裏返しのまま残っているパネルの数
    /// </summary>
    public int CountAvailable()
    {
      return All.Take(total).Count(p => p.gameObject.activeSelf);
    }

    public int Total()
    {
      return total;
    }

    public Panel Get(int index)
    {
      return All[index];
    }

    /// <summary>
    /// 途中のフロアを保存する（history：まだ戦っていないペアのGameObjectのInstanceID）
    /// </summary>
    public void SaveTemp(int floor, int[] history)
    {
      var shown = All.Take(total).ToList();
      var codes = shown.Select(p => (int) p.CurrentCard.CardType);
      // A hidden panel counts as taken unless its InstanceID is in history, so a pair not yet
      // fought comes back face down on restore.
      var taken = shown.Where(p => !p.gameObject.activeSelf && (history == null || !history.Contains(p.gameObject.GetInstanceID())))
                       .Select(p => shown.IndexOf(p));
      // For example, floor 3 with codes 1,4,2 and panel 1 taken is saved as "3;1,4,2;1".
      PlayerPrefs.SetString(TempKey, floor + ";" + string.Join(",", codes) + ";" + string.Join(",", taken));
      PlayerPrefs.Save();
    }

    public bool HasRestoreData(int floor)
    {
      return PlayerPrefs.GetString(TempKey, "").Split(';')[0] == floor.ToString();
    }

    public void RestoreFromTemp(int floor)
    {
      if (!HasRestoreData(floor)) return;
      var data = PlayerPrefs.GetString(TempKey).Split(';');
      var cards = data[1].Split(',').Select(code => new FloorCard(int.Parse(code))).ToArray();
      // With nothing taken the third field is empty, and RemoveEmptyEntries leaves no index to
      // parse.
      var taken = data[2].Split(new[] {','}, System.StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
      Lay(cards, taken);
    }

    public void ClearTepmp()
    {
      PlayerPrefs.DeleteKey(TempKey);
    }

    // カードを順に配り、カードのないパネルと取得済みのパネルは隠す
    private void Lay(FloorCard[] cards, int[] taken)
    {
      total = cards.Length;
      for (var i = 0; i < All.Length; i++)
      {
        All[i].CurrentCard = i < total ? cards[i] : null;
        All[i].gameObject.SetActive(i < total && !taken.Contains(i));
      }
    }
  }
}
