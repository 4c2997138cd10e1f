using UnityEngine;

// 老虎机的格子: one cell of a reel. It shows a skill icon and moves between the reel's slots.
public class Tile : MonoBehaviour
{
  // 所属的老虎机
  public SlotMachine slotMachine;
  // 所属的行
  public Line lineScript;
  // 在行里的位置
  public int idx;

  // 显示的技能id
  private int tileType;

  // 补间动画
  private Vector3 from;
  private Vector3 to;
  private float time;
  private float duration;

  // Shows the icon of skill `type`; ids missing from the skill table keep the old icon.
  public void SetTileType(int type)
  {
    tileType = type;
    UISprite sprite = GetComponent<UISprite>();
    if (sprite && Singleton<SkillManager>.Instance.m_SkillList.ContainsKey(type))
    {
      sprite.spriteName = Singleton<SkillManager>.Instance.m_SkillList[type].icon;
    }
  }

  public int GetTileType()
  {
    return tileType;
  }

  // Slots are 130 apart from the top: slot 0 at y 130, slot 1 at y 0 (the row FindMatch reads),
  // slot 2 at y -130.
  private Vector3 slotPosition(int slot)
  {
    return new Vector3(0, 130 - slot * 130, 0);
  }

  // 直接跳到格子
  public void MoveTo(int slot)
  {
    duration = 0;
    transform.localPosition = slotPosition(slot);
  }

  // A spinning step takes one roll interval (0.1 s); the last step slows to 0.3 s.
  public void TweenMoveTo(int slot, bool spinning)
  {
    from = transform.localPosition;
    to = slotPosition(slot);
    time = 0;
    duration = spinning ? 0.1f : 0.3f;
  }

  void Update()
  {
    if (duration <= 0) return;
    time += Time.deltaTime;
    transform.localPosition = Vector3.Lerp(from, to, time / duration);
    if (time >= duration) duration = 0;
  }
}
