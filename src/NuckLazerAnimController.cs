/*
 * Relays an Animator event to the EnemyController so the laser beam is shown.
 */
using UnityEngine;

public class NuckLazerAnimController : MonoBehaviour {
    public EnemyController nuckController;

    public void SpawnLazer() {
        nuckController.ShowNuckLazer();
    }
}
