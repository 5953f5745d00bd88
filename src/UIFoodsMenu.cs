/*
 * Builds a scrollable grid of food entries from the FoodsTable and can move the scroll view to a
 * given food. OnShow destroys the previous entries, derives the column count and computes the
 * normalized scroll positions once. It then instantiates one item per table row whose ID is not in
 * exceptFoodsid, telling each item whether its ID is in the user's unlocked list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;

public class UIFoodsMenu : BaseWindow
{
  List<int> exceptFoodsid = new List<int> { 12, 13, 14 };
  int ScorllHorNum = 0;

  private System.Action _onEnd;
  public GameObject foodItems;
  public GameObject content;
  public ScrollRect foodScroll;
  private List<GameObject> _ItemList = new List<GameObject>();
  List<float> itemPositions;
  protected override void OnShow(params object[] param)
  {

    _onEnd = null;
    if (param.Length > 1)
    {
      _onEnd = (System.Action)param[1];
    }

    for (int i = 0; i < _ItemList.Count; i++)
    {
      Destroy(_ItemList[i]);
    }
    _ItemList = new List<GameObject>();
    int FoodRows = TSingleton<TableDB>.Singleton.FoodsTable.RowCount();

    // Two foods per column, so 20 rows minus 3 excluded gives (17 + 1) / 2 = 9 columns, with the
    // +1 rounding an odd count up.
    this.ScorllHorNum = (FoodRows - exceptFoodsid.Count + 1) / 2;
    SetPositionsWithCount();

    for (var i = 0; i < FoodRows; i++)
    {
      var item = TSingleton<TableDB>.Singleton.FoodsTable.GetRowByIndex(i);
      var noExcept = false;
      for (int q = 0; q < exceptFoodsid.Count; q++)
      {
        if (exceptFoodsid[q] == item.m_ID)
        {
          noExcept = true;
          break;
        }
      }
      if (noExcept)
        continue;
      var result = true;
      for (int j = 0; j < GameRecord.User.UnlockFoods.Count; j++)
      {
        if (GameRecord.User.UnlockFoods[j] == item.m_ID)
        {
          result = false;
          break;
        }
      }
      var go = GameObject.Instantiate<GameObject>(foodItems);
      go.transform.SetParent(content.transform, false);
      go.GetComponent<Fooditem>().InitFooditem(item, result);
      this._ItemList.Add(go);
    }
  }
  //根据美食数量来划分控件移动的百分比
  void SetPositionsWithCount()
  {
    if (this.itemPositions == null)
    {
      itemPositions = new List<float>();
      for (int i = 0; i < ScorllHorNum; i++)
      {
        // Computed only on the first show, since the list is kept afterwards. With 9 columns each
        // position is (i - 3) / 4, so column 4 maps to 0.25 and column 6 to 0.75.
        float pos = (i - 3) * 1.0f / (ScorllHorNum - 3 - 3 + 1);
        itemPositions.Add(pos);
      }
    }
  }
  /// <summary>
  /// 改变滚轮的位置。
  /// </summary>
  public void ChangeScrollPosWithID(int id)
  {
    // Food IDs pair up into columns, so id 9 gives row 5. Rows below 4 snap to the start and rows
    // past ScorllHorNum - 3 snap to the end, so itemPositions is indexed only in between.
    int row = (id + 1) / 2;
    float pos = 0;
    if (row < 4)
    {
      pos = 0f;
    }
    else if (row > ScorllHorNum - 3)
    {
      pos = 1f;
    }
    else
    {
      pos = itemPositions[row];
    }
    foodScroll.horizontalNormalizedPosition = pos;
  }
  public void Close()
  {
    this.GetComponent<Animator>().SetInteger("state", 1);
    OnDestroy();
    if (_onEnd != null)
      _onEnd();
  }
}
