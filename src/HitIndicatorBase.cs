/*
 * Gives a sprite a brief hit reaction, and init must run first to store the renderer, the colour
 * to return to and two shaders. whiteSprite draws the sprite with the GUI/Text Shader in white for
 * 0.05 s, then normalSprite restores Sprites/Default and colourToUse. FlipSortingOrder lifts the
 * sprite onto the Projectiles layer for 0.05 s. The EnemyController overload then returns it to
 * Characters, or to Tiles if the enemy has died.
 */
using UnityEngine;
using System.Collections;

public class HitIndicatorBase : MonoBehaviour {
    private SpriteRenderer hitSpriteRenderer;

    protected Color colourToUse;

    private Shader shaderGUItext;
    private Shader shaderSpritesDefault;
    // Use this for initialization
    public void init (SpriteRenderer spriteRenderer, Color colourToUse) {
        shaderGUItext = Shader.Find("GUI/Text Shader");
        shaderSpritesDefault = Shader.Find("Sprites/Default");
        hitSpriteRenderer = spriteRenderer;
        this.colourToUse = colourToUse;
    }
	
	public IEnumerator whiteSprite() {
        hitSpriteRenderer.material.shader = shaderGUItext;
        hitSpriteRenderer.color = Color.white;
        yield return new WaitForSeconds(.05f);
        normalSprite();
    }

    public void normalSprite() {
        hitSpriteRenderer.material.shader = shaderSpritesDefault;
        hitSpriteRenderer.color = colourToUse;
    }

    public void FlipSortingOrder()
    {
        hitSpriteRenderer.sortingLayerName = "Projectiles";
        Invoke("FlipBackToEnemiesSortingOrder", 0.05f);
    }

    public void FlipBackToEnemiesSortingOrder()
    {
        hitSpriteRenderer.sortingLayerName = "Characters";
    }

    public IEnumerator FlipSortingOrder(EnemyController enemyController)
    {
        hitSpriteRenderer.sortingLayerName = "Projectiles";
        yield return new WaitForSeconds(.05f);

        FlipBackToEnemiesSortingOrder(enemyController);
    }

    public void FlipBackToEnemiesSortingOrder(EnemyController enemyController)
    {
        if(!enemyController.IsDead)
            hitSpriteRenderer.sortingLayerName = "Characters";
        else
           hitSpriteRenderer.sortingLayerName = "Tiles"; 
    }
}
