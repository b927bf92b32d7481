using System;
using System.Collections.Generic;
using System.IO;
using BulletMLLib;
using Fenrirex.BulletML;
using UnityEngine;
using Xunit;

public class BulletPatternTests
{
    readonly List<BulletObject> spawned = new List<BulletObject>();
    readonly List<Bullet> destroyed = new List<Bullet>();

    // A scene with the camera, the hero at (1,0), the manager and an enemy at (0,1) shooting the pattern,
    // set up as MinionSpawner and EnemyController do; the handlers play EnemyBulletPool's part.
    BulletSourceScript Shoot(string name, string pattern, bool handlers = true)
    {
        string dir = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources", "Config", "BulletPatterns");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, name + ".xml"), pattern);
        Driver.Scenes[50] = () =>
        {
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>().orthographicSize = 2f;
            new GameObject("Hero") { tag = "Player" }.transform.position = new Vector3(1, 0, 0);
            BulletManagerScript m = new GameObject("GameController").AddComponent<BulletManagerScript>();
            m.gameDifficulty = 0.5f;
            m.bulletBank = new BulletBank { bullets = new List<BulletBankEntry> { new BulletBankEntry { name = "shot", prefab = Driver.Asset(() => new GameObject("Shot")) } } };
            new GameObject("Enemy").AddComponent<BulletSourceScript>().transform.position = new Vector3(0, 1, 0);
        };
        Driver.Exceptions.Clear();
        Driver.LoadScene(50);
        BulletManagerScript manager = BulletManagerScript.Instance;
        if (handlers) manager.OnBulletSpawned += (bullet, label) =>
        {
            spawned.Add(bullet);
            GameObject go = (GameObject)UnityEngine.Object.Instantiate(manager.GetBulletPrefabFromBank(label).prefab);
            go.transform.position = bullet.position;
            return go.AddComponent<BulletScript>();
        };
        if (handlers) manager.OnBulletDestroyed += bullet =>
        {
            destroyed.Add(bullet);
            UnityEngine.Object.Destroy(((BulletObject)bullet).Parent);
        };
        BulletSourceScript source = UnityEngine.Object.FindObjectOfType<BulletSourceScript>();
        source.xmlFile = Resources.Load<TextAsset>("Config/BulletPatterns/" + name);
        source.ReadConfig();
        source.Reset();
        source.enabled = true;
        source.StartShooting();
        return source;
    }

    static void Near(float x, float y, BulletObject bullet)
    {
        Assert.Equal(x, bullet.position.x, 3);
        Assert.Equal(y, bullet.position.y, 3);
        Assert.Equal(bullet.position, (Vector2)bullet.Parent.transform.position);
    }

    [Fact]
    public void AnEnemyFiresAimedVolleysOnRankThatStopAndVanish()
    {
        Shoot("test_volleys", @"<bulletml type=""vertical"">
          <action label=""top""><repeat><times>1+$rank*4</times><action>
            <fire><direction type=""aim"">0</direction><bulletRef label=""shot""><param>2</param></bulletRef></fire>
            <fire><direction type=""sequence"">90</direction><bulletRef label=""shot""><param>2</param></bulletRef></fire>
            <wait>9+$rand*0.9</wait>
          </action></repeat></action>
          <bullet label=""shot""><speed>$1</speed><action>
            <wait>4</wait><changeSpeed><speed>0</speed><term>1</term></changeSpeed><wait>20</wait><vanish/>
          </action></bullet>
        </bulletml>");
        Driver.Step(1);
        Assert.Equal(2, spawned.Count);
        Assert.All(spawned, b => Assert.Equal("shot", b.Label));
        Driver.Step(8);
        Assert.Equal(2, spawned.Count);
        Driver.Step(1);
        Assert.Equal(4, spawned.Count);
        // Four frames at 2 units (0.04 world units a frame): toward the hero (135 degrees), then 90 degrees on.
        Near(0.16f * 0.7071f, 1 - 0.16f * 0.7071f, spawned[0]);
        Near(-0.16f * 0.7071f, 1 - 0.16f * 0.7071f, spawned[1]);
        Driver.Step(15);
        Assert.Empty(destroyed);
        Driver.Step(1);
        Assert.Equal(new Bullet[] { spawned[0], spawned[1] }, destroyed);
        Driver.Step(30);
        Assert.Equal(6, spawned.Count);
        Assert.Equal(spawned, destroyed);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void ReferencesPassTheirParamsAndBulletsLeavingTheScreenAreRemoved()
    {
        Shoot("test_refs", @"<bulletml type=""horizontal"">
          <action label=""top""><actionRef label=""volley""><param>2</param></actionRef></action>
          <action label=""volley""><repeat><times>$1</times><action><fireRef label=""f""><param>$1*5</param></fireRef></action></repeat></action>
          <fire label=""f""><direction type=""absolute"">0</direction><speed>$1</speed><bullet label=""shot""><action>
            <changeDirection><direction type=""absolute"">270</direction><term>2</term></changeDirection>
          </action></bullet></fire>
        </bulletml>");
        Driver.Step(3);
        Assert.Equal(2, spawned.Count);
        // Fired right at 10 units (0.2 a frame), turning the short way up over two frames: 45 degrees, then 0.
        Near(0.1414f, 1 + 0.1414f + 0.2f, spawned[1]);
        Driver.Step(3);
        Assert.Empty(destroyed);
        Driver.Step(1);
        Assert.Equal(spawned, destroyed);
        Assert.Empty(Driver.Exceptions);
    }

    [Fact]
    public void WithNoHandlersTheManagerShowsTheBanksPrefabAndDestroysIt()
    {
        Shoot("test_plain", @"<bulletml><action label=""top""><fire><direction type=""absolute"">180</direction>
          <bullet label=""shot""><action><wait>1</wait><vanish/></action></bullet></fire></action></bulletml>", false);
        Driver.Step(2);
        BulletScript shot = UnityEngine.Object.FindObjectOfType<BulletScript>();
        Assert.Equal("Shot(Clone)", shot.name);
        Assert.Equal(new Vector3(0, 1 - 0.02f, 0), shot.transform.position);
        Driver.Step(2);
        Assert.Null(UnityEngine.Object.FindObjectOfType<BulletScript>());
        Assert.Empty(Driver.Exceptions);
    }
}
