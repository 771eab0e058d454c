/*
 * Drives a freshly loaded scene through the player's own commands (clicks, waits, drags, scrolls)
 * and checks what the UI, camera, car and scene managers show afterwards. Each test issues its
 * commands in order through the shared base class, then asserts on material properties, probe
 * render counts, enabled flags and the camera transform. The waits are chosen to land just before
 * or just after a transition, so changing a transition's length shifts which assertions hold.
 */
using System;
using UnityEngine;
using Xunit;

// One test a job, each as a user would drive it.
public class JobTests : SceneTest
{
    [Fact]
    public void StartUpAppliesTheSecondBackgroundAndOrbits()
    {
        // One second in, the second background is on both materials, each probe has rendered once,
        // and the orbit is about two degrees round.
        Run("wait 1");
        var background = Scene.backgroundDatas.Get("sceneButton_2");
        Assert.Same(background.cubemap, Scene.skyMaterial.GetTexture("_Tex"));
        Assert.Same(background.cubemap, Scene.groundMaterial.GetTexture("_Cubemap"));
        Assert.Equal(background.groundColor, Scene.groundMaterial.GetColor("_Color"));
        Assert.Equal(1, Scene.exteriorReflectionProbe.renderCount);
        Assert.Equal(1, Scene.interiorReflectionProbe.renderCount);
        Assert.True(Camera.autoRotate);
        Assert.Equal(2, Camera.cameraAutoRotateSetting.angle, 0.1);
    }

    [Fact]
    public void BeginOpensTheGameMenuOptionsLogsAndExitEnds()
    {
        // The options click before Begin only writes a console line.
        Run("wait 3", "click OptionsLabel", "click BeginLabel", "wait 1");
        Assert.Contains("options button clicked", console.ToString());
        Assert.False(Ui.uiMainMenu.rootVisualElement.enabledSelf);
        Assert.True(Ui.uiGameMenu.rootVisualElement.enabledSelf);
        AssertNear(StartPose, Controller.position);
        // Begin stops the orbit. It is still stopped one second after the click and running again
        // 2.1 seconds after it.
        Assert.False(Camera.autoRotate);
        Run("wait 1.1");
        Assert.True(Camera.autoRotate);
        Run("click MainMenuButton");
        // Back on the main menu, the exit click is expected to make Execute return false.
        Assert.False(Player.Execute("click ExitLabel"));
    }

    [Fact]
    public void SelectButtonsToggleTheirPanelsAndMainMenuButtonGoesBack()
    {
        Run("click BeginLabel", "wait 1");
        // Each button opens its panel on the first click and closes it on the second.
        foreach (var (button, panel) in new[] { ("SelectColorButton", "ColorBallGroup"), ("SelectViewButton", "ChangePosition"), ("SelectWheelButton", "WheelButtonGroup"), ("SelectSceneButton", "sceneButtons") })
        {
            Run("click " + button);
            Assert.True(Enabled(panel));
            Run("click " + button);
            Assert.False(Enabled(panel));
        }
        // After going back, the orbit picks up from where the drag left the camera, about 45
        // degrees round, and does not move it.
        Run("wait 1", "drag 90 0", "wait 0.5", "click MainMenuButton");
        var standing = Controller.position;
        Run("wait 0.1");
        Assert.True(Ui.uiMainMenu.rootVisualElement.enabledSelf);
        Assert.False(Ui.uiGameMenu.rootVisualElement.enabledSelf);
        Assert.True(Camera.autoRotate);
        Assert.Equal(45, Camera.cameraAutoRotateSetting.angle, 1.0);
        AssertNear(standing, Controller.position);
    }

    [Fact]
    public void ColourBlendsOverASecondThenBecomesTheMainColour()
    {
        var silver = Car.carColors.Get("Silver");
        // Half a second in, the target colour is set and the blend factor reads 0.75, but the main
        // colour is still the old one.
        Run("click BeginLabel", "click SelectColorButton", "click ColorButton_Silver", "wait 0.5");
        Assert.Equal(silver, Car.carBodyMaterial.GetColor("_ChangeColor"));
        Assert.Equal(0.75, Car.carBodyMaterial.GetFloat("_ColorLerp"), 0.02);
        Assert.NotEqual(silver, Car.carBodyMaterial.GetColor("_MainColor"));
        // Once the full second has passed, the next click finds silver in the main colour and the
        // blend factor reset to zero.
        Run("wait 0.5", "click ColorButton_Black");
        Assert.Equal(0, Car.carBodyMaterial.GetFloat("_ColorLerp"));
        Assert.Equal(silver, Car.carBodyMaterial.GetColor("_MainColor"));
    }

