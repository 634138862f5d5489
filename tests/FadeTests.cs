using System.IO;
using BelteRia.Effect;
using UnityEngine;
using UnityPlayer;
using Xunit;

public class FadeTests
{
    // LoadingController lets the next scene in only once its UIEffect_Alpha fade-out has finished.
    [Fact]
    public void FadeOutEndsAfterItsTimeAndHidesItsObject()
    {
        Player player = Player.Boot(Path.Combine(Path.GetTempPath(), "fade-" + Path.GetRandomFileName()));
        GameObject obj = new GameObject("Fade");
        Object.DontDestroyOnLoad(obj);
        UIEffect_Alpha alpha = obj.AddComponent<UIEffect_Alpha>();
        alpha.connectedObj = obj;
        alpha.group = obj.AddComponent<CanvasGroup>();
        alpha.FadeOut();
        player.Wait(0.5f);
        Assert.True(alpha.isTweening);
        // Halfway through, alpha has fallen but not reached 0. The fade ends between 0.5 s and 0.8
        // s.
        Assert.InRange(alpha.group.alpha, 0.01f, 0.5f);
        player.Wait(0.3f);
        Assert.False(alpha.isTweening);
        Assert.False(obj.activeSelf);
        // At its end the object is hidden and alpha goes back to 1.
        Assert.Equal(1f, alpha.group.alpha);
    }
}
