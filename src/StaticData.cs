/*
 * Holds static values shared by many scripts: player stats, skill damage, gold, skill charge
 * counts and purchase flags. Beyond the defaults shown, nothing here sets them.
 */
using UnityEngine;

public class StaticData
{
    //生命值
    public static float lifeBoold;
    //攻击力
    public static float attackDamage;
    //加分数
    public static float addScore;
    //飞机技能参数值
    public static float movingSDlSkill;
    public static float chainSkill;
    public static float allSkillColdTime;
    public static float allSkillDamage;

    //金币数
    public static int gold;
    //战场金币数
    public static int otherGold;
    //技能数
    public static int chainNumber;
    public static int shieldNumber;
    public static int movingSdlNumber;

    //限时礼包标记  Y-BUY
    public static bool vip_liabao; 
    //一键满级 Y-BUY
    public static bool yijianmanji;
	//复活
	public static bool fuhuo;

    /// <summary>
    /// Thirteen unlock flags, all false by default.
    /// </summary>
    public static bool[] All = new bool[13];      //是否解锁 默认为false
    public static string jifeidian=string.Empty;
    /// <summary>
    /// When false, UIexit ignores the Escape key.
    /// </summary>
    public static bool isQuik = true;          //是否拥有退出弹窗
}
