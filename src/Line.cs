/*
 * Rotates one reel's tiles by one slot per call. When PayData.down is set, the last tile wraps to
 * slot 0 and gets a new random type. Otherwise the first tile wraps to the end and is retyped. The
 * reordered array is then tweened to its new slot indices.
 */
using UnityEngine;
using System.Collections.Generic;

public class Line : MonoBehaviour
{
  // 小球id
  public int idx;

  // 小人
  public Tile[] items;

  // 随机小球方法
  public void RollCells(SkillIndexClass skill)
  {
    List<Tile> list = new List<Tile>();
    int idx = 0;
    int numberImage = 7;
    int totalSymbols = PayData.totalSymbols;
    int last_Idx = PayData.totalCell - 1;
    if (PayData.down)
    {
      //向下滚动
      //最后一个移动到第一位
      for (int i = last_Idx; i < PayData.totalCell; i++)
      {
        list.Add(items[i]);
        items[i].idx = idx++;
        items[i].MoveTo(0);
        int percent = totalSymbols;
        if (this.idx == 0 || this.idx == 4) percent--;
        int ra = Singleton<GameValues>.Instance.m_skillController.random();
        items[i].SetTileType(ra);
      }

      // The other tiles keep their order behind the wrapped one, so [a,b,c] becomes [c,a,b].
      for (int i = 0; i < last_Idx; i++)
      {
        list.Add(items[i]);
        items[i].idx = idx++;
      }
    }
    else
    {
      //向上滚动
      //第一个移动到最后
      for (int i = 1; i < PayData.totalCell; i++)
      {
        list.Add(items[i]);
        items[i].idx = idx++;
      }

      for (int i = 0; i < 1; i++)
      {
        list.Add(items[i]);
        items[i].idx = idx++;
        items[i].MoveTo(numberImage++);

        int percent = totalSymbols;
        if (this.idx == 0 || this.idx == 4) percent--;
        int ra = Singleton<GameValues>.Instance.m_skillController.random();
        items[i].SetTileType(ra);
      }
    }
    items = list.ToArray();
    for (int i = 0; i < items.Length; i++)
    {
      // skill.value comes from SlotMachine.DoRoll, which passes false only on a reel's final roll.
      items[i].TweenMoveTo(i, skill.value);
    }
  }
}
