/*
 * Holds a unit's combat and pickup stats as plain fields with no behaviour of its own. The static
 * members give shared starting values for attack, range and timing.
 */
using UnityEngine;

public class PlayerDatas : MonoBehaviour {

    private string arrowPath = "prefab/arrow/arrow";

    public static float HitInterInit = 0.5f;
    public static float hitSpeedInit = 1.5f;
    public static float distanceInit = 8f;
    public static float hitInit = 25f;
    /// <summary>
    /// These act as multipliers, and 1 leaves the scaled value unchanged.
    /// </summary>
    public float replyHP = 1;
    public float replyExp = 1;
    public float defenceRatio = 1;
    public int shieldCount = 0;
    public int ShurikenCount = 0;

    /// <summary>
    /// It has no initializer here, so it starts at 0.
    /// </summary>
    public static float defenceInit;
	public float hit ;
    public float distance;
    public float defence;
    public float hitInter;
    public float hitSpeed;

    public bool arrowThroughWall;
    public int reboundCount;
    public bool staticMiss;
    public float critRate;
    public float vampireRatio;
    public float reboundHitRatio;
    public ESkillType arrowType;
    public float radialTime;
    public ESkillType arrowImageType;
    public static string arrowDefaultPath = "prefab/arrow/arrow";
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
