/*
 * Turns in-game purchase requests into granted rewards by keeping a pending purchase label and a
 * payment result that the Android side writes back. Other code raises one of the flags in
 * StaticData.All; every frame Update calls BuyGiftBag_hunhe, which swaps that flag for a purchase
 * label in StaticData.jifeidian. GetJavaResulte_jinli stores the payment result string in the
 * static Resulte, and DaoJu then grants the matching gold, item counts, upgrades or revive, saves
 * them, logs an analytics payment, and returns both values to their idle state. The Java activity
 * is fetched once in Awake and reused by the methods that call into Java.
 */
using UnityEngine;
using System.Collections;//这里用到了用到游戏脚本数组
using System.Collections.Generic;//这里用到了用到游戏脚本存储
using System;
using UnityEngine.UI;
public class AndroidManager : MonoBehaviour
{
    public string testLog = "Java Connect Ready!"; //测试局部变量
    //变量声明
    private static AndroidJavaObject _plugins;//定义一个AndroidJavaObject
    string CurrentPaycode = "0";//当前的计费点 默认为0
    /// <summary>
    /// Shared by the result callback and DaoJu: "STATE_PENDING" is the idle value, and only
    /// "STATE_COMPLETE_OK", "STATE_COMPLETE_CANCEL" and "STATE_COMPLETE_FAIL" are acted on.
    /// </summary>
    public static string Resulte = "STATE_PENDING";//用于判断回调结果，作为全局变量。
    /// <summary>
    /// 局部变量声明
    /// </summary>
    string FromTime;
    public Text VIPButtonText;
    public GameObject Level;
    public Button VIPButton;
    public Button oneClick;
    public Text introduce;
    public Button[] button_1;
    public Text[] btnText;
    public GameObject[] weaponImage;
    public GameObject[] bloodImage;
    public GameObject[] skillImage;
    public GameObject[] tackImage;
    public GameObject[] scoreImage;
    public GameObject[] changeImage;
    public GameObject[] coinImage;
    Dictionary<string, object> gameRankJsonObj = null;//游戏数据数组
    /// <summary>
    /// Grows by 20 random ints each time OtherNotUseData runs; this class never reads it back.
    /// </summary>
    ArrayList notUseData = new ArrayList();//数据保存到数组中
    AttributeUP attributeUP;
    HeroDie heroDie;
    public bool HDbool = false;//判断是否吃到护盾
    MenuScreenController menuScreenController;
    public GameObject hudun;
    public GameObject ZhuRen;
    /// <summary>
    /// Assigned only inside GetInstance, not in Awake, so a component already placed in a scene is
    /// not what GetInstance returns.
    /// </summary>
    static AndroidManager _instance;
    /// <summary>
    /// c#外部调用函数，通过AndroidManager.GetInstance()来调用的函数
    /// </summary>
    /// <returns></returns>
    public static AndroidManager GetInstance()
    {
        //C#单例模式实现
        if (_instance == null)
        {
            //脚本必须通过AddComponent挂载到GameObject上，如果只是new出来，则脚本脱离母体，后面调用的方法都会失效。
            GameObject gameObj = new GameObject("AndroidManager");
            // AddComponent runs Awake on the new component, so on Android the activity is fetched
            // before the instance is returned.
            _instance = gameObj.AddComponent<AndroidManager>();
        }
        return _instance;
    }

