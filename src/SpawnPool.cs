/*
 * Stores a pool name that reset overwrites; Start and Update do nothing.
 */
using UnityEngine;

// 池子管理
public class SpawnPool : MonoBehaviour
{
  //池子名称
  public string name;

  void Start()
  {

  }

  void Update()
  {

  }

  // 重置名字
  public void reset(string _name)
  {
    name = _name;
  }
}