    [Fact]
    public void ViewPointMovesTheCameraThereDragTurnsItAndClosingReturns()
    {
        var seat = Child(Camera.viewPointRoot, "seatPosition_driver");
        Run("click BeginLabel", "wait 1", "click SelectViewButton", "click seatPosition_driver", "wait 1");
        Assert.True(Camera.isCameraViewMode);
        AssertNear(seat.position, Controller.position);
        var forward = Controller.forward;
        // A 40-unit horizontal drag turns the seat view 10 degrees without moving the camera.
        Run("drag 40 0");
        AssertNear(seat.position, Controller.position);
        Assert.Equal(10, Vector3.Angle(forward, Controller.forward), 0.5);
        Run("click SelectViewButton", "wait 1");
        Assert.False(Camera.isCameraViewMode);
        AssertNear(StartPose, Controller.position);
    }

    [Fact]
    public void SportWheelsReplaceClassicOnesSeenFromTheLeft()
    {
        // The camera goes to the left outside point with the orbit stopped. The wheels swap
        // between 1.5 and 2.6 seconds after the click.
        Run("click BeginLabel", "wait 1", "click SelectWheelButton", "click WheelButton_Sport", "wait 1");
        AssertNear(Child(Camera.viewPointRoot, "outsidePosition_left").position, Controller.position);
        Assert.False(Camera.isCameraViewMode);
        Assert.False(Camera.autoRotate);
        Run("wait 0.5");
        Assert.True(Child(Car.currentCar, "Wheel_Classic_FL").gameObject.activeSelf);
        Assert.False(Child(Car.currentCar, "Wheel_Sport_FL").gameObject.activeSelf);
        Run("wait 1.1");
        // Every child of the current car is expected to be active exactly when its name contains
        // Sport.
        foreach (Transform wheel in Car.currentCar)
            Assert.Equal(wheel.name.Contains("Sport"), wheel.gameObject.activeSelf);
    }

    [Fact]
    public void BackgroundButtonChangesSkyAndGroundAndRerendersProbes()
    {
        var background = Scene.backgroundDatas.Get("sceneButton_1");
        Run("wait 1", "click BeginLabel", "click SelectSceneButton", "click sceneButton_1");
        Assert.Same(background.cubemap, Scene.skyMaterial.GetTexture("_Tex"));
        Assert.Equal(background.skyColor, Scene.skyMaterial.GetColor("_Tint"));
        Assert.Same(background.cubemap, Scene.groundMaterial.GetTexture("_Cubemap"));
        Assert.Equal(background.groundColor, Scene.groundMaterial.GetColor("_Color"));
        // Changing the background renders each probe a second time.
        Assert.Equal(2, Scene.exteriorReflectionProbe.renderCount);
        Assert.Equal(2, Scene.interiorReflectionProbe.renderCount);
    }

    [Fact]
    public void DragOrbitsMiddleDragRaisesTargetScrollZoomsThenOrbitResumes()
    {
        Run("wait 1", "drag 90 0", "wait 0.5");
        Assert.False(Camera.autoRotate);
        // Atan2(x, z) gives the bearing from +z toward +x. A 90-unit drag from two degrees ends
        // near 47 degrees, still 4.5 from the target.
        Assert.Equal(47, MathF.Atan2(Controller.position.x, Controller.position.z) * Mathf.Rad2Deg, 0.5);
        Assert.Equal(4.5, Distance, 0.02);
        // A 50-unit middle drag lifts the target from 0.3 to 0.8. Three scroll units then close
        // the distance from 4.5 to 4.2.
        Run("drag 0 50 middle");
        Assert.Equal(0.8, Target.y, 0.001);
        Run("scroll 3", "wait 0.5");
        Assert.Equal(4.2, Distance, 0.02);
        Run("wait 1.6");
        Assert.True(Camera.autoRotate);
    }

    [Fact]
    public void SetUiResolutionAndBusyTime()
    {
        Ui.SetUiResolution(1920, 1080);
        Assert.Equal(new Vector2Int(1920, 1080), Ui.uiGameMenu.panelSettings.referenceResolution);
        // While busyTime is set, clicks are ignored: Begin leaves the main menu up, and later
        // neither the colour panel nor the main menu button reacts.
        Main.busyTime = true;
        Run("click BeginLabel");
        Assert.True(Ui.uiMainMenu.rootVisualElement.enabledSelf);
        Main.busyTime = false;
        Run("click BeginLabel");
        Main.busyTime = true;
        Run("click SelectColorButton", "click MainMenuButton");
        Assert.False(Enabled("ColorBallGroup"));
        Assert.True(Ui.uiGameMenu.rootVisualElement.enabledSelf);
    }
}
