/*
 * A singleton, created on first use, that holds the fixed upgrade tables: gold prices per track
 * and the multipliers applied at each level. Each getter returns the table entry at the given
 * index and throws IndexOutOfRangeException outside the table.
 */
using UnityEngine;

public class LevelUpData
{

    private static LevelUpData instance;

    /// <summary>
    /// Price tables have six entries with the last one repeated, so a maxed track (index 5) still
    /// reads a price.
    /// </summary>
    private int[] weaponsUpNeedGold = { 1500, 3000, 6000,9000,12000 ,12000};//武器升级花的总钱

    private int[] bloodUpNeedGold = {1500, 3000, 6000, 9000, 12000, 12000 };//玩家血量升级花的总钱

    private int[] scoreUpNeedGold = {1000, 2500, 5000, 8000, 11000, 11000 };//得分加成升级花的总钱

    private int[] timeLoseNeedGold = {1200, 2400, 5500, 8500, 11500, 11500 };//时空扰乱花的总钱

    private int[] skillUpNeedGold = {2000, 5000, 8000, 11000, 14000, 14000 };//主动技能倍率的总钱

    /// <summary>
    /// Multiplier tables have five entries, one per purchase, indexed by the level before buying.
    /// </summary>
    private float[] skillUp = {1.2f, 1.5f, 2, 2.5f, 3 };//主动技能倍率

    private float[] hitAndScoreUp = {1.1f, 1.2f, 1.3f, 1.4f, 1.5f };//武器攻击力，玩家得分加成

    public static LevelUpData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LevelUpData();
            }

            return instance;
        }

    }


    public int GetWeaponsUpNeedGold(int index)
    {
        return weaponsUpNeedGold[index];
    }


    public int GetBloodUpNeedGold(int index)
    {
        return bloodUpNeedGold[index];
    }

    public int GetScoreUpNeedGold(int index)
    {
        return scoreUpNeedGold[index];
    }

    public int GetTimeLoseNeedGold(int index)
    {
        return timeLoseNeedGold[index];
    }

    public int GetSkillUpNeedGold(int index)
    {
        return skillUpNeedGold[index];
    }

    public float GetSkillUp(int index)
    {
        return skillUp[index];
    }

    public float GetHitAndScoreUp(int index)
    {
        return hitAndScoreUp[index];
    }
}
