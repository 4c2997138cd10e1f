using System;
using UnityEngine;
using Random = UnityEngine.Random;
/// <summary>
/// Util functions to used
/// 
/// </summary>
public class Utils
{

    
    /// <summary>
    /// Gets the angle according to x value or y value
    /// </summary>
    /// <returns>The angle.</returns>
    /// <param name="x">The x coordinate.</param>
    /// <param name="y">The y coordinate.</param>
    public static float getAngle(float x, float y)
    {
        // Atan2 gives degrees in (-180, 180]; 0 points along +x.
        float angle = Mathf.Atan2(y, x) * 180 / 3.1415926f;
        
        // Angles from 90 to 180 wrap to a - 90; the rest become a + 270. So (1,0) gives 270, (0,1)
        // gives 360 and (-1,1) gives 45.
        if (angle > 90 && angle < 180)
        {
            angle = 360 + 90 - angle;
        }
        else
        {
            angle = 90 - angle;
        }
        
        angle = 360 - angle;
        return angle;
    }
    
    /// <summary>
    /// To get the random skill
    /// </summary>
    /// <returns><c>true</c>, if random was gotten, <c>false</c> otherwise.</returns>
    /// <param name="_type">Type.</param>
    public static bool getRandom(ESkillType _type)
    {

        float rate = Singleton<SkillManager>.Instance.m_SkillList[(int)_type].rate;
        float ran = UnityEngine.Random.Range(0.0f, 1.0f);
        // True with probability rate: rate 0.25 passes about a quarter of calls, and rate 0 or
        // less never passes.
        return ran < rate;
    }
    /// <summary>
    /// The path collection
    /// </summary>
    /// <returns>The arrow path.</returns>
    /// <param name="type">Type.</param>
    public static string getArrowPath(ESkillType type)
    {
        // Several types share a prefab, and any type without a case falls back to the plain arrow.
        switch (type)
        {
            case ESkillType.Change_RotateBall:
                 return "prefab/arrow/arrow";
            case ESkillType.Change_LaserCannon:
                return "prefab/arrow/arrow_jiguang";
            case ESkillType.Change_BigArrow:
                return "prefab/arrow/arrow_big";
            case ESkillType.Change_Track:
                return "prefab/arrow/arrow_genzong";
            case ESkillType.Change_Sputter:
                return "prefab/arrow/arrow";
            case ESkillType.Change_Radial:
                return "prefab/arrow/arrow_dici";
            case ESkillType.Change_Sniper:
                return "prefab/arrow/arrow_juji";
            case ESkillType.Change_Boomerang:
                return "prefab/arrow/arrow_huixuan";

            case ESkillType.Change_BombCircle:
                return "prefab/arrow/arrow_bombcircle";
                
            case ESkillType.Change_Bomb8:
                return "prefab/arrow/arrow_bomb8";

            case ESkillType.Change_BombCross:
                return "prefab/arrow/arrow_bombcircle";

            case ESkillType.Change_Sickle:
                return "prefab/arrowImage/arrow_sickle";
        case ESkillType.Change_Wave:
            return "prefab/arrowImage/arrow_wave";
        case ESkillType.Change_FireBall:
            return "prefab/arrowImage/arrow_fireball";
        case ESkillType.Change_Shuriken:
            return "prefab/arrowImage/arrow_shuriken";
        case ESkillType.Change_Dumbbell:
            return "prefab/arrowImage/arrow_dumbbell";
        case ESkillType.Change_Sword:
            return "prefab/arrow/arrow_sword";
        case ESkillType.Change_Cross:
            return "prefab/arrowImage/arrow_cross";
        }
        return "prefab/arrow/arrow";
    }
	/// <summary>
	/// Gets the index of the title when kill someone
	/// </summary>
	/// <returns>The title.</returns>
	/// <param name="index">Index.</param>
	public static string getTitle(int index)
	{
		switch (index) {
		case 1:
			return "First Blood!";
		case 2:
			return "Double kill!!";
		case 3:
			return "Killing Spree!!!";
		case 4:
			return "Dominating!!!";
		case 5:
			return "Mega-Kill!!!";
		case 6:
			return "Unstoppable!!!";
		case 7:
			return "Wicked Sick!!!";
		case 8:
			return "M-m-m-m…Monster Kill!!!";
		case 9:
			return "God like!!!";
		case 10:
			return "Holy Shit!!!";
		default:
			// Streaks above 10 repeat the top title; 0 and negative values get an empty string.
			if (index > 10) {
				return "Holy Shit!!!";
			}else
			{
				return string.Empty;
			}
		}
	}
    /// <summary>
	/// Gets the baby identifier.
	/// </summary>
	/// <returns>The baby identifier.</returns>
	/// <param name="id">Identifier.</param>
	/// <param name="entityId">Entity identifier.</param>
	public static string getBabyId(long id,long entityId )
	{
		// Joins the two ids with one space; getBabyId2 splits on that space.
		return id +" "+entityId;
	}
	/// <summary>
	/// Gets the baby identifier2.
	/// </summary>
	/// <returns>The baby identifier2.</returns>
	/// <param name="id">Identifier.</param>
	public static long getBabyId2(string id)
	{
		var ids =  id.Split(' ');
		// Only the first part is parsed, as long, the type getBabyId takes.
		return long.Parse(ids[0]);
	}
    
}
