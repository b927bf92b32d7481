/*
 * Plays minion sprite animations by hand. Frames are looked up by name in GameController's minion
 * sprite map, and LateUpdate draws whichever frame array animationPointer holds. The set*Animation
 * methods switch that array, and changeImage picks the frame. Reaching the fourth death frame
 * freezes the minion as a corpse until setWalkAnimation revives it. HitIndicatorBase gets the
 * renderer and the tint.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MinionSpriteChanger : HitIndicatorBase {

    public EnemyController  enemyController;
    public SpriteRenderer   spriteRenderer;
    public string           imagePrefix;
    private Sprite[]     animationPointer;
    public Sprite[]      walk;
    public Sprite[]      die;
    private Sprite[]     hit;
    private Sprite[]     attack;
    private Animator    animator;
    private int         currentNumber;
    private float       timeCounter;
    public bool         isInitalized;
    public bool         IsBoss;
    private Sprite[]     bossIntroSprite = new Sprite[1];

    /// <summary>
    /// Tints the renderer only for known names. A null name returns white without touching the
    /// renderer.
    /// </summary>
    Color SetColour(string useColour) {
        if (useColour == null) {
            return Color.white;
        }
        Color retColour;
        if (useColour == "orange") {
            retColour = Commons.orange;
        }
        else if (useColour == "red") {
            retColour = Commons.red;
        }
        else if (useColour == "green") {
            retColour = Commons.green;
        }
        else if (useColour == "blue") {
            retColour = Commons.blue;
        }
        else if (useColour == "pink") {
            retColour = Commons.pink;
        }
        else {
            retColour = Color.white;
        }
        spriteRenderer.color = retColour;
        return retColour;
    }

    void Awake() {
        animator = gameObject.GetComponent<Animator>();
    }

    /// <summary>
    /// Collects frames prefix1 to prefix5, skipping missing names, so the array is compact and
    /// holds 0 to 5 sprites.
    /// </summary>
    Sprite[] Filter(string prefix) {
        List<Sprite> list = new List<Sprite>();
        for (int i = 0; i < 5; i++) {
            if (GameController.Instance.allMinionPngsMap.ContainsKey(prefix + (i + 1))) {
                list.Add(GameController.Instance.allMinionPngsMap[prefix + (i + 1)]);
            }
        }
        return list.ToArray();
    }

    public void initialize(string imagePrefix, bool IsBoss, string colour, 
            int introImageIndex) {
        this.IsBoss = IsBoss;
        walk    = Filter(imagePrefix + "-walk_");
        die     = Filter(imagePrefix + "-die_");
        hit     = Filter(imagePrefix + "-hit_");
        // Attack reuses the walk frames, so the array must hold at least 3 for LateUpdate's fixed
        // frame 2.
        attack  = Filter(imagePrefix + "-walk_");
        if (IsBoss) {
            bossIntroSprite[0]  = Resources.Load<Sprite>("Graphics" + "/" + "UI" + "/" + 
                    "TauntScene" + "/" + "EnemyStand" + "/" + 
                    imagePrefix);
            animationPointer    = bossIntroSprite;
        }
        // This always replaces the boss intro sprite just set; that sprite only shows after
        // setBossIntroAnimation.
        animationPointer    = walk;
        // Without walk frames nothing is drawn.
        if (walk.Length > 0) {
            isInitalized    = true;
        }
        init(spriteRenderer, SetColour(colour));
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
        if (isInitalized) {
            timeCounter -= Time.deltaTime;
            if (timeCounter < 0) {
                // When the timer runs out, only the hit animation falls back to walk.
                if (animationPointer != die && animationPointer == hit) {
                    animationPointer = walk;
                }
            }
        }
    }

    void LateUpdate() {
        if (isInitalized && animationPointer != null && animationPointer.Length > 0) {
            // Clamps an out-of-range frame number to the last frame of the current array.
            if (currentNumber >= animationPointer.Length) {
                currentNumber = animationPointer.Length - 1;
            }
            if (animationPointer == attack) {
                currentNumber = 2;
            }
            if (animationPointer == bossIntroSprite) {
                currentNumber = 0;
            }
            spriteRenderer.sprite = animationPointer[currentNumber];
            // Frame index 3 is the fourth death frame. Non-boss corpses get a random tilt from -15
            // to 14 degrees, because the int Range excludes 15. Clearing isInitalized and stopping
            // the animator freezes this frame.
            if (animationPointer == die && currentNumber == 3) {
                if (!IsBoss) {
                    transform.Rotate(0, 0, UnityEngine.Random.Range(-15, 15));
                }
                this.spriteRenderer.sortingLayerName = "DeadEnemies";
                isInitalized = false;
                animator.enabled = false;
            }
        }
    }

    public void changeImage(int number) {
        // Ignored while frozen as a corpse or before initialization.
        if (isInitalized) {
            currentNumber = number;
        }
    }

    public void setWalkAnimation() {
        this.animationPointer = walk;
        isInitalized = true;
        animator.enabled = true;
        // Undoes the corpse tilt when a pooled minion is reused.
        transform.rotation = Quaternion.identity;
        FlipSortingOrder();
    }

    public void setHitAnimation() {
        StartCoroutine(whiteSprite());
        StartCoroutine(FlipSortingOrder(this.enemyController));
    }

    public void setDieAnimation() {
        this.animationPointer = die;
        timeCounter = 10;
    }

    public void setAttackAnimation() {
        this.animationPointer = attack;
        this.timeCounter = 0.1f;
    }

    public void setBossIntroAnimation() {
        this.animationPointer = bossIntroSprite;
        this.timeCounter = 0.1f;
    }
}
