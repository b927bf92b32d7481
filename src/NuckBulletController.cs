/*
 * One energy bullet of the boss laser. It drifts down 2 units per second in local space and jumps
 * back to its container's origin once below the bottom screen edge, so the pooled bullets keep
 * cycling along the beam.
 */
using UnityEngine;

public class NuckBulletController : Damageable {

    public NuckLazerController LazerController { get; set;}
    public bool isActive;

    Vector2 moveSpeed = new Vector2(0, -2);

    void FixedUpdate () {
        if (transform.position.y < -GameController.MaximumScreen.y) {
            transform.localPosition = Vector2.zero;
        }
        else {
            transform.Translate(moveSpeed * Time.deltaTime);
        }
    }
}
