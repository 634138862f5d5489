/*
 * Checks that InvokeController fires a named call once its 0.5 s delay has passed. With true as
 * the last argument it runs on real time, even while Time.timeScale is 0; otherwise it runs on
 * scaled time. After firing, the name is no longer pending.
 */
using System.IO;
using UnityEngine;
using UnityPlayer;
using Xunit;

public class InvokeControllerTests
{
    [Fact]
    public void NamedCallsFireOnceTheirDelayHasPassedOnTheRightClock()
    {
        Player player = Player.Boot(Path.Combine(Path.GetTempPath(), "invoke-" + Path.GetRandomFileName()));
        InvokeController.Init();
        int scaled = 0, real = 0;
        InvokeController.Call("scaled", 0.5f, () => scaled++);
        InvokeController.Call("real", 0.5f, () => real++, true);
        Time.timeScale = 0f;
        player.Wait(0.4f);
        Assert.Equal(0, real);
        player.Wait(0.2f);
        Assert.Equal(1, real);
        Assert.Equal(0, scaled);
        Time.timeScale = 1f;
        player.Wait(0.6f);
        Assert.Equal(1, scaled);
        Assert.False(InvokeController.IsCalling("scaled"));
    }
}
