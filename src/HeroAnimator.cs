/*
 * Wraps an Animator and switches the hero between idle, move, stand and die. Each switch sets
 * exactly one of those bool parameters true and clears the rest; hit is always cleared and never
 * set here.
 */
using UnityEngine;

public class HeroAnimator
{
    /// <summary>
    /// Must be non-null, since every method calls into it without a check.
    /// </summary>
    private Animator heroAnimator;

    public HeroAnimator(Animator _heroAnimator)
    {
        heroAnimator = _heroAnimator;
    }

    public void SetIdle()
    {
        heroAnimator.SetBool("idle", true);
        heroAnimator.SetBool("stand", false);
        heroAnimator.SetBool("move", false);
        heroAnimator.SetBool("hit", false);
        heroAnimator.SetBool("die", false);
    }

    public void SetMoving()
    {
        heroAnimator.SetBool("idle", false);
        heroAnimator.SetBool("move", true);
        heroAnimator.SetBool("hit", false);
        heroAnimator.SetBool("die", false);
        heroAnimator.SetBool("stand", false);
    }

    public void SetStand()
    {
        heroAnimator.SetBool("idle", false);
        heroAnimator.SetBool("move", false);
        heroAnimator.SetBool("hit", false);
        heroAnimator.SetBool("die", false);
        heroAnimator.SetBool("stand", true);
    }

    public void SetDie()
    {
        heroAnimator.SetBool("idle", false);
        heroAnimator.SetBool("move", false);
        heroAnimator.SetBool("hit", false);
        heroAnimator.SetBool("die", true);
        heroAnimator.SetBool("stand", false);
    }

    /// <summary>
    /// Fires the resurrect trigger and clears every state bool, so no state parameter stays true
    /// until a Set method is called again.
    /// </summary>
    public void TriggerResurrect()
    {
        heroAnimator.SetTrigger("resurrect");

        heroAnimator.SetBool("idle", false);
        heroAnimator.SetBool("move", false);
        heroAnimator.SetBool("hit", false);
        heroAnimator.SetBool("die", false);
        heroAnimator.SetBool("stand", false);
    }
}
