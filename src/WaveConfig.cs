/*
 * Pairs a wave's enemy settings with a shooting-pattern text asset and marks boss waves through
 * IsBoss, which starts false.
 */
using Assets.Scripts.Game.Actors.StaticActor.Enemies.Config;
using System.Collections.Generic;
using UnityEngine;

public class WaveConfig  
{
    public List<EnemyConfig> EnemyConfigs { get; set; }
    public TextAsset ShootPattern { get; set; }
    public bool IsBoss = false;

    
    public WaveConfig(List<EnemyConfig> enemyConfig, TextAsset shootPattern)
    {
        EnemyConfigs = enemyConfig;
        ShootPattern = shootPattern;
    }
}
