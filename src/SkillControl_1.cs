/*
 * Runs a chain-lightning skill button. A click spends one charge from StaticData.chainNumber. If
 * fewer than 3 charges are left, the shop opens and the game pauses instead. A successful use
 * calls TriggerUltimate and shows a pickup popup. It also restarts a named coroutine that calls
 * StopItem after activeTime seconds. While isActive, Update rebuilds the chain from the hero to
 * successive nearest enemies, draws one bolt per link and throttles damage per enemy. Start calls
 * Prepare, which fills LightningBolts, so the lists allocated in Awake must already exist.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Umeng;

public class SkillControl_1 : TimedItem
{
    public GameObject Info_1;
    public GameObject shop;
    public GameObject PauseUI;
    public GameObject hero;
    public GameObject skill_1;
    public GameObject windows;
    public Sprite image;
    private Image shady;
    private Text countText;
    private Button btn;
    /// <summary>
    /// Seconds the button stays disabled after a use. ShadyTime drains the overlay fill from 1 to 0
    /// over this span.
    /// </summary>
    private float cooldownTime = 3f;
    private float cooldownElapsed = 0f;
    /// <summary>
    /// Set only by a click that goes through. ShadyTime advances the cooldown only while this is
    /// true.
    /// </summary>
    private bool isClick = false;

    public Sprite[] btnSprite;
    public Image btns;
    float frameTime;
    int index;

    #region 连锁闪电攻击_测试
    [Header("Prefabs")]
    public GameObject lineRendererPrefab;
    public GameObject lightRendererPrefab;

    [Header("Config")]
    public int chainLength;
    public int lightnings;

    private List<LightningBolt> LightningBolts { get; set; }
    private List<EnemyController> Targets { get; set; }
    /// <summary>
    /// Seconds from a click until ChainLightningStop ends the skill.
    /// </summary>
    private float activeTime = 4f;
    /// <summary>
    /// Time.time after which Update may rebuild and redraw the chain again.
    /// </summary>
    private float nextRefresh = 0;
    private float segmentLength = 0.2f;

    void Start()
    {
        shady = transform.Find("Image_1").GetComponent<Image>();
        countText = transform.Find("Text_1").GetComponent<Text>();
        btn = this.gameObject.GetComponent<Button>();

        Prepare();
    }

    #region 点击按钮使用技能
    public void OnClick()
    {
        isClick = true;

        StaticData.chainNumber = StaticData.chainNumber - 1;
        // The lowest 3 charges are never shown or spent, so the label is charges minus 3. For
        // example, 6 becomes 5 and shows 2.
        countText.text = (StaticData.chainNumber - 3).ToString();

        // The use is refused when the decrement leaves fewer than 3. For example, 3 drops to 2,
        // the label shows 0 and the stored count is reset to 3.
        if (StaticData.chainNumber < 3)
        {
            countText.text = "0";

            //技能不可用
            StrengthenData.Instance.SaveChainNumData(3);

            shop.SetActive(true);
            PauseUI.SetActive(false);
            // Pauses the game while the shop is open. CloseShop sets the time scale back to 1.
            Time.timeScale = 0;
            // Clearing the flag keeps ShadyTime from starting a cooldown for a refused use.
            isClick = false;
        }
        else
        {
            StrengthenData.Instance.SaveChainNumData(StaticData.chainNumber);

            #region 触发技能效果
            TriggerUltimate();
            #endregion

            //生成提示词
            GameObject popup = Instantiate(windows);
            popup.GetComponent<ItemPickup>().itemIcon.sprite = image;
            popup.GetComponent<ItemPickup>().itemName.text = I18N.Instance.Get("item_a17_name");
            popup.GetComponent<ItemPickup>().itemText.text = I18N.Instance.Get("item_a17_text");
            // Stopping before starting restarts the timer, so a repeated use runs the full
            // activeTime from the latest click. Both calls use the string form so they refer to
            // the same coroutine.
            StopCoroutine("ChainLightningStop");
            StartCoroutine("ChainLightningStop");

            GA.Use("useChain", 1, 0);
        }
    }
    #endregion

    #region 商店
    public void CloseShop()
    {
        Time.timeScale = 1;
        shop.SetActive(false);
        PauseUI.SetActive(true);
        // When DeathScene.infoToShop_1 is set, closing the shop shows Info_1 instead of the pause
        // UI.
        if (DeathScene.infoToShop_1)
        {
            Info_1.SetActive(true);
            PauseUI.SetActive(false);
        }
    }
    #endregion

    #region 使用技能 隔行时间
    void ShadyTime()
    {
        // With no spendable charges the overlay is cleared and the cooldown does not advance.
        if (StaticData.chainNumber < 3)
        {
            shady.fillAmount = 0;
        }
        else if (isClick == true)
        {
            btn.interactable = false;
            cooldownElapsed += Time.deltaTime;
            // Worked example: 1.5 s elapsed of a 3 s cooldown gives a fill of 0.5.
            shady.fillAmount = (cooldownTime - cooldownElapsed) / cooldownTime;

            if (cooldownElapsed > cooldownTime)
            {
                cooldownElapsed = 0;
                isClick = false;
                btn.interactable = true;
            }
        }
    }
    #endregion

    #region 使用技能按钮动画 
    void FrameCycleAnimation()
    {
        //按钮动画
        frameTime += Time.deltaTime;
        // Frames advance every 0.1 s of scaled time, so the animation freezes while timeScale is
        // 0.
        if (frameTime > .1f)
        {
            index++;
            frameTime = 0;
            if (index > btnSprite.Length - 1)
            {
                index = 0;
            }
            btns.sprite = btnSprite[index];
        }
    }
    #endregion

    void Awake()
    {
        onAwake();
        // The lists are created here so that Prepare, called from Start, can add to them.
        LightningBolts = new List<LightningBolt>();
        Targets = new List<EnemyController>();
    }

    public override void Prepare()
    {
        LightningBolt bolt;
        for (int i = 0; i < chainLength; i++)
        {
            bolt = new LightningBolt(segmentLength, i);
            bolt.Init(lightnings, lineRendererPrefab, lightRendererPrefab);
            LightningBolts.Add(bolt);
        }
    }
    //触发技能
    public override void TriggerUltimate()
    {
        isActive = true;
        BuildChain();
        TriggerUltimate(true);
    }
    /// <summary>
    /// 将目标敌人放进LightningBolt进行连锁
    /// </summary>
    public void BuildChain()
    {
        // Targets also acts as the exclusion list for FindNearestEnemy, so no enemy is linked
        // twice in one chain.
        Targets.Clear();
        //关联目标之间 从一开始连接
        Transform origin = HeroController.Instance.transform;
        for (int i = 0; i < chainLength; i++)
        {
            EnemyController target = EnemyUtils.FindNearestEnemy(origin.position, Targets);
            if (target == null)
            {
                // The chain stops early when no further enemy is found. The bolts past the found
                // count are deactivated below.
                break;
            }
            Targets.Add(target);
            origin = target.transform;
            LightningBolts[i].Activate();
        }

        //将其他的连接线取消
        for (int i = Targets.Count; i < LightningBolts.Count; i++)
        {
            LightningBolts[i].Deactivate();
        }

        // Bolt 0 stays active even with no targets, because Update then draws it straight up from
        // the hero.
        LightningBolts[0].Activate();

    }

    public override void Update()
    {
        base.Update();

        ShadyTime();
        FrameCycleAnimation();

        if (StaticData.chainNumber < 3)
        {
            countText.text = "0";
        }
        else
        {
            countText.text = (StaticData.chainNumber - 3).ToString();
        }

        // Once shooting stops, the skill ends at once and the pending stop coroutine is cancelled.
        if (HeroShoot.shoot == GameShooting.Stop)
        {
            StopCoroutine("ChainLightningStop");
            StopItem();
        }

        //时间触发
        if (isActive)
        {
            // With a 0.01 s refresh gap, the chain is rebuilt and redrawn on nearly every frame.
            if (Time.time > nextRefresh)
            {
                BuildChain();

                if (Targets.Count == 0)
                {
                    // With no enemies, the single bolt runs from the hero to 0.2 units above the
                    // top screen edge.
                    LightningBolts[0].DrawLightning(HeroController.Instance.transform.position, new Vector2(HeroController.Instance.transform.position.x, GameController.MaximumScreen.y + 0.2f));
                }
                else
                {
                    //记录目标之间连接
                    for (int i = 0; i < Targets.Count; i++)
                    {
                        if (i == 0)
                        {
                            LightningBolts[i].DrawLightning(HeroController.Instance.transform.position, Targets[i].transform.position);
                        }
                        else
                        {
                            LightningBolts[i].DrawLightning(Targets[i - 1].transform.position, Targets[i].transform.position);
                        }


                        // The next-hit time is stored on the enemy itself, so each linked enemy
                        // takes at most one hit per 0.4 s even though the chain is rebuilt
                        // constantly.
                        if (Time.time > Targets[i].NextDamagePerSecondByItem)
                        {
                            Targets[i].Hit(StaticData.chainSkill, EffectType.Lightning);
                            Targets[i].NextDamagePerSecondByItem = Time.time + 0.4f;
                        }
                    }
                }
                nextRefresh = Time.time + 0.01f;
            }
        }
        else
        {
            // While inactive, all bolts are deactivated every frame.
            for (int i = 0; i < chainLength; i++)
            {
                LightningBolts[i].Deactivate();
            }
        }
    }

    //计时结束 计时器清零
    public override void StopItem()
    {
        base.StopItem();

        for (int i = 0; i < chainLength; i++)
        {
            LightningBolts[i].Deactivate();
        }
        isActive = false;
    }

    public override void Clear()
    {
        base.Clear();

        // Clears every bolt in the list rather than looping to chainLength.
        for (int i = 0; i < LightningBolts.Count; i++)
        {
            LightningBolts[i].Clear();
        }
    }

    /// <summary>
    /// Started and stopped by name from OnClick and Update.
    /// </summary>
    IEnumerator ChainLightningStop()
    {
        yield return new WaitForSeconds(activeTime);
        StopItem();
    }
    #endregion
}
