/*
 * Runs a rainbow-laser skill button. A click spends one charge from StaticData.movingSdlNumber. If
 * fewer than 18 charges are left, the shop opens and the game pauses instead. A successful use
 * sets IsSpawned, which turns on six lasers and lights, and TriggerUltimate turns on their start
 * markers. A named coroutine then calls StopItem after disableTime seconds. While IsSpawned,
 * Update sweeps all six emitters up and down between the screen edges. Each frame it also runs
 * Shoot, which attaches pooled damaging overlays to every laser every shootRate seconds. Start
 * calls Prepare to build the emitters, so the lists from Awake must exist first.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Umeng;

public class SkillControl_2 : TimedItem
{
    public GameObject shop;
    public GameObject PauseUI;
    public GameObject hero;
    public GameObject skill_2;
    public GameObject windows;
    public Sprite image;
    private Image shady;
    private Text countText;
    private Button btn;
    private float cooldownTime = 3;
    private float cooldownElapsed = 0;
    private bool isClick = false;

    public Sprite[] btnSprite;
    public Image btns;
    float frameTime;
    int index;

    #region 七彩红光效果_测试
    [Header("Prefabs")]
    public GameObject laserPrefab;
    public GameObject startPrefab;
    public GameObject lightPrefab;
    public GameObject overlayPrefab;

    [Header("Config")]
    public float shootRate;

    /// <summary>
    /// Backing field for IsSpawned.
    /// </summary>
    private bool _isSpawned;
    /// <summary>
    /// Time.time after which the next volley may be spawned.
    /// </summary>
    private float nextShoot;
    /// <summary>
    /// Vertical sweep speed in units per second. The sign gives the direction, and it starts at -1,
    /// so the sweep begins downward.
    /// </summary>
    private float moveRate = -1;
    /// <summary>
    /// Delay used by the Stop coroutine. It is set to 4 just before each successful start.
    /// </summary>
    private float disableTime = 4f;
    /// <summary>
    /// True while the emitters sweep upward.
    /// </summary>
    private bool moveUp;


    private List<GameObject> Lasers { get; set; }
    private List<GameObject> Starts { get; set; }
    private List<GameObject> Lights { get; set; }

    #region 查找Text,Image,Button组件
    void Start()
    {
        shady = transform.Find("skiilshady").GetComponent<Image>();
        countText = transform.Find("textnum").GetComponent<Text>();
        btn = this.gameObject.GetComponent<Button>();

        Prepare();
    }
    #endregion

    #region 点击按钮使用技能
    public void OnClick()
    {
        isClick = true;
        StaticData.movingSdlNumber = StaticData.movingSdlNumber - 1;
        // The lowest 18 charges are never shown or spent. For example, 20 drops to 19 and the
        // label shows 1.
        countText.text = (StaticData.movingSdlNumber - 18).ToString();
        // The use is refused when the decrement leaves fewer than 18. The stored count is then
        // reset to 18 and no cooldown starts.
        if (StaticData.movingSdlNumber < 18)
        {
            countText.text = "0";
            disableTime = -1;
            shop.SetActive(true);
            Debug.Log(shop);
            PauseUI.SetActive(false);
            Time.timeScale = 0;
            StrengthenData.Instance.SaveMovingNumData(18);
            isClick = false;
        }
        else
        {
            IsSpawned = true;
            StrengthenData.Instance.SaveMovingNumData(StaticData.movingSdlNumber);

            #region 触发技能效果
            TriggerUltimate();
            #endregion

            disableTime = 4f;
            // Stopping before starting restarts the 4 s timer, so a repeated use runs the full
            // span from the latest click.
            StopCoroutine("Stop");
            StartCoroutine("Stop");

            //生成提示词
            GameObject popup = Instantiate(windows);
            popup.GetComponent<ItemPickup>().itemIcon.sprite = image;
            popup.GetComponent<ItemPickup>().itemName.text = I18N.Instance.Get("item_a19_name");
            popup.GetComponent<ItemPickup>().itemText.text = I18N.Instance.Get("item_a19_text");

            GA.Use("movingSdl", 1, 0);
        }
    }
    #endregion

    #region 隔行时间
    void ShadyTime()
    {
        if (StaticData.movingSdlNumber < 18)
        {
            shady.fillAmount = 0;
        }
        else if (isClick == true)
        {
            btn.interactable = false;
            cooldownElapsed += Time.deltaTime;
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

    void Awake()
    {
        Lasers = new List<GameObject>();
        Starts = new List<GameObject>();
        Lights = new List<GameObject>();
    }


    #region 按钮动画
    void FrameCycleAnimation()
    {
        //按钮动画
        frameTime += Time.deltaTime;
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
    public bool IsSpawned
    {
        get
        {
            return _isSpawned;
        }
        set
        {
            //开始技能执行方法
            if (value && !IsSpawned)
            {
                for (int j = 0; j < Starts.Count; j++)
                {
                    Lasers[j].SetActive(true);
                    Lights[j].SetActive(true);
                }
            }
            _isSpawned = value;
        }
    }

    public override void Prepare()
    {
        // Thirty overlays are pooled up front, and each volley takes six.
        ObjectPoolExtensions.CreatePool(overlayPrefab, 30);

        // Spaces the six emitters over 66% of the screen height. For example, with MaximumScreen.y
        // of 5 the gap is 10 × 0.66 / 6 = 1.1, giving y values 4.8, 3.7, 2.6, 1.5, 0.4 and -0.7.
        float distance = GameController.MaximumScreen.y * 2 * 0.66f / 6;
        GameObject startGO, laserGO, lightGO;
        Vector2 scale = new Vector2(0.5f, 0.5f);
        float offsetBottom = -0.2f;
        float topY = GameController.MaximumScreen.y;

        for (int i = 0; i < 6; i++)
        {
            Vector2 laserPos;
            float laserRotation;
            // Emitters alternate sides. Even indices sit at the right edge rotated 90°, and odd
            // indices sit at the left edge rotated -90°, so the beams face each other across the
            // screen.
            if (i % 2 == 0)
            {
                laserRotation = 90f;
                laserPos = new Vector3(GameController.MaximumScreen.x, topY - i * distance + offsetBottom);
            }
            else
            {
                laserRotation = -90f;
                laserPos = new Vector3(-GameController.MaximumScreen.x, topY - i * distance + offsetBottom);
            }

            laserGO = Instantiate(laserPrefab, laserPos, Quaternion.Euler(0, 0, laserRotation)) as GameObject;
            laserGO.transform.localScale = scale;
            laserGO.SetActive(false);
            lightGO = Instantiate(lightPrefab, laserPos, (Quaternion.Euler(0, 0, laserRotation))) as GameObject;
            lightGO.SetActive(false);
            lightGO.transform.localScale = scale;
            Vector2 startPos;
            if (i % 2 == 0)
            {
                // Each start marker sits at its laser's origin on the same edge. The markers keep
                // identity rotation.
                startPos = new Vector2(GameController.MaximumScreen.x, laserPos.y);
            }
            else
            {
                startPos = new Vector2(-GameController.MaximumScreen.x, laserPos.y);
            }

            startGO = Instantiate(startPrefab, startPos, Quaternion.identity) as GameObject;
            startGO.SetActive(false);

            Starts.Add(startGO);
            Lights.Add(lightGO);
            Lasers.Add(laserGO);
        }
    }

    #region 触发时间技能
    public override void TriggerUltimate()
    {
        // Only the start markers are turned on here. The lasers and lights come from the IsSpawned
        // setter.
        for (int j = 0; j < Starts.Count; j++)
        {
            Starts[j].SetActive(true);
        }
    }
    #endregion

    public override void Update()
    {
        base.Update();

        ShadyTime();

        if (StaticData.movingSdlNumber < 18)
        {
            countText.text = "0";
        }
        else
        {
            countText.text = (StaticData.movingSdlNumber - 18).ToString();
        }

        FrameCycleAnimation();

        if (HeroShoot.shoot == GameShooting.Stop)
        {
            StopCoroutine("Stop");
            StopItem();
        }

        #region 生成光雷技能
        if (IsSpawned)
        {
            #region 激光移动方向
            if (!moveUp)
            {
                // Moving down, the sweep reverses when the lowest marker, the last in the list,
                // reaches the bottom edge. Moving up, it reverses when the top marker reaches the
                // top edge.
                if (Starts[Starts.Count - 1].transform.position.y <= -GameController.MaximumScreen.y)
                {
                    moveUp = true;
                    moveRate *= -1;
                }
            }
            else
            {
                if (Starts[0].transform.position.y >= GameController.MaximumScreen.y)
                {
                    moveUp = false;
                    moveRate *= -1;
                }
            }
            #endregion

            #region 开启激光 光效
            // The loop bound of 6 matches the count built in Prepare.
            for (int j = 0; j < 6; j++)
            {
                Starts[j].transform.Translate(new Vector2(0, moveRate * Time.deltaTime));
                if (j % 2 == 0)
                {
                    // Translate works in local space. A laser rotated 90° moving along its local x
                    // goes up in world space, and one rotated -90° moving along its negative x
                    // also goes up. So every laser and light follows its start marker vertically.
                    Lasers[j].transform.Translate(new Vector2(moveRate * Time.deltaTime, 0));
                    Lights[j].transform.Translate(new Vector2(moveRate * Time.deltaTime, 0));
                }
                else
                {
                    Lasers[j].transform.Translate(new Vector2(-moveRate * Time.deltaTime, 0));
                    Lights[j].transform.Translate(new Vector2(-moveRate * Time.deltaTime, 0));
                }

            }
            #endregion

            // Shoot runs its body straight away up to its yield. The nextShoot check therefore
            // limits volleys even though a coroutine starts every frame.
            StartCoroutine(Shoot());
        }
        #endregion
    }

    //生成
    IEnumerator Shoot()
    {
        if (Time.time > nextShoot)
        {
            for (int i = 0; i < 6; i++)
            {
                GameObject laserOverlayGO = ObjectPoolExtensions.Spawn(overlayPrefab);
                RainbowLazerOverlay lazerOverlay = laserOverlayGO.GetComponent<RainbowLazerOverlay>();

                // Pooled overlays are reset before reuse. They are then made indestructible,
                // parented to the laser at its local origin, and given a 5-unit local upward speed
                // and the skill damage.
                lazerOverlay.Reset();
                lazerOverlay.IsIndestructible = true;
                laserOverlayGO.transform.SetParent(Lasers[i].transform);
                lazerOverlay.MoveSpeed = new Vector3(0, 5f);
                lazerOverlay.Damage = StaticData.movingSDlSkill;

                Renderer overlayRenderer = laserOverlayGO.GetComponent<Renderer>();
                overlayRenderer.sortingLayerName = "Characters";
                overlayRenderer.sortingOrder = 51;

                // Every iteration sets the same value, so the whole volley of six shares one
                // cooldown.
                nextShoot = Time.time + shootRate;
                laserOverlayGO.transform.localPosition = Vector2.zero;
                laserOverlayGO.transform.localScale = Vector2.one;
                laserOverlayGO.transform.localRotation = Quaternion.Euler(0, 0, 0);
            }
        }
        yield return null;
    }

    //技能停止
    IEnumerator Stop()
    {
        yield return new WaitForSeconds(disableTime);
        StopItem();
    }

    //计时器清零
    public override void StopItem()
    {
        base.StopItem();
        // Returns every spawned overlay to the pool before the emitters are hidden.
        ObjectPoolExtensions.RecycleAll(overlayPrefab);

        for (int j = 0; j < Starts.Count; j++)
        {
            Starts[j].SetActive(false);
            Lasers[j].SetActive(false);
            Lights[j].SetActive(false);
        }

        // Setting false here lets the next click's true value pass the setter's transition check
        // and turn the lasers back on.
        IsSpawned = false;
    }
    public override void Clear()
    {
        base.Clear();

        // Destroys the whole overlay pool, not just the active overlays.
        ObjectPoolExtensions.DestroyAll(overlayPrefab);
    }
    #endregion
}
