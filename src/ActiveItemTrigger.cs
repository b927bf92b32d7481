/*
 * Gives a public hook that deactivates this component's whole game object.
 */
using UnityEngine;

public class ActiveItemTrigger : MonoBehaviour
{
    public void DisableMe()
    {
        gameObject.SetActive(false);
    }
}
