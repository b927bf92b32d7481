/*
 * Returns a shell to its pool 5 seconds after each activation through SelfPooler's PoolMe.
 */
using UnityEngine;
using System.Collections;

public class ShellController : SelfPooler {
    
    
    void OnEnable () {
        StartCoroutine(TimePool());
    }

    IEnumerator TimePool () {
        yield return new WaitForSeconds(5);
        PoolMe();
    }

    void OnDisable() {
        // Stops the pending timer so it can't pool the shell after its next activation.
        StopAllCoroutines();
    }
}
