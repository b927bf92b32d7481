/*
 * Clears the shoot flag on the hero's muzzle animator when HideMuzzle is called.
 */
using UnityEngine;

public class HeroMuzzle : MonoBehaviour
{
    public void HideMuzzle()
    {
        HeroController.Instance.HeroShoot.muzzleAnim.SetBool("shoot", false);
    }
}
