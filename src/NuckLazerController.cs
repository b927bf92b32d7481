/*
 * Boss laser beam. SpawnLazer shows the beam sprites and fills the container with pooled energy
 * bullets. While IsActive is set, Update jitters the beam's width and flickers the glow alphas.
 * Deactivate recycles the bullets and hides everything again.
 */
using UnityEngine;

public class NuckLazerController : MonoBehaviour {
    [Header("Links")]
    public SpriteRenderer lazerSprite;
    public SpriteRenderer lazerGlow;
    public SpriteRenderer lazerLight1;
    public SpriteRenderer lazerLight2;
    public GameObject energyBall;
    public Animator energyBallAnim;

    public Transform bulletsContainer;
    
    [Header("Prefab")]
    public GameObject energyBulletPrefab;
    public Sprite defaultStartSprite;

    public bool IsActive { get; set; }
    public float Damage { get; set; }

    float damageRate = 0.25f;
    float nextDamage;

    float lazerAnimatinoRate = 0.03f;
    float nextLazerAnimation;

    float blinkRate = 0.01f;
    float nextBlink;

    Vector2 startScale;

    bool up = true;
    bool isStopping;

    void Awake () {
        startScale = transform.localScale;
    }

    public void Activate () {
        IsActive = true;        
    }

    public void Deactivate() {
        IsActive = false;
        // Bullets must be recycled while the container is still active: GetComponentsInChildren
        // skips inactive objects, so they would not be found after the SetActive(false) below.
        ClearBullets();
        energyBall.GetComponent<SpriteRenderer>().sprite = defaultStartSprite;
        lazerSprite.gameObject.SetActive(false);
        lazerGlow.gameObject.SetActive(false);
        bulletsContainer.gameObject.SetActive(false);
    }

    private void ClearBullets() {
        NuckBulletController[] bullets = bulletsContainer.GetComponentsInChildren<NuckBulletController>();
        for (int i=0; i<bullets.Length; i++) {
            bullets[i].Recycle();
        }
    }

    public void SpawnLazer() {
        lazerSprite.gameObject.SetActive(true);
        lazerGlow.gameObject.SetActive(true);
        bulletsContainer.gameObject.SetActive(true);
        lazerSprite.transform.localScale = new Vector2(1f, 468.1f);
        lazerGlow.transform.localScale = new Vector2(1f, 233.33f);
        
        // Resets the visible beam and glow length first, then fills the beam with bullets.
        PreFilleBullets();
    }

    public void CreateNewBullet() {
        GameObject bullet = energyBulletPrefab.Spawn();
        bullet.transform.SetParent(this.bulletsContainer);
        bullet.transform.localScale = Vector2.one;
        bullet.transform.localPosition = new Vector2(0, 0);
        bullet.GetComponent<NuckBulletController>().LazerController = this;
    }

    public void PreFilleBullets() {
        GameObject bullet;
        float distance = Vector2.Distance(bulletsContainer.position, new Vector2(bulletsContainer.position.x, -GameController.MaximumScreen.y));
        // Example: container at y 3 with MaximumScreen.y 5 gives distance 8 and maxDim 20, so 21
        // bullets are placed at local y 0, -0.2, ..., -4.0.
        int maxDim = Mathf.FloorToInt(distance/0.4f);
        for (int j=0; j<=maxDim; j++) {
            bullet = energyBulletPrefab.Spawn();
            bullet.transform.SetParent(this.bulletsContainer);
            bullet.transform.localScale = Vector2.one;
            bullet.transform.localPosition = new Vector2(0, -(j*0.2f));
            bullet.GetComponent<NuckBulletController>().LazerController = this;
        }
    }

    void Update () {
        if (IsActive) {
            // One random factor per frame is shared by the beam, ball and bullets, so their widths
            // pulse together.
            float scale = Random.Range(0.9f, 1.1f);
            lazerSprite.transform.localScale = new Vector2(scale, lazerSprite.transform.localScale.y);
            energyBall.transform.localScale = new Vector2(scale, energyBall.transform.localScale.y);
            bulletsContainer.localScale = new Vector2(scale, bulletsContainer.localScale.y);
            nextLazerAnimation = Time.time + lazerAnimatinoRate;
            // Alpha flicker is throttled to once every blinkRate seconds.
            if (Time.time > nextBlink) {
                lazerGlow.color = new Color(lazerGlow.color.r, lazerGlow.color.g, lazerGlow.color.b, 
                        UnityEngine.Random.Range(0.8f, 1f));
                lazerLight1.color = new Color(lazerLight1.color.r, lazerLight1.color.g, lazerLight1.color.b, 
                        UnityEngine.Random.Range(0.011764706f, 0.02745098f));
                lazerLight2.color = new Color(lazerLight2.color.r, lazerLight2.color.g, lazerLight2.color.b, 
                        UnityEngine.Random.Range(0.011764706f, 0.02745098f));
                nextBlink = Time.time + blinkRate;
            }
        }
    }

    void OnTriggerStay2D(Collider2D other) {
        if (other.CompareTag("Player")) {
        }
    }
}