    //运行时第一个执行的函数
    void Awake()
    {
        //ios运行时没有AndroidJavaObject,以下代码会报错
        if (Application.platform != RuntimePlatform.Android)
        {
            // Returning here leaves _plugins, attributeUP, heroDie and menuScreenController unset
            // on every other platform.
            return;
        }

        //步骤1
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"); //调用这个类
        // Reads the static currentActivity field of the Unity player class, which gives the
        // running Android activity that the later Call methods use.
        _plugins = jc.GetStatic<AndroidJavaObject>("currentActivity");//调用该类的一个参数
        // Calls the activity's javaResluteFunc with a fixed string argument as soon as the
        // activity is available.
        _plugins.Call("javaResluteFunc", new object[] { "aaaaaaaa" }); //调用该类的一个方法
        attributeUP = new AttributeUP();
        heroDie = new HeroDie();
        menuScreenController = new MenuScreenController();
    }
    void Start()
    {
    }
    /// <summary>
    /// //退出游戏弹出退出框
    /// </summary>
    public void CallJavaExitGame()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // Both guards are needed: the platform check covers editor runs, and the null check covers
        // the case where Awake has not stored an activity.
        if (_plugins == null)
        {
            return;
        }
        _plugins.Call("Exitgame");
    }
    /// <summary>
    /// 显示插屏广告调用插屏广告
    /// </summary>
    public void ShowAD()
    {
    }
    public void ShowBannerAD()
    {
    }
    public void CloseBannerAD()
    {

        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        if (_plugins == null)
        {
            return;
        }
        _plugins.Call("closeBannerAD");
    }
    public void CallJavaTile()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        if (_plugins == null)
        {
            return;
        }
        // Calls the activity's payfail method, with no arguments and no return value.
        _plugins.Call("payfail");//移动计费接口
    }
    //用来判断那个礼包销售状态的调用
    void Update()
    {
        // Runs before DaoJu, so a flag raised earlier in the frame already has its label in place
        // when the result is checked in the same frame.
        BuyGiftBag_hunhe();
        DaoJu();
        if (HDbool)
        {
            // While the shield flag is set, the shield object is snapped to the player object's
            // position every frame, so it follows without being parented.
            hudun.transform.position = ZhuRen.transform.position;
        }
    }

    /// <summary>
    /// 购买礼包
    /// </summary>
    public  void BuyGiftBag_hunhe()
    {
        // Each flag is cleared after it is read, so a purchase request is turned into a label only
        // once. If several flags are set in the same frame, the highest index wins, because each
        // later block overwrites StaticData.jifeidian.
        if (StaticData.All[0])
        {
            StaticData.jifeidian = "6元7000金币";
            Debug.Log("计费点：^&^&^&^&^&^&^&&^&"+StaticData.jifeidian);
            StaticData.All[0] = false;
        }
        if (StaticData.All[1])
        {
            StaticData.jifeidian = "10元15000金币";
            StaticData.All[1] = false;
        }
        if (StaticData.All[2])
        {
            StaticData.jifeidian = "20元33000金币";
            StaticData.All[2] = false;
        }
        if (StaticData.All[3])
        {
            StaticData.jifeidian = "68元128000金币";
            StaticData.All[3] = false;
        }
        if (StaticData.All[4])
        {
            StaticData.jifeidian = "128元288000金币";
            StaticData.All[4] = false;
        }
        if (StaticData.All[5])
        {
            StaticData.jifeidian = "10元优惠礼包";
            StaticData.All[5] = false;
        }
        if (StaticData.All[6])
        {
            StaticData.jifeidian = "6元BOSS杀手";
            StaticData.All[6] = false;
        }
        if (StaticData.All[7])
        {
            StaticData.jifeidian = "6元毁灭打击";
            StaticData.All[7] = false;
        }
        if (StaticData.All[8])
        {
            StaticData.jifeidian = "4元无敌护盾";
            StaticData.All[8] = false;
        }
        if (StaticData.All[9])
        {
            StaticData.jifeidian = "20元超级大礼包";
            StaticData.All[9] = false;
        }
        // The labels set here must match the case strings in DaoJu exactly, or a completed payment
        // falls through to the default branch.
        if (StaticData.All[10])
        {
            Debug.Log("计费点1");
            StaticData.jifeidian = "特权礼包VIP";
            Debug.Log("计费点2");
            StaticData.All[10] = false;
        }
        if (StaticData.All[11])
        {
            StaticData.jifeidian = "30元技能一键满级强化";
            StaticData.All[11] = false;
        }
        if (StaticData.All[12])
        {
            Debug.Log("2元计费");
            StaticData.jifeidian = "2元复活";
            StaticData.All[12] = false;
        }
    }
    /// <summary>
    /// Signs the player profile out of the analytics SDK when the application quits.
    /// </summary>
    void OnApplicationQuit()
    {
        print("application quit");
        Umeng.GA.ProfileSignOff();
    }
    private void OtherNotUseData(int num,int num1)
    {
        for (int i = 0; i < 20; i++)
        {
            // Random.Range with int arguments excludes the upper bound, so the call (5, 40) adds
            // values from 5 to 39.
            notUseData.Add(UnityEngine.Random.Range(num, num1));//随机生成40以内的数据保存在数组中
        }
    }
    /// <summary>
    /// 合并超级礼包调用
    /// </summary>
    /// <param name="strJavaresult"></param>
    public void GetJavaResulte_jinli(string strJavaresult)
    {
        Debug.Log("判断结果：" + Resulte);
        // Only stores the string; the reward is granted on the next frame, when Update runs DaoJu.
        Resulte = strJavaresult;
        Debug.Log("判断结果：=-=-=-=-=-==-=-" + Resulte);

    }
    public void DaoJu()
    {
        // Rewards are granted only while the result is the success string; each case then sets
        // Resulte back to pending and clears the label, which stops the grant from being repeated
        // on the next frame.
        if (Resulte== "STATE_COMPLETE_OK")
        {
            Debug.Log("ok         1");
            switch (StaticData.jifeidian)
            {
                case "6元7000金币":
                    Debug.Log("ok         2");
                    StaticData.gold += 7000;
                    Debug.Log("ok         3");
                    // The saved gold value is always gold plus otherGold, whichever of the two a
                    // case adds to. For example, gold 1000 plus otherGold 0 becomes 8000 saved
                    // after this pack.
                    StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
                    Debug.Log("ok         4");
                    StaticData.jifeidian = string.Empty;
                    Debug.Log("ok         5");
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(6, Umeng.GA.PaySource.AppStore, 7000);
                    Debug.Log("给到道具");
                    break;
                case "10元15000金币":
                    // This pack adds to otherGold instead of gold, but the saved total still
                    // includes both.
                    StaticData.otherGold += 15000;
                    StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(10, Umeng.GA.PaySource.AppStore, 15000);
                    Debug.Log("给到道具");
                    break;
                case "20元33000金币":
                    StaticData.gold += 33000;
                    StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(20, Umeng.GA.PaySource.AppStore, 33000);
                    Debug.Log("给到道具");
                    break;
                case "68元128000金币":
                    StaticData.gold += 128000;
                    StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(68, Umeng.GA.PaySource.AppStore, 128000);
                    Debug.Log("给到道具");
                    break;
                case "128元288000金币":
                    StaticData.otherGold += 288000;
                    StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(128, Umeng.GA.PaySource.AppStore, 288000);
                    Debug.Log("给到道具");
                    break;
                case "10元优惠礼包":
                    // Sets a floor before adding: any count below 19 is first raised to 18. For
                    // example, 3 becomes 18 and then 23, while 25 becomes 30. A count of exactly
                    // 19 is not raised and ends at 24.
                    if (StaticData.movingSdlNumber < 19)
                    {
                        StaticData.movingSdlNumber = 18;
                    }
                    StaticData.movingSdlNumber += 5;
                    StrengthenData.Instance.SaveMovingNumData(StaticData.movingSdlNumber);
                    // Same floor rule for the chain count: 0 becomes 3 and then 8, while 6 becomes
                    // 11.
                    if (StaticData.chainNumber < 4)
                    {
                        StaticData.chainNumber = 3;
                    }
                    StaticData.chainNumber += 5;
                    StrengthenData.Instance.SaveChainNumData(StaticData.chainNumber);
                    // Shield floor: a count below 9 becomes 8 before the +5, so 2 ends at 13.
                    if (StaticData.shieldNumber < 9)
                    {
                        StaticData.shieldNumber = 8;
                    }
                    StaticData.shieldNumber += 5;
                    StrengthenData.Instance.SaveShieldNumData(StaticData.shieldNumber);
                    // Adds 20 random values to notUseData; this has no effect on the items
                    // granted.
                    OtherNotUseData(5, 40);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(10, Umeng.GA.PaySource.AppStore, "Gift", 1, 0);
                    Debug.Log("给到道具");
                    break;
                case "6元BOSS杀手":
                    if (StaticData.chainNumber < 4)
                    {
                        StaticData.chainNumber = 3;
                    }
                    StaticData.chainNumber += 5;
                    StrengthenData.Instance.SaveChainNumData(StaticData.chainNumber);
                    OtherNotUseData(5, 40);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(6, Umeng.GA.PaySource.AppStore, "ChainSkill", 1, 0);
                    Debug.Log("给到道具");
                    break;
                case "6元毁灭打击":
                    if (StaticData.movingSdlNumber < 19)
                    {
                        StaticData.movingSdlNumber = 18;
                    }
                    StaticData.movingSdlNumber += 5;
                    StrengthenData.Instance.SaveMovingNumData(StaticData.movingSdlNumber);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    OtherNotUseData(5, 40);
                    Umeng.GA.Pay(6, Umeng.GA.PaySource.AppStore, "MovingSkill", 1, 0);
                    Debug.Log("给到道具");
                    break;
                case "4元无敌护盾":
                    if (StaticData.shieldNumber < 9)
                    {
                        StaticData.shieldNumber = 8;
                    }
                    StaticData.shieldNumber += 5;
                    StrengthenData.Instance.SaveShieldNumData(StaticData.shieldNumber);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    OtherNotUseData(5, 40);
                    Umeng.GA.Pay(4, Umeng.GA.PaySource.AppStore, "Shield", 1, 0);
                    Debug.Log("给到道具");
                    break;
                case "20元超级大礼包":
                    // The super gift uses the same floors as the smaller packs but adds 10 of each
                    // item, so the minimum results are 28 moving, 13 chain and 18 shield, plus
                    // 20000 otherGold.
                    StaticData.otherGold += 20000;
                    StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
                    if (StaticData.movingSdlNumber < 19)
                    {
                        StaticData.movingSdlNumber = 18;
                    }
                    StaticData.movingSdlNumber += 10;
                    StrengthenData.Instance.SaveMovingNumData(StaticData.movingSdlNumber);
                    if (StaticData.chainNumber < 4)
                    {
                        StaticData.chainNumber = 3;
                    }
                    StaticData.chainNumber += 10;
                    StrengthenData.Instance.SaveChainNumData(StaticData.chainNumber);
                    if (StaticData.shieldNumber < 9)
                    {
                        StaticData.shieldNumber = 8;
                    }
                    StaticData.shieldNumber += 10;
                    StrengthenData.Instance.SaveShieldNumData(StaticData.shieldNumber);
                    OtherNotUseData(5, 40);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(20, Umeng.GA.PaySource.AppStore, "SuperGift", 1, 20000);
                    Debug.Log("给到道具");
                    break;
                case "特权礼包VIP":

                    Debug.Log("666");
                    // A stored value of 1, or no stored value at all since the default is 1, means
                    // not yet bought; the value is changed to 222, so a second VIP result skips
                    // this block.
                    if (PlayerPrefs.GetInt("BuyVIPnum", 1) == 1)
                    {
                        Debug.Log("a");
                        PlayerPrefs.SetInt("BuyVIPnum", 222);
                        Debug.Log("b");
                        // Stores only the day of the month from menuScreenController.time, not the
                        // full date.
                        PlayerPrefs.SetInt("GetDayTime", menuScreenController.time.Day);
                        Debug.Log("c");
                        Debug.Log("d");
                        VIPButtonText.text = "已购买";
                        Debug.Log("e");
                        VIPButton.GetComponent<Button>().interactable = false;
                        Debug.Log("f");
                        menuScreenController.StartGameBuyGiftBag();
                        Debug.Log("g");
                        Resulte = "STATE_PENDING";
                        StaticData.jifeidian = string.Empty;

                        Umeng.GA.Pay(25, Umeng.GA.PaySource.AppStore, "VIPGift", 1, 0);
                    }
                    Debug.Log("给到道具");
                    break;

                case "30元技能一键满级强化":
                    // Saves level 5 for each of the five upgrade slots, disables their buttons and
                    // relabels them; all the arrays used below must have at least five elements.
                    for (int i = 0; i < 5; i++)
                    {
                        StrengthenData.Instance.SaveAllindex(i, 5);
                        button_1[i].interactable = false;
                        btnText[i].text = "满 级";
                    }

                    // Turns on the level images from the current stored level up to index 4. For
                    // example, a weaponLevel of 2 activates images 2, 3 and 4.
                    for (int i = AttributeUP.weaponLevel; i < 5; i++)
                    {
                        weaponImage[i].SetActive(true);
                    }

                    for (int i = AttributeUP.bloodLevel; i < 5; i++)
                    {
                        bloodImage[i].SetActive(true);
                    }

                    for (int i = AttributeUP.skillColdLevel; i < 5; i++)
                    {
                        skillImage[i].SetActive(true);
                    }

                    for (int i = AttributeUP.skillDamageLevel; i < 5; i++)
                    {
                        tackImage[i].SetActive(true);
                    }

                    for (int i = AttributeUP.scoreLevel; i < 5; i++)
                    {
                        scoreImage[i].SetActive(true);
                    }

                    // Hides all five coin images, whatever the current levels are.
                    for (int i = 0; i < 5; i++)
                    {
                        coinImage[i].SetActive(false);
                    }
                    // Each value is set in StaticData for the current session and also saved
                    // through StrengthenData, so it survives a restart.
                    StaticData.attackDamage = 1.5f;
                    StrengthenData.Instance.SaveAttackData(1.5f);
                    StaticData.lifeBoold = 800;
                    StrengthenData.Instance.SaveBloodData(800);
                    StaticData.allSkillColdTime = 3;
                    StrengthenData.Instance.SaveAllSkillTimeData(3f);
                    StaticData.allSkillDamage = 3;
                    // The two skill damage values are multiplied instead of being assigned, so the
                    // result depends on their current values: a chainSkill of 10 becomes 30.
                    StaticData.chainSkill *= 3;
                    StaticData.movingSDlSkill *= 3;
                    StrengthenData.Instance.SaveAllDamageData(3f);
                    StaticData.addScore = 1.5f;
                    StrengthenData.Instance.SaveAddScoreData(1.5f);
                    introduce.text = "基础攻击增加到150%";
                    Level.SetActive(false);
                    oneClick.interactable = false;
                    AttributeUP.isAllClick = true;
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(30, Umeng.GA.PaySource.AppStore, "oneClick", 1, 0);
                    Debug.Log("给到道具");
                    break;
                case "2元复活":
                    Debug.Log("复活");
                    if (heroDie.reborn_1 == null)
                    {

                        // Looks up the revive UI by name only when the cached reference is empty,
                        // then hides it.
                        heroDie.reborn_1 = GameObject.Find("Reborn");
                    }
                    Debug.Log("有没有可能        :" + heroDie.reborn_1);
                    heroDie.reborn_1.SetActive(false);

                    Debug.Log("复活成功");
                    Time.timeScale = 1;
                    // Health restored is one hundredth of the stored maximum. For example, a
                    // lifeBoold of 800 restores 8, which is passed as both revive values.
                    float lifeBloodRecover = StaticData.lifeBoold / 100;
                    Debug.Log(1);

                    // Time is unpaused just before this call, so the revive and the phase change
                    // take effect while the game is running at normal speed.
                    HeroController.Instance.HeroHealth.Revive(lifeBloodRecover, lifeBloodRecover, 0);
                    Debug.Log(2);
                    // Returns the game to the Playing phase and marks on heroDie that a revive was
                    // taken.
                    GameController.Instance.CurrentGamePhase = GamePhase.Playing;
                    Debug.Log(3);
                    heroDie.isClickRebron = true;
                    Debug.Log(4);
                    Resulte = "STATE_PENDING";
                    StaticData.jifeidian = string.Empty;
                    Umeng.GA.Pay(2, Umeng.GA.PaySource.AppStore, "rebron", 1, 0);
                    Debug.Log("给到道具");
                    break;
                default:
                    Debug.Log(StaticData.jifeidian + "---------------------StaticData.jifeidian");
                    break;
            }
        }
        //以下为判断回调结果Resulte 的判断不同返回结果
        if (Resulte == "STATE_COMPLETE_CANCEL")
        {
            // A cancelled payment grants nothing; the state goes back to pending and the label is
            // cleared, so the next purchase starts from a clean state.
            Resulte = "STATE_PENDING";
            StaticData.jifeidian = string.Empty;
            Debug.Log("判断失败的原因是(quxiao)：" + Resulte);
        }
        // A failed payment is handled the same way as a cancel. A successful grant has already
        // reset Resulte to pending, so neither of these branches runs after it.
        if (Resulte == "STATE_COMPLETE_FAIL")
        {
            Resulte = "STATE_PENDING";
            StaticData.jifeidian = string.Empty;
            Debug.Log("判断失败的原因是(shibai)：" + Resulte);
        }
    }
}
