/*
 * Checks the edge cases behind the user-facing jobs: duplicate and missing dictionary keys, clicks
 * on closed panels or mid-transition, unknown names passed straight to the UI actions, clamps on
 * target height and camera height, zoom step limits, and touch input. The scene is loaded and
 * driven the same way as in the job tests, and some tests call the UI's action delegates directly
 * to pass names no button carries.
 */
using UnityEngine;
using Xunit;

// The rules and branches the jobs rest on.
public class RuleTests : SceneTest
{
    [Fact]
    public void MyDictionaryFirstDuplicateWinsAndMissingKeyGivesDefault()
    {
        // A second Add under the same key leaves the first value, and a missing key reads as the
        // type's default.
        var dictionary = new MyDictionary<string, int>();
        dictionary.Add("a", 1);
        dictionary.Add("a", 2);
        Assert.Equal(1, dictionary.Get("a"));
        Assert.Equal(0, dictionary.Get("b"));
        Assert.False(dictionary.ContainsKey("b"));
    }

    [Fact]
    public void ChoiceInAClosedPanelDoesNothing()
    {
        // Clicking a colour button while its panel is closed only logs, and the change colour
        // stays at its default.
        Run("click BeginLabel", "click ColorButton_Silver", "wait 1");
        Assert.Contains("ColorButton_Silver is disabled", console.ToString());
        Assert.Equal(default, Car.carBodyMaterial.GetColor("_ChangeColor"));
    }

    [Fact]
    public void ViewPanelButtonResetsTheCameraOnlyWhenClosing()
    {
        // Opening the view panel leaves the dragged camera where it is; only closing it returns to
        // the start pose.
        Run("click BeginLabel", "wait 1", "drag 90 0", "wait 0.5");
        var turned = Controller.position;
        Run("click SelectViewButton", "wait 1");
        AssertNear(turned, Controller.position);
        Run("click SelectViewButton", "wait 1");
        AssertNear(StartPose, Controller.position);
    }

    [Fact]
    public void ColourClickDuringTheBlendIsDroppedAndTheNextOneTaken()
    {
        // The black click half a second into the silver blend is dropped, so silver becomes the
        // main colour.
        Run("click BeginLabel", "click SelectColorButton", "click ColorButton_Silver", "wait 0.5", "click ColorButton_Black", "wait 0.6");
        Assert.Equal(Car.carColors.Get("Silver"), Car.carBodyMaterial.GetColor("_MainColor"));
        Run("click ColorButton_Black", "wait 1.1");
        Assert.Equal(Car.carColors.Get("Black"), Car.carBodyMaterial.GetColor("_MainColor"));
    }

    [Fact]
    public void UnknownWheelChangesNoWheelButFreesTheCamera()
    {
        Run("click BeginLabel", "wait 1");
        // An unknown wheel name still passes the 2.6 seconds a swap takes, keeps every Classic
        // wheel and leaves view mode.
        Ui.selectWheelAction("WheelButton_Alloy");
        Run("wait 2.6");
        foreach (Transform wheel in Car.currentCar)
            Assert.Equal(wheel.name.Contains("Classic"), wheel.gameObject.activeSelf);
        Assert.False(Camera.isCameraViewMode);
    }

    [Fact]
    public void UnknownBackgroundKeepsTheSkyAndGround()
    {
        Run("wait 1");
        // An unknown background keeps the startup one and triggers no extra probe render.
        Ui.selectSceneAction("sceneButton_9");
        Assert.Same(Scene.backgroundDatas.Get("sceneButton_2").cubemap, Scene.skyMaterial.GetTexture("_Tex"));
        Assert.Equal(Scene.backgroundDatas.Get("sceneButton_2").groundColor, Scene.groundMaterial.GetColor("_Color"));
        Assert.Equal(1, Scene.exteriorReflectionProbe.renderCount);
    }

    [Fact]
    public void UnknownViewPointHoldsTheCameraAndAViewChangeWhileEasingIsIgnored()
    {
        Run("wait 1");
        var standing = Controller.position;
        // An unknown view point enters view mode but holds the camera still.
        Ui.selectViewAction("seatPosition_roof");
        Run("wait 1");
        Assert.True(Camera.isCameraViewMode);
        AssertNear(standing, Controller.position);
        // The outside click comes while the camera is still easing to the driver seat, so it is
        // ignored.
        Run("click BeginLabel", "wait 1", "click SelectViewButton", "click seatPosition_driver", "wait 0.5", "click outsidePosition_left", "wait 0.6");
        AssertNear(Child(Camera.viewPointRoot, "seatPosition_driver").position, Controller.position);
    }

    [Fact]
    public void OrbitResumesFromPlusXAtNinetyDegreesWithoutAJump()
    {
        Run("click BeginLabel", "wait 1", "drag 180 0", "wait 1.9");
        var standing = Controller.position;
        // z near zero with the bearing measured by Atan2(x, z) puts the camera on the x axis, 90
        // degrees round.
        Assert.Equal(0, standing.z, 0.02);
        Run("wait 0.2");
        Assert.True(Camera.autoRotate);
        Assert.InRange(Camera.cameraAutoRotateSetting.angle, 90, 90.5);
        AssertNear(standing, Controller.position);
    }

    [Fact]
    public void TargetHeightStaysWithinZeroAndOnePointSix()
    {
        // Oversized drags clamp the target height to 1.6 at the top and 0 at the bottom.
        Run("drag 0 500 middle");
        Assert.Equal(1.6, Target.y, 0.001);
        Run("drag 0 -500 middle");
        Assert.Equal(0, Target.y, 0.001);
    }

    [Fact]
    public void CameraStaysAtLeastATenthAboveTheGround()
    {
        // With the target at the ground, a downward orbit stops with the camera 0.1 above it.
        Run("drag 0 -500 middle", "drag 0 100", "wait 0.5");
        Assert.Equal(0.1, Controller.position.y, 0.001);
    }

    [Fact]
    public void ZoomStepUnderHalfIsKeptALargerJumpIsReplaced()
    {
        Run("drag 0 0", "scroll 3", "wait 0.5");
        Assert.Equal(4.2, Distance, 0.02);
        // Three units moved 0.3, a step under half. Ten units ask for a larger step, so the
        // distance is expected to stay at 4.2.
        Run("scroll 10", "wait 0.5");
        Assert.Equal(4.2, Distance, 0.02);
    }

    [Fact]
    public void SpreadZoomsInPinchZoomsOut()
    {
        // A 300 spread zooms in from 4.5 to 4.2, and the matching pinch restores 4.5.
        Run("drag 0 0", "pinch 300", "wait 0.5");
        Assert.Equal(4.2, Distance, 0.02);
        Run("pinch -300", "wait 0.5");
        Assert.Equal(4.5, Distance, 0.02);
    }

    [Fact]
    public void TwoFingersMovingTogetherRaiseTheTargetAndOneFingerDoesNothing()
    {
        // A single moving touch leaves the orbit running and the target at 0.3. A two-finger move
        // of 50 lifts it to 0.8, the same as a middle drag.
        Input.touches.Add(new Touch { position = new Vector2(300, 400), deltaPosition = new Vector2(0, 50) });
        Run("wait 0.2");
        Input.touches.Clear();
        Assert.True(Camera.autoRotate);
        Assert.Equal(0.3, Target.y, 0.001);
        Run("twofinger 0 50");
        Assert.False(Camera.autoRotate);
        Assert.Equal(0.8, Target.y, 0.001);
    }
}
