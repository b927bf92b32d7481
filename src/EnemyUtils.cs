/*
 * Static queries over GameController's AliveEnemies list. The four FindNearestEnemy overloads
 * share one scan: skip the origin enemy, skip anything outside ±MaximumScreen on either axis,
 * optionally skip an ignore list, and keep the smallest squared distance. The random pickers
 * choose either among visible, living enemies or from the whole list. Every method returns null
 * when no candidate passes its filters, except FindRandomEnemy.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyUtils {
    public EnemyUtils() {
    }

    public static EnemyController FindNearestEnemy(Vector3 position) {
        float distanceSqr = Mathf.Infinity;             
        EnemyController nearestEnemy = null;
        List<EnemyController> aliveEnemies = GameController.Instance.AliveEnemies;
        for ( int i = 0; i < GameController.Instance.AliveEnemies.Count; i++ ) {
            // An entry is treated as the origin when its position equals the query point. The !
            // test also skips destroyed Unity objects.
            if (!aliveEnemies[i] || aliveEnemies[i].transform.position == position) {
                continue;
            }
            // The bounds are inclusive: an enemy exactly on the edge counts as on screen.
            if (aliveEnemies[i].transform.position.x < -GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.x > GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.y < -GameController.MaximumScreen.y
                    || aliveEnemies[i].transform.position.y > GameController.MaximumScreen.y) {
                continue;
            }
            Vector3 di = aliveEnemies[i].transform.position - position;
            float curDistance = di.sqrMagnitude;
            // Squared distances keep the same order as real distances, so no square root is
            // needed. The strict < keeps the earlier entry when two distances tie.
            if ( curDistance < distanceSqr ) {
                distanceSqr = curDistance;
                nearestEnemy = aliveEnemies[i];
            }
        }
        return nearestEnemy;
    }

    /// <summary>
    /// Same scan as the first overload, but enemies in ignoreList are never returned.
    /// </summary>
    public static EnemyController FindNearestEnemy(Vector3 position, List<EnemyController> ignoreList) {
        float distanceSqr = Mathf.Infinity;             
        EnemyController nearestEnemy = null;
        List<EnemyController> aliveEnemies = GameController.Instance.AliveEnemies;
        for ( int i = 0; i < GameController.Instance.AliveEnemies.Count; i++ ) {
            if (!aliveEnemies[i] || aliveEnemies[i].transform.position == position) {
                continue;
            }
            if (aliveEnemies[i].transform.position.x < -GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.x > GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.y < -GameController.MaximumScreen.y
                    || aliveEnemies[i].transform.position.y > GameController.MaximumScreen.y) {
                continue;
            }
            if (ignoreList.Contains(aliveEnemies[i])) {
                continue;
            }
            Vector3 di = aliveEnemies[i].transform.position - position;
            float curDistance = di.sqrMagnitude;
            if ( curDistance < distanceSqr ) {
                distanceSqr = curDistance;
                nearestEnemy = aliveEnemies[i];
            }
        }
        return nearestEnemy;
    }

    /// <summary>
    /// Measures from the given enemy's current position and excludes that enemy by reference rather
    /// than by position.
    /// </summary>
    public static EnemyController FindNearestEnemy(EnemyController enemy, List<EnemyController> ignoreList) {
        float distanceSqr = Mathf.Infinity;             
        EnemyController nearestEnemy = null;
        List<EnemyController> aliveEnemies = GameController.Instance.AliveEnemies;
        for ( int i = 0; i < GameController.Instance.AliveEnemies.Count; i++ ) {
            if (!aliveEnemies[i] || aliveEnemies[i] == enemy) {
                continue;
            }
            if (aliveEnemies[i].transform.position.x < -GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.x > GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.y < -GameController.MaximumScreen.y
                    || aliveEnemies[i].transform.position.y > GameController.MaximumScreen.y) {
                continue;
            }
            if (ignoreList.Contains(aliveEnemies[i])) {
                continue;
            }
            Vector3 di = aliveEnemies[i].transform.position - enemy.transform.position;
            float curDistance = di.sqrMagnitude;
            if ( curDistance < distanceSqr ) {
                distanceSqr = curDistance;
                nearestEnemy = aliveEnemies[i];
            }
        }
        return nearestEnemy;
    }

    /// <summary>
    /// Like the overload above, but without an ignore list.
    /// </summary>
    public static EnemyController FindNearestEnemy(EnemyController enemy) {
        float distanceSqr = Mathf.Infinity;             
        EnemyController nearestEnemy = null;
        List<EnemyController> aliveEnemies = GameController.Instance.AliveEnemies;
        for ( int i = 0; i < GameController.Instance.AliveEnemies.Count; i++ ) {
            if (!aliveEnemies[i] || aliveEnemies[i] == enemy) {
                continue;
            }
            if (aliveEnemies[i].transform.position.x < -GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.x > GameController.MaximumScreen.x
                    || aliveEnemies[i].transform.position.y < -GameController.MaximumScreen.y
                    || aliveEnemies[i].transform.position.y > GameController.MaximumScreen.y) {
                continue;
            }
            Vector3 di = aliveEnemies[i].transform.position - enemy.transform.position;
            float curDistance = di.sqrMagnitude;
            if ( curDistance < distanceSqr ) {
                distanceSqr = curDistance;
                nearestEnemy = aliveEnemies[i];
            }
        }
        return nearestEnemy;
    }

    /// <summary>
    /// Returns true when the enemy is strictly beyond MaximumScreen on either axis, mirrored around
    /// the origin.
    /// </summary>
    public static bool IsEnemyOutOfScreen(EnemyController enemy) {
        return  enemy.transform.position.x < -GameController.MaximumScreen.x
            || enemy.transform.position.x > GameController.MaximumScreen.x
            || enemy.transform.position.y < -GameController.MaximumScreen.y
            || enemy.transform.position.y > GameController.MaximumScreen.y;
    }

    /// <summary>
    /// Each visible, living enemy is accepted with probability 1/Count. For example, with 4 entries
    /// each gets a 0.25 roll, but the last index is returned whenever it qualifies. If it doesn't
    /// qualify and every roll failed, the result is null.
    /// </summary>
    public static EnemyController FindRandomVisibleEnemy() {
        for (int i = 0; i < GameController.Instance.AliveEnemies.Count; i++) {
            if (GameController.Instance.AliveEnemies[i] && !EnemyUtils.IsEnemyOutOfScreen(GameController.Instance.AliveEnemies[i]) && 
                    !GameController.Instance.AliveEnemies[i].IsDead) {
                if (i == GameController.Instance.AliveEnemies.Count -1) {
                    return GameController.Instance.AliveEnemies[i];
                }
                if (Random.Range(0f, 1f) <= 1f/GameController.Instance.AliveEnemies.Count) {
                    return GameController.Instance.AliveEnemies[i];
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Picks from all entries, visible or not; Random.Range with ints excludes the upper bound. The
    /// list must not be empty.
    /// </summary>
    public static EnemyController FindRandomEnemy() {
        return GameController.Instance.AliveEnemies[Random.Range(0, GameController.Instance.AliveEnemies.Count)];
    }
}
