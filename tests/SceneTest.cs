using System;
using System.IO;
using UnityEngine;
using Xunit;

// Every test loads the player's scene, so none run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Loads the player's scene and drives it with the player's own commands.
public abstract class SceneTest
{
    protected readonly StringWriter console = new();

    // Where the orbit starts and where Begin sends the camera: 4.5 from the target, 20 degrees up.
    protected static readonly Vector3 StartPose = new(0, 0.3f + 4.5f * MathF.Sin(20 * Mathf.Deg2Rad), 4.5f * MathF.Cos(20 * Mathf.Deg2Rad));

    protected SceneTest()
    {
        Console.SetOut(console);
        Player.LoadScene();
    }

    protected static void Run(params string[] commands)
    {
        foreach (var command in commands)
            Player.Execute(command);
    }

    protected static UiManager Ui => Main.GetManager<UiManager>();
    protected static CameraManager Camera => Main.GetManager<CameraManager>();
    protected static CarManager Car => Main.GetManager<CarManager>();
    protected static SceneManager Scene => Main.GetManager<SceneManager>();
    protected static Transform Controller => Camera.cameraController.transform;
    protected static Vector3 Target => Camera.cameraTarget.transform.position;
    protected static float Distance => Vector3.Distance(Controller.position, Target);

    protected static bool Enabled(string element) => Ui.uiGameMenu.rootVisualElement.Q(element).enabledSelf;

    protected static Transform Child(Transform parent, string name)
    {
        foreach (Transform child in parent)
            if (child.name == name)
                return child;
        return null;
    }

    protected static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.02f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, was {actual}");
}
