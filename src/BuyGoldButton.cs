/*
 * Button handlers for the gift packs in the in-game shop. Each handler calls AndroidManager's
 * CallJavaTile. The lower five also report a payment to Umeng analytics with GA.Pay, passing an
 * amount, a store source, an item name, a quantity of 1 and a final price figure. No handler
 * changes gold or stats itself.
 */
using System;
using System.Collections;

using Umeng;
using UnityEngine;
using UnityEngine.UI;

public class BuyGoldButton : MonoBehaviour
{

    public GameObject jinli;

    private AttributeUP attributeUP;
    private HeroDie heroDie;
    private MenuScreenController menuScreenController;

    public  string Resulte = string.Empty;

    private static BuyGoldButton android_unity;

    private static AndroidJavaObject _plugins;

    // current click payCode
    private string CurrentPaycode = "0";

    System.Collections.ArrayList notUseData = new System.Collections.ArrayList();

    // Use this for initialization
    void Start()
    {
        attributeUP = new AttributeUP();
        heroDie = new HeroDie();
        menuScreenController = new MenuScreenController();
    }

    /// <summary>
    /// 购买土豪金礼包
    /// </summary>
    public void TwoYuanClick()
    {
        // The five handlers named after yuan amounts only make the platform call and send no
        // analytics report.
        AndroidManager.GetInstance().CallJavaTile();
    }
    /// <summary>
    /// 购买武器强化礼包
    /// </summary>
    public void SixYuanClick()
    {
        AndroidManager.GetInstance().CallJavaTile();
    }
    /// <summary>
    /// 购买金币礼包
    /// </summary>
    public void TenYuanClick()
    {
        AndroidManager.GetInstance().CallJavaTile();
    }
    /// <summary>
    /// 购买属性强化大礼包
    /// </summary>
    public void TwentyYuanClick()
    {
        AndroidManager.GetInstance().CallJavaTile();
    }
    /// <summary>
    /// 购买武器属性强化礼包
    /// </summary>
    public void ThirtyYuanClick()
    {
        AndroidManager.GetInstance().CallJavaTile();
    }
    /// <summary>
    /// 购买全服大礼包
    /// </summary>
    public void Buy10GiftBag()
    {
        // GA.Pay is sent right after CallJavaTile with no check of any result, reporting 10 for
        // one Gift item.
        AndroidManager.GetInstance().CallJavaTile();
        Umeng.GA.Pay(10, Umeng.GA.PaySource.AppStore, "Gift", 1, 0);
    }
    /// <summary>
    /// 购买怪兽建筑礼包
    /// </summary>
    public void Buy6GiftBag_boss()
    {
        AndroidManager.GetInstance().CallJavaTile();

        OtherNotUseData(5, 40);
        // The two six-amount packs are told apart in analytics only by their item names,
        // ChainSkill and MovingSkill.
        Umeng.GA.Pay(6, Umeng.GA.PaySource.AppStore, "ChainSkill", 1, 0);
    }
    /// <summary>
    /// 购买三角巡逻礼包
    /// </summary>
    public void Buy6GiftBag_HM()
    {
        AndroidManager.GetInstance().CallJavaTile();

        OtherNotUseData(5, 40);
        Umeng.GA.Pay(6, Umeng.GA.PaySource.AppStore, "MovingSkill", 1, 0);
    }
    /// <summary>
    /// 购买护盾之怒礼包
    /// </summary>
    public void Buy4GiftBag()
    {
        AndroidManager.GetInstance().CallJavaTile();
        OtherNotUseData(5, 40);
        Umeng.GA.Pay(4, Umeng.GA.PaySource.AppStore, "Shield", 1, 0);
    }
    /// <summary>
    /// 购买超级礼包
    /// </summary>
    public void Buy20GiftBag()
    {
        AndroidManager.GetInstance().CallJavaTile();
        OtherNotUseData(5, 40);
        // Same report pattern, but this pack passes 20000 as the final price argument, where the
        // other packs pass 0.
        Umeng.GA.Pay(20, Umeng.GA.PaySource.AppStore, "SuperGift", 1, 20000);
    }
 
    void OtherNotUseData(int num, int num1)
    {
        for (int i = 0; i < 20; i++)
        {
            notUseData.Add(UnityEngine.Random.Range(num, num1));
        }
    }
}
