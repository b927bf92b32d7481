/*
 * Plays an explosion by drawing frames set through changeImage and starting particles at frame 5,
 * then calls PoolMe once the particles finish.
 */
using UnityEngine;

public class EnemyExplosion : SelfPooler
{
    public bool lightningExplosion;

    private int currentNumber;
    private ParticleSystem myParticleSystem;
    public SpriteRenderer spriteRenderer;
    private Sprite[] explosionPngs;

    private void Awake()
    {
        myParticleSystem = GetComponent<ParticleSystem>();

        if(lightningExplosion)
        {
            // The int overload of Random.Range excludes the upper bound, so lightning picks sprite
            // set 1 or 2 and normal explosions pick 1 to 3.
            int rnd = Random.Range(1, 3);
            explosionPngs = AtlasHolder.Instance.Filter(AtlasHolder.Instance.allExplosionPngs, "explosion_blue" + rnd + "_");
        }
        else
        {
            int rnd = Random.Range(1, 4);
            explosionPngs = AtlasHolder.Instance.Filter(AtlasHolder.Instance.allExplosionPngs, "explosion_" + rnd + "_");
        }
    }

    public void StartParticles()
    {
        myParticleSystem.Play();
        // The delay is the particle duration plus its start delay, so the object is not handed
        // back while particles still show.
        Invoke("PoolMe", myParticleSystem.duration + myParticleSystem.startDelay);     
    }

    public void changeImage(int number)
    {        
        currentNumber = number;

        if (number == 5)
        {
            StartParticles();
        }
    }

    private void LateUpdate()
    {
        if (currentNumber > 0)
        {
            // Frame numbers start at 1 and map to array index number - 1; a frame of 0 leaves the
            // current sprite unchanged.
            spriteRenderer.sprite = explosionPngs[currentNumber - 1];
        }
    }
}
