/*
 * Checks objects that are reused through pooling: a shell that pools itself after a fixed time,
 * and a bullet whose time-to-live belongs to the bullet, not to the GameObject it borrows. Scene
 * 100 is registered as an empty builder, so loading it clears the scene without building anything.
 */
using BulletMLLib;
using Fenrirex.BulletML;
using UnityEngine;
using Xunit;

public class PoolTests
{
    [Fact]
    public void AShellPoolsItselfAfterFiveSeconds()
    {
        Driver.Scenes[100] = () => { };
        Driver.LoadScene(100);
        GameObject shellPrefab = Driver.Asset(() => { var g = new GameObject("Shell"); g.AddComponent<ShellController>(); return g; });

        GameObject shell = shellPrefab.Spawn(new Vector3(1, 2, 0), Quaternion.identity);
        Assert.True(shell.activeInHierarchy);
        // The shell must still be active after 290 frames and pooled by 310, so its timeout falls
        // in that window.
        Driver.Step(290);
        Assert.True(shell.activeSelf);
        Driver.Step(20);
        Assert.False(shell.activeSelf);
    }

    [Fact]
    public void ABulletsTimeToLiveEndsOnlyThatBulletNotTheOneThatReusedItsPooledObject()
    {
        Driver.Scenes[100] = () => { };
        Driver.LoadScene(100);
        GameObject prefab = Driver.Asset(() => { var g = new GameObject("Dot"); g.AddComponent<BulletScript>(); return g; });
        BulletManagerScript manager = new GameObject("Bullets").AddComponent<BulletManagerScript>();
        manager.gameObject.AddComponent<EnemyBulletPool>();
        manager.bulletBank = new BulletBank();
        manager.bulletBank.bullets = new System.Collections.Generic.List<BulletBankEntry> { new BulletBankEntry { name = "dot", prefab = prefab, TimeToLiveInSeconds = 1 } };
        // One frame lets the new components run their start-up before the first bullet is created.
        Driver.Step(1);
        // Each call makes a bullet, labels it with the bank entry's name so it takes that entry's
        // prefab and time-to-live, and returns the GameObject it lives on.
        System.Func<GameObject> fire = () => { var b = (BulletObject)manager.CreateBullet(null); b.Label = "dot"; b.InitBullet(); return b.Parent; };

        GameObject first = fire();
        first.Recycle();
        Driver.Step(30);
        GameObject second = fire();
        // The first object was recycled, so the second bullet reuses the same pooled GameObject.
        Assert.Same(first, second);
        Driver.Step(40);
        // At this point 70 frames have passed since the first bullet was fired but only 40 since
        // the second. A timer left over from the first bullet would already have ended the object,
        // since the check below shows the time-to-live is at most 70 frames.
        Assert.True(second.activeSelf);
        Driver.Step(30);
        Assert.False(second.activeSelf);
        Assert.Empty(Driver.Exceptions);
    }
}
