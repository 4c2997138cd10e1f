/*
 * Gives every child mesh a reddish emission flash that fades when Hitted is called. Start caches
 * each child renderer's material, the material's original emission color, and a working color that
 * begins at startColor. The hit coroutine blends the working colors toward the originals over
 * eight short steps. It then snaps each material back to its original color and rearms the working
 * color for the next flash.
 */
using UnityEngine;
using System.Collections;

// player控制器
public class BodyController : MonoBehaviour
{
  public GameObject HeadMask;
  public GameObject HandMask;
  public GameObject EffectMask;
  public GameObject TrailMask;

  // 粒子颜色
  private Color[] bodyOldColor;
  private Color[] bodyNewColor;
  // 粒子材质集合
  private Material[] bodyMaterials;

  // 初始颜色
  private Color startColor = new Color(1f, 0.3f, 0.3f);

  // 是否显示颜色
  private bool haveColor = true;

  // 入口方法
  void Start()
  {
    // 子节点的颜色
    MeshRenderer[] mesh = transform.gameObject.GetComponentsInChildren<MeshRenderer>();
    // 初始化颜色
    bodyOldColor = new Color[mesh.Length];
    bodyNewColor = new Color[mesh.Length];
    bodyMaterials = new Material[mesh.Length];
    for (int i = 0; i < mesh.Length; i++)
    {
      // 获得材质
      bodyMaterials[i] = mesh[i].material;

      // 获取自动发光颜色
      if (mesh[i].material.HasProperty("_EmissionColor"))
      {
        bodyOldColor[i] = mesh[i].material.GetColor("_EmissionColor");
      }
      else
      {
        // Materials without an emission property get white as their base. hit never writes to
        // these materials, so this value only feeds the blend.
        bodyOldColor[i] = new Color(1, 1, 1);
      }
      bodyNewColor[i] = startColor;
    }
  }

  // 受到伤害
  public void Hitted()
  {
    // Stopping by name before starting keeps one flash running at a time. bodyNewColor is not
    // reset here, so a second hit continues fading from wherever the first one stopped.
    StopCoroutine("hit");
    StartCoroutine("hit");
  }

  // 受到伤害方法
  IEnumerator hit()
  {
    // 持续伤害时间
    int fps = 8;
    // 持续伤害
    for (int i = 0; i < fps; i++)
    {
      // 遍历所有材质
      for (int j = 0; j < bodyMaterials.Length; j++)
      {
        // 颜色渐变
        Color col = Color.Lerp(bodyNewColor[j], bodyOldColor[j], 1f / (fps+2));
        // Each step moves the working color a tenth of the way toward the original. After eight
        // steps about 0.9^8 ≈ 0.43 of the starting difference remains, and the restore loop below
        // then removes it.
        bodyNewColor[j] = col;
        if (bodyMaterials[j].HasProperty("_EmissionColor"))
        {
          // 赋值颜色
          bodyMaterials[j].SetColor("_EmissionColor", col);
        }
      }
      yield return new WaitForSeconds(0.01f);
    }

    // 恢复成原来的颜色
    for (int j = 0; j < bodyMaterials.Length; j++)
    {
      if (bodyMaterials[j].HasProperty("_EmissionColor"))
      {
        bodyMaterials[j].SetColor("_EmissionColor", bodyOldColor[j]);
      }
      // Resetting to startColor makes the next flash begin from full strength.
      bodyNewColor[j] = startColor;
    }
  }
}
