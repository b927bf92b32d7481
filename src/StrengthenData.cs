/*
 * Keeps the player's gold, skill charges, upgrade levels and upgraded stats in PlayerPrefs, under the names of the
 * StaticData fields they fill. Skill charges are stored as the callers hold them: chain 3, shield 8 and moving 18
 * mean that none is left. Gold is kept as one sum and loaded into StaticData.gold.
 */
using UnityEngine;

public class StrengthenData
{

    private static StrengthenData instance;

    public static StrengthenData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new StrengthenData();
            }

            return instance;
        }

    }

    // First run: the starting values.
    public void DataInitialization()
    {
        SaveGoldData(0);
        SaveChainNumData(3 + 3);
        SaveShieldNumData(8 + 3);
        SaveMovingNumData(18 + 3);
        SaveAttackData(1f);
        SaveBloodData(300f);
        SaveAllSkillTimeData(0f);
        SaveAllDamageData(1f);
        SaveAddScoreData(1f);
        SaveChainSkillData(1f);
        SaveSkillData(1f);
        for (int i = 0; i < 5; i++)
        {
            SaveAllindex(i, 0);
        }
    }

    // Every menu start: the saved values into StaticData.
    public void InitializationStaticData()
    {
        StaticData.gold = PlayerPrefs.GetInt("gold");
        StaticData.otherGold = 0;
        StaticData.chainNumber = PlayerPrefs.GetInt("chainNumber");
        StaticData.shieldNumber = PlayerPrefs.GetInt("shieldNumber");
        StaticData.movingSdlNumber = PlayerPrefs.GetInt("movingSdlNumber");
        StaticData.attackDamage = PlayerPrefs.GetFloat("attackDamage");
        StaticData.lifeBoold = PlayerPrefs.GetFloat("lifeBoold");
        StaticData.allSkillColdTime = PlayerPrefs.GetFloat("allSkillColdTime");
        StaticData.allSkillDamage = PlayerPrefs.GetFloat("allSkillDamage");
        StaticData.addScore = PlayerPrefs.GetFloat("addScore");
        StaticData.chainSkill = PlayerPrefs.GetFloat("chainSkill");
        StaticData.movingSDlSkill = PlayerPrefs.GetFloat("movingSDlSkill");
    }

    public void SaveGoldData(int gold)
    {
        PlayerPrefs.SetInt("gold", gold);
    }

    public void SaveChainNumData(int number)
    {
        PlayerPrefs.SetInt("chainNumber", number);
    }

    public void SaveShieldNumData(int number)
    {
        PlayerPrefs.SetInt("shieldNumber", number);
    }

    public void SaveMovingNumData(int number)
    {
        PlayerPrefs.SetInt("movingSdlNumber", number);
    }

    public void SaveAttackData(float value)
    {
        PlayerPrefs.SetFloat("attackDamage", value);
    }

    public void SaveBloodData(float value)
    {
        PlayerPrefs.SetFloat("lifeBoold", value);
    }

    public void SaveAllSkillTimeData(float value)
    {
        PlayerPrefs.SetFloat("allSkillColdTime", value);
    }

    public void SaveAllDamageData(float value)
    {
        PlayerPrefs.SetFloat("allSkillDamage", value);
    }

    public void SaveAddScoreData(float value)
    {
        PlayerPrefs.SetFloat("addScore", value);
    }

    public void SaveChainSkillData(float value)
    {
        PlayerPrefs.SetFloat("chainSkill", value);
    }

    public void SaveSkillData(float value)
    {
        PlayerPrefs.SetFloat("movingSDlSkill", value);
    }

    // Upgrade levels 0..5: 0 weapon, 1 health, 2 skill cooldown, 3 skill damage, 4 score bonus.
    public int GetAllIndex(int which)
    {
        return PlayerPrefs.GetInt("index" + which);
    }

    public void SaveAllindex(int which, int level)
    {
        PlayerPrefs.SetInt("index" + which, level);
    }
}
