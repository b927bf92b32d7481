/*
 * Each shield decides in Hit how incoming damage is handled.
 */
using UnityEngine;

public abstract class ActiveShield : MonoBehaviour {

    public abstract bool Hit(float damage);
}
