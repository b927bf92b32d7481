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
        Driver.Step(290);
        Assert.True(shell.activeSelf);
        Driver.Step(20);
        Assert.False(shell.activeSelf);
    }
}
