/*
 * Relays Animator events to the boss's EnemyController: the laser start and stop and the fireball
 * shot.
 */
using UnityEngine;

public class NuckAnimationController : MonoBehaviour {
    public EnemyController nuckController;

    public void StartNuckLazer() {
        nuckController.StartNuckLazer();
    }
    
    public void StopNuckLazer() {
        nuckController.StopNuckLazer();
    }

    public void ShootFireBall() {
        nuckController.ShootFireBall();
    }
}
