/*
 * Heart pickup that heals the hero when looted, then flies to a point HeroHealth gives before it
 * is removed.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeartMove : MonoBehaviour {

    [Header("Links")]
    public SpriteRenderer shadowSprite;
    public float healAmount;

    public bool Looted { get; private set; }

    private Vector3 moveTo = Vector3.zero;


    void Update ()
    {
        if (Looted)
        {
            if (transform.position != moveTo)
            {
                transform.position = Vector3.MoveTowards(transform.position, moveTo, 10f * Time.deltaTime);
            }
            else
            {
                HeroController.Instance.HeroHealth.RefreshHearts();
                GameController.Instance.DroppedRefills.Remove(gameObject);
                DestroyImmediate(gameObject);
            }
        }
    }

    public bool HeartLooted()
    {
        // Refused, leaving the pickup in place, when it is already looted or the hearts are full.
        // Otherwise the heal is applied at once through HeartFound, whose result is returned, and
        // RefreshHearts runs when the flight ends.
        if (!Looted && !HeroController.Instance.HeroHealth.HasFullHearts())
        {
            transform.SetParent(null);
            shadowSprite.enabled = false;
            moveTo = HeroController.Instance.HeroHealth.GetHeartMovePosition();
            Looted = true;
            return HeroController.Instance.HeroHealth.HeartFound(healAmount);
        }
        return false;
    }
}
