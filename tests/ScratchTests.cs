using System.IO;
using UnityEngine;
using PelreVio;
using Xunit;

public class ScratchTests
{
    [Fact]
    public void Scratch()
    {
        var player = UnityPlayer.Player.Boot(Path.Combine(Path.GetTempPath(), "scratch-" + Path.GetRandomFileName()));
        EngineHost.LoadScene("StartMenu");
        player.Frames(1);
        Incoming.Script.ResourcesRegister.Init();
        InvokeController.Init();
        PELVITIXContainer.Init();
        player.Frames(3);
        Assert.Equal("StartMenu", Application.loadedLevelName);
        Assert.NotNull(PELVITIXContainer.instance.spellList);
        Assert.True(PELVITIXContainer.instance.spellList.Count > 5);
        Assert.NotNull(PELVITIXContainer.instance.heroList);
    }
}
