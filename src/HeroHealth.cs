/*
 * Tracks the hero's hearts and shields, turns incoming hits into shield and heart loss, and shows
 * both as rows of icons in UI containers. Awake creates the icon lists and calls Init, which sets
 * the starting shield count and builds one heart icon per health unit and one shield icon per
 * shield. Init also appends invisible placeholder icons that mark where the next heart container
 * or shield would appear. Each change to health or shields is followed by BuildHearts or
 * BuildShields to recreate icons, then RefreshHearts or RefreshShields to set their fill from the
 * fractional values. Hit opens a grace window through nextDamage and drains shields before hearts;
 * at zero health it calls Die, or FakeDeath when a passive ResurrectItem allows it, and Revive
 * later restores the counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Equationator;
using Equationator.Data;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HeroHealth : Healthable
{
    [Header("Links")]
    public GameObject deathPosition;

    public GameObject gloriole;

    public GameObject deathSceneGO;

    [Header("UI")]
    public Animator healthIndicator;

    [Header("Prefabs")]
    public GameObject heartPrefab;
    public GameObject shieldPrefab;

    [Header("Container")]
    public GameObject heartsContainer;
    public GameObject shieldsContainer;

    [Header("Config")]
    public bool isGodMode;
    /// <summary>
    /// Number of shield icons; Hit rounds it up from currentShields, so 1.5 remaining shields keep
    /// 2 icons with the last one half filled.
    /// </summary>
    public float totalShields;
    public float graceTime;
    public string[] onHitKeys;

    /// <summary>
    /// Shield strength left, which may be fractional; RefreshShields shows the fraction in the icon
    /// at index (int)currentShields.
    /// </summary>
    private float currentShields;
    /// <summary>
    /// Time.time before which Hit ignores damage; set to now plus graceTime on every accepted hit
    /// and on revive.
    /// </summary>
    private float nextDamage;

    /// <summary>
    /// Set by Hit when a passive ResurrectItem reports that resurrection is possible;
    /// FakeDeathAnimationDone and ResurrectDone forward to it, so they depend on that hit having
    /// happened first.
    /// </summary>
    private ResurrectItem itemForResurrection;

    // Returns wether the hero is just faking to be dead or stays dead
    public bool FakeDead { get; private set; }

    public List<GrayImage> HeartList { get; set; }

    public List<Image> ShieldList { get; set; }

    private GameObject NewHeartPlaceholder { get; set; }

    private GameObject NewShieldPlaceholder { get; set; }

    private GameObject NewPassivePlaceholder { get; set; }

    /// <summary>
    /// Damage applied by OnTriggerEnter2D for each bullet or enemy contact; it is assigned from
    /// outside this class.
    /// </summary>
    public float DamageOnHit { get; set; }

    private void Awake()
    {
        HeartList = new List<GrayImage>();
        ShieldList = new List<Image>();
        // The stored value is divided by 100, so a value of 300 gives 3 hearts.
        Init(StaticData.lifeBoold / 100f);
        healthIndicator.gameObject.SetActive(true);
        Debug.Log("???============================================================");
    }

    private void Start()
    {
        // Clears both animator flags so the health indicator starts in its normal state.
        healthIndicator.SetBool("lowhealth", false);
        healthIndicator.SetBool("hit", false);
    }

    public override void Init(float totalHealth)
    {
        base.Init(totalHealth);

        // Starts with three shields when StartGameBuyProps.isShield is set, otherwise with none.
        if (StartGameBuyProps.isShield)
        {
            totalShields = 3;
        }
        else
        {
            totalShields = 0;
        }
        currentShields = totalShields;

        BuildHearts();
        BuildShields();

        // An invisible heart appended after the real ones; its position is the target returned by
        // GetHeartContainerMovePosition.
        GameObject go = Instantiate(heartPrefab);
        go.GetComponent<Image>().enabled = false;
        go.transform.SetParent(heartsContainer.transform);

        NewHeartPlaceholder = go;
    }

    /// <summary>
    /// Deals one damage per second, count times; each call still passes through Hit's grace window,
    /// so with a graceTime above one second some of these hits are ignored.
    /// </summary>
    private IEnumerator SimulateHit(int count)
    {
        for (int i = 0; i < count; i++)
        {
            yield return new WaitForSeconds(1);

            Hit(1);
        }
    }

    public bool HasFullHearts()
    {
        // Exact float comparison, so a fractional shortfall such as 2.5 of 3 counts as not full.
        return TotalHealth == CurrentHealth;
    }

    public void OnTriggerEnter2D(Collider2D other)
    {
        // Bullets of both tags deal DamageOnHit unless ShieldShadySet.isShieldShow is true; only
        // EnemyBullet objects are recycled, and that happens even when the shield blocked the hit.
        if (other.CompareTag("EnemyBullet") || other.CompareTag("NuckBullet"))
        {
            if (ShieldShadySet.isShieldShow)
            {
                
            }
            else
            {
                Hit(DamageOnHit, other.gameObject);
            }
            if (other.CompareTag("EnemyBullet"))
            {
                other.gameObject.Recycle();
            }
        }
        else if (other.CompareTag("Enemy"))
        {
            // Touching an enemy deals the same damage, and the enemy object is left in place.
            if (ShieldShadySet.isShieldShow)
            {

            }
            else
            {
                Hit(DamageOnHit, other.gameObject);
            }         
        }
    }

    /// <summary>
    /// Adds one whole shield to both counts, then rebuilds the icon row so the new icon exists
    /// before RefreshShields sets the fills.
    /// </summary>
    public void ShieldFound()
    {
        healthIndicator.SetBool("lowhealth", false);
        totalShields++;
        currentShields++;
        BuildShields();
        RefreshShields();
    }

    /// <summary>
    /// Returns false and changes nothing at full health; otherwise heals and clamps to the total,
    /// e.g. 2.5 of 3 plus 1 gives 3.
    /// </summary>
    public bool HeartFound(float amount)
    {
        healthIndicator.SetBool("lowhealth", false);

        if (CurrentHealth != TotalHealth)
        {
            CurrentHealth += amount;
            if (CurrentHealth > TotalHealth)
            {
                CurrentHealth = TotalHealth;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Raises only TotalHealth, so the new heart shows empty: with 3 of 3 plus 1, RefreshHearts
    /// sets index 3 to fill 0. The old placeholder is destroyed and a new one is created after the
    /// rebuilt hearts, so it stays the last child of the container.
    /// </summary>
    public void HeartContainerFound(float amount)
    {
        Destroy(NewHeartPlaceholder);
        TotalHealth += amount;
        BuildHearts();
        RefreshHearts();

        GameObject go = Instantiate(heartPrefab);
        go.GetComponent<Image>().enabled = false;
        go.transform.SetParent(heartsContainer.transform);
        go.transform.localScale = Vector2.one;

        NewHeartPlaceholder = go;
    }

    /// <summary>
    /// Targets the first heart that is not completely filled, index floor(CurrentHealth), e.g. 2.5
    /// gives index 2; this index lies inside HeartList only while CurrentHealth is below the heart
    /// count. The UI position is treated as screen coordinates and converted to world space.
    /// </summary>
    public Vector2 GetHeartMovePosition()
    {
        return Camera.main.ScreenToWorldPoint(HeartList[Mathf.FloorToInt(CurrentHealth)].transform.position);
    }

    public Vector2 GetHeartContainerMovePosition()
    {
        return Camera.main.ScreenToWorldPoint(NewHeartPlaceholder.transform.position);
    }

    /// <summary>
    /// With every shield full the target is the invisible placeholder where a new shield icon would
    /// go; otherwise it is the partly filled icon at index floor(currentShields).
    /// </summary>
    public Vector2 GetShieldMovePosition()
    {
        if (currentShields == totalShields)
        {
            return Camera.main.ScreenToWorldPoint(NewShieldPlaceholder.transform.position);
        }
        else
        {
            return Camera.main.ScreenToWorldPoint(ShieldList[Mathf.FloorToInt(currentShields)].transform.position);
        }
    }

    /// <summary>
    /// Destroys the current icons and the placeholder, then creates ceil(totalShields) full icons
    /// followed by a new invisible placeholder; RefreshShields corrects the fills afterwards.
    /// </summary>
    public void BuildShields()
    {
        Destroy(NewShieldPlaceholder);

        for (int i = 0; i < ShieldList.Count; i++)
        {
            // The list holds the Image of child 0, so its parent is the spawned prefab instance
            // that must be destroyed.
            Destroy(ShieldList[i].transform.parent.gameObject);
        }

        ShieldList.Clear();

        for (int i = 0; i < totalShields; i++)
        {
            GameObject go = Instantiate(shieldPrefab);
            go.transform.SetParent(shieldsContainer.transform);

            Image image = go.transform.GetChild(0).GetComponent<Image>();
            image.fillAmount = 1;

            ShieldList.Add(image);
            go.transform.localScale = Vector3.one;
        }

        GameObject newShieldPlaceholder = Instantiate(shieldPrefab);
        // The prefab's root Image is disabled so the placeholder is not visible.
        newShieldPlaceholder.GetComponent<Image>().enabled = false;
        newShieldPlaceholder.transform.SetParent(shieldsContainer.transform);

        newShieldPlaceholder.transform.localScale = Vector2.one;
        NewShieldPlaceholder = newShieldPlaceholder;
    }

    /// <summary>
    /// Recreates ceil(TotalHealth) full heart icons; the heart placeholder is not touched here, so
    /// callers that need it to stay last recreate it themselves.
    /// </summary>
    private void BuildHearts()
    {
        for (int i = 0; i < HeartList.Count; i++)
        {
            Destroy(HeartList[i].transform.gameObject);
        }

        HeartList.Clear();

        for (int i = 0; i < TotalHealth; i++)
        {
            GameObject go = Instantiate(heartPrefab);
            go.transform.SetParent(heartsContainer.transform);

            GrayImage image = go.GetComponent<GrayImage>();
            image.fill = 1;

            HeartList.Add(image);
            go.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Does nothing when CurrentHealth is below hearts; otherwise moves that amount out of both
    /// current and total health and into both shield counts, then rebuilds and refreshes both rows.
    /// </summary>
    public void ConvertHeartsToShields(float hearts, float shields)
    {
        if (CurrentHealth < hearts)
        {
            return;
        }

        CurrentHealth -= hearts;
        TotalHealth -= hearts;

        totalShields += shields;
        currentShields += shields;

        BuildHearts();
        BuildShields();
        RefreshShields();
        RefreshHearts();
    }

    /// <summary>
    /// Same steps as ConvertHeartsToShields in the other direction, requiring currentShields of at
    /// least shields.
    /// </summary>
    public void ConvertShieldsToHearts(float shields, float hearts)
    {
        if (currentShields < shields)
        {
            return;
        }

        currentShields -= shields;
        totalShields -= shields;

        CurrentHealth += hearts;
        TotalHealth += hearts;

        BuildHearts();
        BuildShields();
        RefreshShields();
        RefreshHearts();
    }

    public override void Hit(float damage)
    {
        Hit(damage, null);
    }

    /// <summary>
    /// Toggles the hero and muzzle sprites between fully transparent and opaque every 0.04 seconds
    /// until graceTime has passed or the hero is dead, e.g. about 12 blinks for a graceTime of 1.
    /// The final lines leave both visible whichever condition ended the loop.
    /// </summary>
    public IEnumerator StartGraceBlinking()
    {
        float start = Time.time;

        Color invisibleColor = new Color(1f, 1f, 1f, 0f);
        Color visibleColor = new Color(1f, 1f, 1f, 1f);

        while (Time.time < start + graceTime && !IsDead)
        {
            HeroController.Instance.spriteRenderer.color = invisibleColor;
            HeroController.Instance.HeroShoot.muzzleSprite.color = invisibleColor;
            yield return new WaitForSeconds(0.04f);

            HeroController.Instance.spriteRenderer.color = visibleColor;
            HeroController.Instance.HeroShoot.muzzleSprite.color = visibleColor;
            yield return new WaitForSeconds(0.04f);
        }
        HeroController.Instance.spriteRenderer.color = visibleColor;
        HeroController.Instance.HeroShoot.muzzleSprite.color = visibleColor;
    }

    /// <summary>
    /// First half of an iTween fade chain: fading to 0.3 alpha over 0.2 seconds calls
    /// BlinkOutComplete on this object, which starts BlinkIn; BlinkInComplete starts another
    /// BlinkOut while Time.time is still before nextDamage.
    /// </summary>
    private void BlinkOut()
    {
        iTween.FadeTo(HeroController.Instance.spriteRenderer.gameObject, iTween.Hash(
            "name", "BlinkOut",
            "alpha", 0.3f,
            "time", 0.2f,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "BlinkOutComplete",
            "oncompletetarget", gameObject));

        iTween.FadeTo(HeroController.Instance.HeroShoot.muzzleSprite.gameObject, iTween.Hash(
            "alpha", 0.3f,
            "time", 0.2f,
            "easetype", iTween.EaseType.linear));
    }

    private void BlinkIn()
    {
        iTween.FadeTo(HeroController.Instance.spriteRenderer.gameObject, iTween.Hash(
            "name", "BlinkIn",
            "alpha", 1f,
            "time", 0.2f,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "BlinkInComplete",
            "oncompletetarget", gameObject));

        iTween.FadeTo(HeroController.Instance.HeroShoot.muzzleSprite.gameObject, iTween.Hash(
            "alpha", 1f,
            "time", 0.2f,
            "easetype", iTween.EaseType.linear));
    }

    private void BlinkOutComplete()
    {
        BlinkIn();
    }

    private void BlinkInComplete()
    {
        if (Time.time < nextDamage)
        {
            BlinkOut();
        }
    }

    /// <summary>
    /// Applies damage from other, which may be null. The combo is reset before the god-mode and
    /// indestructible checks, so even ignored hits end a combo; hits inside the grace window return
    /// before any other effect.
    /// </summary>
    public void Hit(float damage, GameObject other)
    {
        GameController.Instance.CurrentCombo = 0;
        if (isGodMode || HeroController.Instance.IsIndestructable)
        {
            return;
        }

        if (Time.time < nextDamage)
        {
            return;
        }
        GameController.Instance.CurrentCombo = 0;
        GameController.Instance.comboTxt.text = "0X";
        GameController.Instance.comboTxt.enabled = false;
        GameController.Instance.comboLabelTxt.enabled = false;

        // Opening the grace window before applying damage makes every further call return early
        // until graceTime has passed.
        nextDamage = Time.time + graceTime;
        StartCoroutine(StartGraceBlinking());

        float remainingDamage = damage;
        if (!IsDead)
        {
            if (ApplicationModel.Settings.Vibrate == 1)
            {
                Handheld.Vibrate();
            }

            // Show a hit speech bubble now and then
            if (onHitKeys != null && onHitKeys.Length > 0 && UnityEngine.Random.Range(0f, 1f) <= 0.25f)
            {
                HeroController.Instance.ShowSpeechBubble(I18N.Instance.Get(onHitKeys[UnityEngine.Random.Range(0, onHitKeys.Length)]), 0, 3, false);
            }

            HeroController.Instance.HitSwitch();
            GameController.Instance.ScreenShake.StartShake(0.1f, 0.6f);
            // Shields absorb first: with 2.5 shields and damage 1, remainingDamage is -1 and is
            // clamped to 0, currentShields becomes 1.5 and totalShields 2. With 2 shields and
            // damage 3, 1 damage passes to the hearts and both shield counts drop to 0.
            if (currentShields > 0)
            {
                healthIndicator.SetTrigger("hit");
                remainingDamage = damage - currentShields;
                currentShields -= damage;

                if (currentShields < 0)
                {
                    currentShields = 0;
                    totalShields = 0;
                }
                else
                {
                    // Rounding up keeps an icon for a partly remaining shield.
                    totalShields = Mathf.CeilToInt(currentShields);
                }

                BuildShields();
                RefreshShields();

                if (remainingDamage < 0)
                {
                    remainingDamage = 0;
                }
            }

            if (remainingDamage > 0)
            {
                CurrentHealth -= remainingDamage;
                Debug.Log("remainingDamage: " + remainingDamage);
                Debug.Log("CurrentHealth: " + CurrentHealth);
                if (CurrentHealth < 0)
                {
                    CurrentHealth = 0;
                }

                // At zero health the first ResurrectItem whose ResurrectPossible returns true is
                // remembered and leads to FakeDeath instead of Die; wingmen are hidden in both
                // cases and are reactivated only by Revive.
                if (CurrentHealth <= 0)
                {
                    bool resurrectPossible = false;
                    for (int i = 0; i < HeroController.Instance.PassiveItems.Count; i++)
                    {
                        if (HeroController.Instance.PassiveItems[i] is ResurrectItem)
                        {
                            resurrectPossible = ((ResurrectItem)HeroController.Instance.PassiveItems[i]).ResurrectPossible();
                            if (resurrectPossible)
                            {
                                itemForResurrection = (ResurrectItem)HeroController.Instance.PassiveItems[i];
                                break;
                            }
                        }
                    }

                    for (int i = 0; i < HeroController.Instance.WingmanList.Count; i++)
                    {
                        HeroController.Instance.WingmanList[i].gameObject.SetActive(false);
                    }

                    if (!resurrectPossible)
                    {
                        Die(EffectType.Default);
                    }
                    else
                    {
                        FakeDeath();
                    }
                }
                else if (CurrentHealth <= 0.5f)
                {
                    // Half a heart or less left, but above zero, switches the indicator to its
                    // low-health state.
                    Debug.Log("LowHealth");
                    healthIndicator.SetBool("lowhealth", true);
                }
                else
                {
                    healthIndicator.SetTrigger("hit");
                }

                RefreshHearts();
            }

            // OnHitItem effects run only while IsDead is false after the damage; other is passed
            // on unchanged and is null for hits that come from Hit(float).
            if (!IsDead)
            {
                for (int i = 0; i < HeroController.Instance.PassiveItems.Count; i++)
                {
                    if (HeroController.Instance.PassiveItems[i] is OnHitItem)
                    {
                        ((OnHitItem)HeroController.Instance.PassiveItems[i]).OnHit(other);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fills whole shields completely and the icon at index (int)currentShields with the fraction,
    /// e.g. 1.5 of 2 gives fills 1 and 0.5; with 1 of 2 the second icon is set to 0.
    /// </summary>
    public void RefreshShields()
    {
        int round = (int)currentShields;
        float diff = currentShields - round;
      
        for (int i = 0; i < round; i++)
        {
            ShieldList[i].fillAmount = 1;
        }

        if (currentShields != totalShields)
        {
            ShieldList[round].fillAmount = diff;
        }

        // After BuildShields, which makes ceil(totalShields) icons, this difference truncates to
        // 0; icons are trimmed only when the list is longer than totalShields by at least one.
        int delta = (int)(ShieldList.Count - totalShields);
        if (delta > 0)
        {
            for (int i = round; i < ShieldList.Count; i++)
            {
                Destroy(ShieldList[i].transform.parent.gameObject);
            }
            ShieldList.RemoveRange(round, delta);
        }
    }

    /// <summary>
    /// Same scheme for hearts: with 1.5 of 3, index 0 gets 1, index 1 gets 0.5 and index 2 gets 0.
    /// At full health only the whole hearts are set.
    /// </summary>
    public void RefreshHearts()
    {
        int round = Mathf.FloorToInt(CurrentHealth);

        float diff = CurrentHealth - round;

        for (int i = 0; i < round; i++)
        {
            HeartList[i].fill = 1;
        }

        if (CurrentHealth != TotalHealth)
        {
            HeartList[round].fill = diff;

            if (TotalHealth >= (round + 1))
            {
                for (int i = round + 1; i < TotalHealth; i++)
                {
                    HeartList[i].fill = 0;
                }
            }
        }
    }

    /// <summary>
    /// Runs the base Die and plays the hero's die animation but skips HeroController.Die; FakeDead
    /// stays true until Die runs.
    /// </summary>
    public void FakeDeath()
    {
        FakeDead = true;
        base.Die(EffectType.Default);
        healthIndicator.SetBool("lowhealth", false);
        HeroController.Instance.HeroAnimator.SetDie();
    }

    /// <summary>
    /// Clears FakeDead, notifies HeroController, runs the base death with the given effect, then
    /// hides the gloriole and the low-health state.
    /// </summary>
    public override void Die(EffectType effect)
    {
        FakeDead = false;
        HeroController.Instance.Die();

        base.Die(effect);
        gloriole.SetActive(false);
        healthIndicator.SetBool("lowhealth", false);
    }

    /// <summary>
    /// Switches the game to the death-scene phase and fills the scene with details from
    /// DeathSceneUtil and the score texts. It adds this run's gold to StaticData.gold and saves
    /// that total plus StaticData.otherGold, yielding once only after all this work.
    /// </summary>
    public IEnumerator StartGameOverLayOver()
    {
        GameController.Instance.CurrentGamePhase = GamePhase.DeathScene;
        deathSceneGO.SetActive(true);
        DeathSceneDetails details = DeathSceneUtil.GetDeathScene();

        DeathScene deathScene = deathSceneGO.GetComponent<DeathScene>();
        deathScene.SetScoreTexts();

        deathScene.text.text = details.Text.ToUpper();
        deathScene.image.sprite = details.Image;

        StaticData.gold += GameController.gold;
        // 保存金币数量
        StrengthenData.Instance.SaveGoldData(StaticData.gold + StaticData.otherGold);
        yield return null;
    }

    // For revive
    public void Revive(float _totalHearts, float _currentHearts, float _shields)
    {
        // The hero stays indestructible while the rows are rebuilt and is released at the end.
        // Counts are replaced outright, e.g. Revive(3, 1, 0) gives one full and two empty hearts
        // and no shields.
        HeroController.Instance.IsIndestructable = true;
        IsDead = false;

        TotalHealth = _totalHearts;
        CurrentHealth = _currentHearts;
        totalShields = _shields;
        currentShields = _shields;

        BuildHearts();
        BuildShields();
        RefreshShields();
        RefreshHearts();

        // Both placeholders are destroyed and recreated after the rebuild so they end up after the
        // new icons, which also replaces the shield placeholder that BuildShields created.
        Destroy(NewHeartPlaceholder);
        Destroy(NewShieldPlaceholder);

        GameObject go = Instantiate(heartPrefab);
        go.GetComponent<Image>().enabled = false;
        go.transform.SetParent(heartsContainer.transform);
        go.transform.localScale = Vector2.one;

        NewHeartPlaceholder = go;

        GameObject newShieldPlaceholder = Instantiate(shieldPrefab);
        newShieldPlaceholder.GetComponent<Image>().enabled = false;
        newShieldPlaceholder.transform.SetParent(shieldsContainer.transform);
        newShieldPlaceholder.transform.localScale = Vector2.one;

        NewShieldPlaceholder = newShieldPlaceholder;

        HeroController.Instance.HeroAnimator.SetIdle();

        // Brings back the wingmen that were hidden when health reached zero.
        for (int i = 0; i < HeroController.Instance.WingmanList.Count; i++)
        {
            HeroController.Instance.WingmanList[i].gameObject.SetActive(true);
        }
        HeroController.Instance.IsIndestructable = false;
        StartCoroutine(DoReviveGraceBlinking());
    }

    /// <summary>
    /// Chains two grace windows, so the revived hero ignores hits for about twice graceTime.
    /// </summary>
    private IEnumerator DoReviveGraceBlinking()
    {
        nextDamage = Time.time + graceTime;
        StartCoroutine(StartGraceBlinking());

        yield return new WaitForSeconds(graceTime);

        nextDamage = Time.time + graceTime;
        StartCoroutine(StartGraceBlinking());
    }

    /// <summary>
    /// Forwards to the resurrect item chosen in Hit.
    /// </summary>
    public void FakeDeathAnimationDone()
    {
        itemForResurrection.DyingDone();
    }

    public void ResurrectDone()
    {
        itemForResurrection.ResurrectDone();
    }
}
