/*
 * Drives the player's hero: it holds the base stats, moves the sprite toward the pointer or touch,
 * turns double taps, two-finger touches or the space key into active-item triggers, and shows a
 * speech bubble. Awake fills the component references and Instance first, then calls Reset, which
 * writes default stats into HeroHealth and HeroShoot, so those lookups must come first.
 * FixedUpdate moves the hero only while it is alive and the game phase allows it. Update reads
 * taps for the active item and shows any pending hint. MoveHero and MoveHeroDirect share
 * lastMoveTo and IsMovingRight to decide when to flip the sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Equationator;
using System;

/// <summary> Class that handles controlling hero entity </summary>
public class HeroController : HitIndicatorBase
{
    [Header("Visual")]
    public Animator heroAnim;
    public SpriteRenderer spriteRenderer;
    public GameObject shadow;
    public GameObject heroSpeechBubble;

    [Header("Health")]
    public HeroHealth heroHealth;

    [Header("Passive Items")]
    public GameObject passiveItemsContainer;
    public GameObject passiveItemPrefab;

    [Header("Active Item")]
    public Image activeItemGreyUI;
    public Image activeItemUI;
    public GameObject activeItemTriggerContainer;
    public Image activeItemTriggerImage;
    public ActiveItem LootedActiveItem { get; set; }
    public List<PassiveItem> PassiveItems { get; private set; }
    public GameObject oneTip;
    /// <summary>
    /// World position of the pointer when relative movement began; movement targets are measured
    /// from it.
    /// </summary>
    private Vector3 touchStartPosition;
    /// <summary>
    /// Hero position when relative movement began; the pointer's offset is added to it to get the
    /// target.
    /// </summary>
    private Vector3 heroStartPosition;
    /// <summary>
    /// Previous move target; new targets are compared with it to detect a change of direction.
    /// </summary>
    private Vector3 lastMoveTo;
    private GameObject heroSpeechBubbleGO;
    private Animator heroSpeechBubbleAnim;
    public Text heroSpeechBubbleTxt;
    private RectTransform heroSpeechBubbleRect;

    public GameObject NewPassiveItemPlaceHolder { get; set; }

    public static HeroController Instance { get; private set; }//HeroController静态成员变量Instance公开对外访问，可以获取Hero
    public HeroShoot HeroShoot { get; private set; }//HeroShoot引用私有访问
    public HeroHealth HeroHealth { get; private set; }//HeroHealth引用私有访问
    public HeroLoot HeroLoot { get; private set; }//HeroLoot引用私有访问

    public BaseStat Damage { get; set; }
    public BaseStat Luck { get; set; }
    public BaseStat MoveSpeed { get; set; }//BaseStat引用公开访问
    public BaseStat RelativeMovementSpeedMultiplier { get; set; }
    public BaseStat CriticalHitChance { get; set; }
    public BaseStat CriticalHitDamage { get; set; }
    public BaseStat CoolDown { get; set; }

    private bool IsFirstClick { get; set; }
                           //用来标记是否为第一次点击屏幕

    public bool IsMovingRight { get; private set; }
    public float DamageOnEnemyCollisionRate { get; set; }
    public float DamageOnEnemyCollision { get; set; }
    public bool IsIndestructable { get; set; }
    public HeroAnimator HeroAnimator { get; private set; }
    public bool IsIdleAnimationPossible { get; set; }//用来标记Idle是否允许运行

    /// <summary>
    /// 记录上一次点击的时间，用于判断双击
    /// </summary>
    public float DoubleTapTimeD { get; set; }

    /// <summary>
    /// Touch-path counterpart of IsFirstClick: false until the first Moved or Stationary touch, and
    /// cleared again when no finger is down.
    /// </summary>
    private bool isMovementInited;
    public bool IsPendingActiveItemHint { get; set; }
    public List<Wingman> WingmanList { get; private set; }
    public List<HeroCloneController> CloneList { get; private set; }
    public bool ClonesDoPassiveItems { get; set; }

    [Header("Audio")]
    public AudioSource audioSource;
    public AudioClip audioDie;
    public AudioClip audioHeroHit;
    public AudioClip audioRevenge;
    public AudioClip audioHahaha;
    public AudioClip audioUltimateReady;
    public AudioClip audioSomethingRed;
    //英雄控制台；英雄死亡音效；英雄被击中效果音；复仇剧情aii；说话音效；大招运行
    void Awake()
    {
        // Instance is set before anything else so other scripts can reach the hero from their own
        // Awake or Start.
        Instance = this;
        HeroShoot = GetComponent<HeroShoot>();//获取英雄的射击单例
        HeroLoot = GetComponent<HeroLoot>();//获取英雄的物品单例
        PassiveItems = new List<PassiveItem>();//获取英雄的物品集合
        HeroHealth = GetComponent<HeroHealth>();//获取英雄的血量单例

        // Reset reads HeroHealth and HeroShoot, so it has to run after the GetComponent calls
        // above.
        Reset();

        // The bubble is spawned once, parented to the hero and hidden; ShowSpeechBubble only
        // reuses this one object.
        heroSpeechBubbleGO = heroSpeechBubble.Spawn();//识别英雄说话泡泡
        heroSpeechBubbleRect = heroSpeechBubbleGO.GetComponent<RectTransform>();//获取泡泡尺寸
        heroSpeechBubbleGO.transform.SetParent(transform);
        heroSpeechBubbleGO.transform.localPosition = new Vector3(-0.1f, 0.15f);//英雄说话泡泡位置
        heroSpeechBubbleAnim = heroSpeechBubbleGO.GetComponent<Animator>();//获取泡泡动画
        heroSpeechBubbleGO.SetActive(false);//不激活说话泡泡

        WingmanList = new List<Wingman>();//英雄跟随及与其同命运运动的僚机的集合
        CloneList = new List<HeroCloneController>();//复制的英雄集合
        ClonesDoPassiveItems = false;
    }

    void Start()
    {
        HeroAnimator = new HeroAnimator(heroAnim);//获取动画animator组件
        HeroAnimator.SetIdle();//获取动画的Idle状态
        
        init(spriteRenderer, Color.white);

        IsIdleAnimationPossible = true;

        // Adds an invisible passive-item entry to the container. Its Image is disabled, so it
        // takes up a layout slot without showing anything, and its position becomes the target
        // that GetPassiveItemMovePosition returns.
        GameObject go = Instantiate(passiveItemPrefab);
        go.GetComponent<Image>().enabled = false;
        go.transform.SetParent(passiveItemsContainer.transform);
        NewPassiveItemPlaceHolder = go;
    }

    /// <summary>
    /// Restores every default stat and clears the looted items and their UI. Awake calls it, and it
    /// is public so it can be called again.
    /// </summary>
    public void Reset()
    {
        HeroHealth.DamageOnHit = 1;//当前伤害为1

        // Relative movement uses MoveSpeed times the multiplier, so these defaults give 10 × 10 =
        // 100 units per second.
        MoveSpeed = new BaseStat(10f);
        RelativeMovementSpeedMultiplier = new BaseStat(10f);
        IsFirstClick = true;
        IsMovingRight = true;
        HeroShoot.ShootRate = new BaseStat(0.25f);//射击默认值

        // Base damage comes from StaticData and not from a constant.
        float attackValue = StaticData.attackDamage;

        Damage = new BaseStat(attackValue);
        Debug.Log(Damage.Amount);
        CriticalHitChance = new BaseStat(5f);
        CriticalHitDamage = new BaseStat(0.25f);

        CoolDown = new BaseStat(0);

        HeroShoot.IsBulletIndestructible = false;
        HeroShoot.IsSpreadShot = true;
        HeroShoot.IsDefaultShooting = true;
        HeroShoot.BulletCount = 1;

        // Destroys every child of the passive item container. Destroy only takes effect at the end
        // of the frame, so the child count stays valid during the loop.
        int childrenCount = passiveItemsContainer.transform.childCount;
        for (int i = 0; i < childrenCount; i++)
        {
            Destroy((passiveItemsContainer.transform.GetChild(i).gameObject));
        }

        if (LootedActiveItem != null)
        {
            Destroy(LootedActiveItem.gameObject);
        }

        activeItemGreyUI.sprite = null;
        activeItemUI.sprite = null;
    }

    
    public void PlayUltimateReadySound()
    {
        audioSource.PlayOneShot(audioUltimateReady);
    }

    public void PlaySomethingRedAudio()
    {
        audioSource.PlayOneShot(audioSomethingRed);
    }
    /// <summary> Returns transform where passive item should be moved </summary>
    public Vector2 GetPassiveItemMovePosition()
    {
        // The placeholder's transform position is read as screen coordinates and converted to a
        // world point for the flying item.
        return Camera.main.ScreenToWorldPoint(NewPassiveItemPlaceHolder.transform.position);
    }

    //英雄被击中时改变 与著色器有关
    public void HitSwitch()
    {
        audioSource.PlayOneShot(audioHeroHit);
        StartCoroutine(whiteSprite());
    }

    public void Die()
    {
        // The death sound plays through the clip and Play, not PlayOneShot, so it replaces
        // whatever clip the source held.
        audioSource.clip = audioDie;
        audioSource.Play();

        Destroy(shadow);
        HeroAnimator.SetDie();
        GameController.Instance.HeroGotKilled();
    }

    public void TriggerActiveItem()
    {
        // Nothing happens while the hero is dead, outside the Playing phase, or with no active
        // item.
        if ( HeroHealth.IsDead || GameController.Instance.CurrentGamePhase != GamePhase.Playing || LootedActiveItem == null ) return;
        if (LootedActiveItem.IsTriggerable())
        {
            Debug.Log("----------------------------教学使用大招----------------------------------");
            // The "one" preference marks the tutorial step. The first time a triggerable item
            // fires, time is resumed, the tip is hidden and 2 is stored, so this block never runs
            // again.
            if (PlayerPrefs.GetInt("one") != 2)
            {
                Time.timeScale = 1;
                oneTip.SetActive(false);
                PlayerPrefs.SetInt("one", 2);
            }
            if (SoundEffectsHandler.Instance.audioSource.clip != null)
            {
                SoundEffectsHandler.Instance.audioSource.Play();
            }

            activeItemTriggerContainer.SetActive(true);
        }

        // Trigger is called whenever the guard passes, whether or not IsTriggerable returned true.
        LootedActiveItem.Trigger();

    }
    private void FixedUpdate()
    {
        // A dead hero gets no movement, but Update keeps running.
        if (HeroHealth.IsDead)
            return;

        if (GameController.Instance.CurrentGamePhase == GamePhase.Playing || GameController.Instance.CurrentGamePhase == GamePhase.PreTauntScene || GameController.Instance.CurrentGamePhase == GamePhase.PostTauntScene)
            HandleMovement();
    }
    private void Update()
    {
        HandleTriggerActiveItem();

        if (IsPendingActiveItemHint && GameController.Instance.CurrentGamePhase == GamePhase.Playing && !GameController.Instance.IsPostBossPhase)
        {
            // The hint shows with no delay, hides after 5 seconds and plays no sound; the flag is
            // cleared so it appears only once.
            Instance.ShowSpeechBubble(GeneralConfig.Config.GetActiveItemHintTxt(), 0, 5f,false);
            IsPendingActiveItemHint = false;
        }
    }
    private void HandleTriggerActiveItem()
    {
        bool IsTriggered = false;

        if (GameController.Instance.CurrentGamePhase == GamePhase.Playing)
        {
            // On each release, the time is compared with the previous release. For example,
            // releases at 1.00 s and 1.25 s trigger, because 1.25 < 1.00 + 0.3, while a second
            // release at 1.40 s does not.
            if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0))
            {
                if (Time.time < DoubleTapTimeD + 0.3f)
                {
                    IsTriggered = true;
                }

                // The release time is stored even when it caused a trigger, so a third quick tap
                // counts as another double tap.
                DoubleTapTimeD = Time.time;
            }
            if (IsTriggered)
            {
                TriggerActiveItem();
            }
            else if (Input.touchCount > 1)
            {
                TriggerActiveItem();
            }

            else if (Input.GetKeyDown("space"))
            {
                TriggerActiveItem();
            }
        }   
    }

    //用于判断是否发生移动 1.监测有无点击 2.判断移动类型 3.开始移动 4.进行移动或停止移动
    //触碰部分的开始阶段
    private void HandleMovement()
    {
        // In the editor the mouse drives movement; on a device, touch 0 does.
        if (Application.isEditor)
        {
            //通过鼠标移动
            if (ApplicationModel.Settings.Controls == ApplicationModel.Settings.ControlType.Relative)
            {
                if (Input.GetMouseButton(0))
                {
                    if (IsFirstClick)
                    {
                        // On the first frame of a press, only the anchors are recorded; movement
                        // starts on the next frame.
                        InitRelativeMovement(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                    }
                    else
                    {
                        //移动
                        Vector3 modifier = Camera.main.ScreenToWorldPoint(Input.mousePosition) - touchStartPosition;
                        //adjust modifier by some factor to compensate for finger:
                        MoveHero(modifier * 1.5f);
                    }
                    IsFirstClick = false;//判定到移动之后 取消第一次点击标志 避免重复判定为初次点击
                }
                else
                {
                    IsFirstClick = true;//再次判定的机会
                    if (IsIdleAnimationPossible)
                    {
                        HeroAnimator.SetIdle();
                    }

                }
            }
            else if (Input.GetMouseButton(0))
            {
                Vector2 modifier = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                // In direct mode the hero heads to a point 0.2 units above the pointer, so the
                // finger does not cover it.
                MoveHeroDirect(new Vector3(modifier.x, modifier.y + 0.2f));
            }
        }
        else
        {
            //通过手机移动
            if (Input.touchCount > 0)
            {

                if (ApplicationModel.Settings.Controls == ApplicationModel.Settings.ControlType.Relative)
                {
                    //move modifier must be refreshed before checking Toch Death phase
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        //touch just began - no movement yet
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Moved ||
                    Input.GetTouch(0).phase == TouchPhase.Stationary)
                    {
                        //Player is moving finger - hero should move
                        if (!isMovementInited)
                        {
                            InitRelativeMovement(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
                        }
                        else
                        {
                            //移动加速
                            Vector3 modifier = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) - touchStartPosition;
                            //adjust modifier by some factor to compensate for finger:
                            MoveHero(modifier * 1.5f);
                        }
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Ended ||
                     Input.GetTouch(0).phase == TouchPhase.Canceled)
                    {
                        //Player either lifter finger, or is no longer able to control the device - hero should stay
                        if (IsIdleAnimationPossible)
                        {
                            // Lifting the finger only sets the idle animation. isMovementInited is
                            // cleared later, on the first frame with no touches.
                            HeroAnimator.SetIdle();
                        }
                    }
                }
                else
                {
                    Vector2 modifier = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    MoveHeroDirect(new Vector2(modifier.x, modifier.y + 0.2f));
                }
            }
            else if (Input.touchCount == 0)
            {
                isMovementInited = false;
            }
        }
    }

    //重置判定点保证指针移动的速度连续性 
    public void ResetMovement()
    {
        // Moves both anchors to the current finger and hero positions, so the next relative move
        // continues from here instead of jumping. With no touch, only the hero anchor moves.
        if (Input.touchCount > 0)
        {
            touchStartPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
        }
        heroStartPosition = transform.position;
    }

    //触碰部分的移动开始
    private void InitRelativeMovement(Vector3 controlPosition)
    {
        touchStartPosition = controlPosition;
        heroStartPosition = transform.position;
        HeroAnimator.SetMoving();
        // Puts the sprite back at the hero's local origin when movement starts.
        spriteRenderer.transform.localPosition = Vector2.zero;
        isMovementInited = true;
    }

    /// <summary> Should be called when AI enemy died</summary>
    public void EnemyGotKilled(EnemyController enemy)
    {
        // Only passive items that are OnEnemyKilledItem get the notification; all other items are
        // skipped.
        for (int i = 0; i < PassiveItems.Count; i++)
        {
            if (PassiveItems[i] is OnEnemyKilledItem)
            {
                ((OnEnemyKilledItem)PassiveItems[i]).OnEnemyKilled(enemy);
            }
        }
    }

    //相对移动
    private void MoveHero(Vector3 modifier)
    {
        //log movement direction (check which way he's facing)
        //将坐标相加再与上一个移动的终止点比较
        if ((heroStartPosition + modifier).x > lastMoveTo.x && !IsMovingRight)
        {
            // The sprite flips only when the target moves more than 0.02 units against the current
            // facing. A 0.01 shift to the right while facing left keeps the facing.
            if ((heroStartPosition + modifier).x - lastMoveTo.x > 0.02f)
            {
                FlipHeroMovement();
            }
            //如果目标比上个目标靠右（现在状态为RIGHT）才会改变运动方式
        }
        else if ((heroStartPosition + modifier).x < lastMoveTo.x && IsMovingRight)
        {
            if (lastMoveTo.x - (heroStartPosition + modifier).x > 0.02f)
            {
                FlipHeroMovement();
            }
        }
        
        //计算实际运动速度
        float speed = MoveSpeed.Amount * RelativeMovementSpeedMultiplier.Amount;

        // Steps at most speed × deltaTime toward the target. In FixedUpdate that is the fixed
        // step, for example 100 × 0.02 = 2 units.
        Vector3 possibleMoveTo = Vector3.MoveTowards(transform.position, heroStartPosition + modifier, speed * Time.deltaTime);//计算出移动（处于屏幕内+触屏）的屏幕坐标
        HeroAnimator.SetMoving();
        if (!GameController.IsOutOfScreen(possibleMoveTo))
        {
            transform.position = possibleMoveTo;
        }
        else
        {
            // Clamping rule: if the step leaves the screen on both axes, the hero stays put. If it
            // leaves only sideways, the hero keeps its x and takes the new y. Otherwise it takes
            // the new x and keeps its y, so it can slide along an edge.
            if ((GameController.IsLeftOutOfScreen(possibleMoveTo) || GameController.IsRightOutOfScreen(possibleMoveTo)) &&
                (GameController.IsTopOutOfScreen(possibleMoveTo) || GameController.IsBottomOutOfScreen(possibleMoveTo)))
            {
                transform.position = transform.position;
            }
            else if (GameController.IsLeftOutOfScreen(possibleMoveTo) || GameController.IsRightOutOfScreen(possibleMoveTo))
            {
                transform.position = new Vector3(transform.position.x, possibleMoveTo.y);
            }
            else
            {
                transform.position = new Vector3(possibleMoveTo.x, transform.position.y);
            }
        }
        // The unclamped target is stored, not the position reached, so facing follows the finger
        // even when the hero is stuck at an edge.
        lastMoveTo = heroStartPosition + modifier;
    }

    //直接移动
    private void MoveHeroDirect(Vector3 moveTo)
    {
        //log movement direction (check which way he's facing)
        //将坐标相加再与上一个移动的终止点比较
        if (moveTo.x > lastMoveTo.x && !IsMovingRight)
        {
            if (moveTo.x - lastMoveTo.x > 0.02f)
            {
                FlipHeroMovement();
            }
            //如果目标比上个目标靠右（现在状态为RIGHT）才会改变运动方式
        }
        else if (moveTo.x < lastMoveTo.x && IsMovingRight)
        {
            if (lastMoveTo.x - moveTo.x > 0.02f)
            {
                FlipHeroMovement();
            }
        }

        // Direct mode moves at plain MoveSpeed, without the relative multiplier, and stays still
        // if the step would leave the screen.
        Vector3 possibleMoveTo = Vector3.MoveTowards(transform.position, moveTo, MoveSpeed.Amount * Time.deltaTime);//计算出移动（处于屏幕内+触屏）的屏幕坐标
        HeroAnimator.SetMoving();
        if (!GameController.IsOutOfScreen(possibleMoveTo))
        {
            transform.position = possibleMoveTo;
        }
        // Unlike MoveHero, this stores the step point, even when it was rejected for being
        // off-screen.
        lastMoveTo = possibleMoveTo;
    }

    private void FlipHeroMovement()
    {
        // Mirrors the sprite by negating its x scale, keeping y. The z scale is reset to 0 by the
        // two-component constructor.
        spriteRenderer.transform.localScale = new Vector3(spriteRenderer.transform.localScale.x * -1, spriteRenderer.transform.localScale.y);
        IsMovingRight = !IsMovingRight;
    }

    public void ShowSpeechBubble(string text, float delay, float time, bool playSound)
    {
        // A request is ignored while the bubble is already visible. If it is accepted, the voice
        // line is chosen 50/50 between two clips.
        if (!heroSpeechBubbleGO.activeSelf)
        {
            StartCoroutine(DoShowSpeechBubble(text, delay, time));

            if (playSound)
            {
                if (UnityEngine.Random.Range(0.0f, 1.0f) > 0.5f)
                {
                    audioSource.PlayOneShot(audioRevenge);
                }
                else
                {
                    audioSource.PlayOneShot(audioHahaha);
                }

            }
        }
    }

    private IEnumerator DoShowSpeechBubble(string text, float delay, float time)
    {
        yield return new WaitForSeconds(delay);

        // Checked again after the delay, since another request may have shown the bubble in the
        // meantime.
        if (!heroSpeechBubbleGO.activeSelf)
        {
            heroSpeechBubbleGO.SetActive(true);
            heroSpeechBubbleGO.GetComponentInChildren<Text>().text = text;

            // Waits for the end of the frame so the ContentSizeFitter has sized the bubble to the
            // new text before its width is read.
            yield return new WaitForEndOfFrame();

            ContentSizeFitter sizeFitter = heroSpeechBubbleGO.GetComponent<ContentSizeFitter>();
            // Caps the width at 200: wider text turns off horizontal fitting and pins the width,
            // so the text has to wrap.
            if (heroSpeechBubbleRect.sizeDelta.x > 200.0f)
            {
                sizeFitter.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
                heroSpeechBubbleRect.sizeDelta = new Vector2(200.0f, heroSpeechBubbleRect.sizeDelta.y);
            }
            else
            {
                sizeFitter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            }

            // When the hero is left of x = 0, the bubble is turned 180° around Y and its offset is
            // mirrored to +0.1.
            if (Instance.transform.position.x < 0)
            {
                heroSpeechBubbleGO.transform.rotation = Quaternion.Euler(new Vector3(0, 180.0f, 0));
                heroSpeechBubbleGO.transform.localPosition = new Vector3(0.1f, 0.15f);
            }
            else
            {
                heroSpeechBubbleGO.transform.rotation = Quaternion.Euler(Vector3.zero);
                heroSpeechBubbleGO.transform.localPosition = new Vector3(-0.1f, 0.15f);
            }

            // A time of zero or less leaves the bubble up until HideSpeechBubble is called.
            if (time > 0)
            {
                StartCoroutine(HideSpeechBubble(time));
            }
        }
    }

    public IEnumerator HideSpeechBubble(float time)
    {
        yield return new WaitForSeconds(time);

        HideSpeechBubble();
    }

    public void HideSpeechBubble()
    {
        // This only fires the Animator's "hide" trigger; the bubble object is not deactivated
        // here, and ShowSpeechBubble refuses new text while it is active.
        heroSpeechBubbleAnim.SetTrigger("hide");
    }
}
