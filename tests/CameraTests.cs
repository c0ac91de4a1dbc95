/*
 * Checks the prep room camera after starting PrepRoom at PrepRoom_1_1. The tests cover how Alpha
 * turns the camera object on and off and feeds the material, how SetTargetTransform moves the
 * camera over time, and where a screenshot is written and what its header holds. The last test
 * covers how the ortho size and a render target reach the highlight and outline child cameras.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Room cameras.
/// </summary>
public class CameraTests
{
    [Fact]
    public void AlphaZeroTurnsTheCameraOffAndTheMaterialFollowsWhileItIsOn()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        RoomCamera camera = RoomController.Instance.PrepRoomCamera;
        Assert.False(RoomController.Instance.ViewingRoomCamera.gameObject.activeSelf);

        // While the camera is on, Alpha reaches the material as _Alpha. Setting 0 deactivates the
        // camera object, and a later 0.25 activates it again.
        camera.Alpha = 0.5f;
        Assert.Equal(0.5f, camera.PrepRoomMaterial.GetFloat("_Alpha"));
        camera.Alpha = 0f;
        Assert.False(camera.gameObject.activeSelf);
        camera.Alpha = 0.25f;
        Assert.True(camera.gameObject.activeSelf);
        camera.Alpha = 0.75f;
        Assert.Equal(0.75f, camera.PrepRoomMaterial.GetFloat("_Alpha"));
    }

    [Fact]
    public void SetTargetTransformMovesTheCameraOverTheTimeToTheTarget()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        RoomCamera camera = RoomController.Instance.PrepRoomCamera;
        Vector3 target = new Vector3(4f, 10f, 2f);

        // The 0.5 s check only bounds x loosely between 1 and 3. After 1.1 s in all, the camera
        // sits exactly on the target.
        camera.SetTargetTransform(target, 1f);
        Play.Run("wait 0.5");
        Assert.InRange(camera.transform.position.x, 1f, 3f);
        Play.Run("wait 0.6");
        Assert.Equal(target, camera.transform.position);
    }

    [Fact]
    public void AScreenshotIsAPngOfTheScreenUnderThePicturesFolder()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        string home = Path.Combine(Play.DataPath, "home");
        Directory.CreateDirectory(Path.Combine(home, "Pictures"));
        string previous = Environment.GetEnvironmentVariable("HOME");
        // HOME points at a test folder so the screenshot lands under its Pictures folder. The
        // finally block restores HOME even if the command throws.
        Environment.SetEnvironmentVariable("HOME", home);
        try
        {
            Play.Run("screenshot shot");
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", previous);
        }

        string[] files = Directory.GetFiles(Path.Combine(home, "Pictures"), "*", SearchOption.AllDirectories);
        Assert.Equal("shot.png", Path.GetFileName(Assert.Single(files)));
        // The file is one folder below Pictures rather than directly in it, since its grandparent
        // folder is Pictures.
        Assert.Equal(Path.Combine(home, "Pictures"), Path.GetDirectoryName(Path.GetDirectoryName(files[0])));
        byte[] png = File.ReadAllBytes(files[0]);
        // These header checks fix the file as a PNG and pin the width and height stored at bytes
        // 16 to 23 of its IHDR chunk.
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png[0..8]);
        Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(png, 12, 4));
        Assert.Equal(new byte[] { 0, 0, 5, 0, 0, 0, 2, 208 }, png[16..24]);
    }

    [Fact]
    public void TheHighlightAndOutlineCamerasSizeWithTheRoomAndTheOutlineTakesItsOwnTarget()
    {
        Play.Start("PrepRoom", "PrepRoom_1_1");
        RoomCamera camera = RoomController.Instance.PrepRoomCamera;
        Camera highlight = camera.GetComponentInChildren<RoomHighlightCamera>().GetComponent<Camera>();
        ShaderReplacementComponent outline = camera.GetComponentInChildren<ShaderReplacementComponent>();
        RenderTexture target = new RenderTexture(64, 64, 24);

        // The render target is set before the ortho size, so the asserts show that resizing leaves
        // the outline with its own target while the room camera keeps none.
        outline.SetRenderTarget(target);
        RoomController.Instance.SetCameraOrthoSize(5f);

        Assert.Same(target, outline.GetComponent<Camera>().targetTexture);
        Assert.Null(camera.Camera.targetTexture);
        Assert.Equal(5f, highlight.orthographicSize);
        Assert.Equal(5f, outline.GetComponent<Camera>().orthographicSize);
    }
}
