/*
 * Heart container pickup. Once looted it is unparented, its shadow is hidden, and it flies at 10
 * units/s to the point HeroHealth gives at that moment. On arrival it grants one container, leaves
 * DroppedRefills and is destroyed. The Looted flag makes repeat loot calls do nothing.
 */
using UnityEngine;

public class HeartContainerMove : MonoBehaviour {

    [Header("Links")]
    public SpriteRenderer shadowSprite;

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
                HeroController.Instance.HeroHealth.HeartContainerFound(1f);
                GameController.Instance.DroppedRefills.Remove(gameObject);
                Destroy(gameObject);
            }
        }
    }

    public void HeartContainerLooted()
    {
        if (!Looted)
        {
            transform.SetParent(null);
            shadowSprite.enabled = false;
            moveTo = HeroController.Instance.HeroHealth.GetHeartContainerMovePosition();
            Looted = true;
        }
    }
}
