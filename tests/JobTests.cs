using System;
using System.IO;
using UnityEngine;
using Xunit;

// Every test loads the player's scene, so none run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    private readonly StringWriter console = new();

    public JobTests()
    {
        Console.SetOut(console);
        Player.LoadScene();
    }

    private static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Player.Execute(command);
    }

    private static CameraManager Camera => Main.GetManager<CameraManager>();

    [Fact]
    public void StartUpAppliesTheSecondBackgroundAndOrbits()
    {
        Run("wait 1");
        var scene = Main.GetManager<SceneManager>();
        var background = scene.backgroundDatas.Get("sceneButton_2");
        Assert.Same(background.cubemap, scene.skyMaterial.GetTexture("_Tex"));
        Assert.Same(background.cubemap, scene.groundMaterial.GetTexture("_Cubemap"));
        Assert.Equal(background.groundColor, scene.groundMaterial.GetColor("_Color"));
        Assert.Equal(1, scene.exteriorReflectionProbe.renderCount);
        Assert.Equal(1, scene.interiorReflectionProbe.renderCount);
        Assert.True(Camera.autoRotate);
        Assert.Equal(2, Camera.cameraAutoRotateSetting.angle, 0.1);
    }
}
