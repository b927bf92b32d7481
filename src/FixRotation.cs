/*
 * Forces the object's world rotation back to identity after each frame's updates. This keeps it
 * upright while its parent rotates.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour {

    // Update is called once per frame
    void LateUpdate () {
        this.transform.rotation = Quaternion.identity;
    }
}
