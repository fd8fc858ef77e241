using UnityEngine;
using Xunit;

public class JobTests
{
    [Fact]
    public void J9_ShootAndPop()
    {
        Play.NewGame();
        for (int turn = 0; turn < 10 && GameManager.Score == 0; turn++)
        {
            Play.GrabAndMatch(turn % 7);
            System.Console.WriteLine(Host.View());
        }
        Assert.True(GameManager.Score > 0);
        Assert.Empty(Engine.errors);
    }
}
