/*
 * Tests the oscilloscope graph and its Line buffer, camera profile screens, pointer handlers, the
 * slider drag, UV remapping on quads and colour changes driven by culling, by building objects in
 * a SceneTest scene, running frames and reading what the engine classes record. Pointer events are
 * delivered by calling the handler methods directly with null event data, so handlers must not use
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OscilloscopeTests : SceneTest
{
    [Fact]
    public void AddPointFeedsThreeColouredLinesDrawnInOrthoSpace()
    {
        var graph = new GameObject("Graph").AddComponent<ExampleClass>();
        Assert.DoesNotContain("Exception", Logged(() => Frames(1)));
        graph.AddPoint(new Vector3(90, 0, -180));
        graph.AddPoint(new Vector3(-90, 180, 0));
        Frames(1);
        // Six vertices are three lines of two points; the red heights 0.75 and 0.25 go with the x
        // components 90 and -90.
        var red = GL.drawnVertices.Where(v => v.color.Equals(Color.red)).Select(v => v.position).ToList();
        Assert.Equal(6, GL.drawnVertices.Count);
        Assert.Equal(2, red.Count);
        Near(0.998f, red[0].x);
        Near(0.75f, red[0].y);
        Near(0.999f, red[1].x);
        Near(0.25f, red[1].y);
    }

    [Fact]
    public void OscilloscopeKeepsPointCountWidensItsRangeAndAModeSwitchResets()
    {
        var line = new ExampleClass.Line(Color.green) { pointCount = 3 };
        foreach (float p in new[] { 0f, 1, 2, 3, 360 })
            line.AddPoint(p);
        // With pointCount 3, only the last three of the five values remain.
        Assert.Equal(new[] { 2f, 3, 360 }, line.Points);
        Near(1, line.GetViewSpaceValue(2));
        line.IOscilloscope = true;
        Assert.Equal(3, line.Points.Count);
        line.IOscilloscope = false;
        Assert.Empty(line.Points);
        // After the mode switch clears the points, all five values are kept although pointCount is
        // still 3.
        for (int i = 0; i < 5; i++)
            line.AddPoint(90);
        Assert.Equal(5, line.Points.Count);
        Near(0.75f, line.GetViewSpaceValue(4));

        var fresh = new ExampleClass.Line(Color.red);
        fresh.AddPoint(0);
        fresh.AddPoint(360);
        Near(1, fresh.GetViewSpaceValue(1));
    }
}

public class CameraProfileTests : SceneTest
{
    [Fact]
    public void EveryCameraDeviceInstantiatesOneScreenOrTwo()
    {
        foreach (CameraDevice device in Enum.GetValues(typeof(CameraDevice)))
            Assert.All(CameraProfile.GetScreen(device), screen => Assert.True(screen));
        Assert.Equal(new[] { "ManTa(Clone)" }, CameraProfile.GetScreen(CameraDevice.Manta).Select(s => s.name));
        Assert.Equal(new[] { "6003Front(Clone)", "6003Back(Clone)" }, CameraProfile.GetScreen(CameraDevice._6003).Select(s => s.name));
    }
}

public class UiEventTests : SceneTest
{
    class ConfirmProbe : EventHandleControll
    {
        public readonly List<string> calls = new List<string>();
        public override void OnConfirm() => calls.Add("confirm");
    }

    [Fact]
    public void ClickRaisesOnClickedThenOnConfirm()
    {
        var probe = new GameObject("Button").AddComponent<ConfirmProbe>();
        probe.OnClicked += () => probe.calls.Add("clicked");
        probe.OnPointerClick(null);
        Assert.Equal(new[] { "clicked", "confirm" }, probe.calls);
        probe.calls.Clear();
        new GameObject("Choice").AddComponent<OpChoose>().OnPointerClick(null);
    }

    [Fact]
    public void ProgressEventRaisesDownAndUp()
    {
        var progress = new GameObject("Bar").AddComponent<ProgressEvent>();
        var calls = new List<string>();
        // A release with no handlers subscribed yet must be ignored without throwing and adds
        // nothing to calls.
        progress.OnPointerUp(null);
        progress.OnClickDown += () => calls.Add("down");
        progress.OnClickUp += () => calls.Add("up");
        progress.OnPointerDown(null);
        progress.OnPointerUp(null);
        Assert.Equal(new[] { "down", "up" }, calls);
    }

    [Fact]
    public void TestDragRaisesTheSliderToItsMaximumAndLogsItOnPressAndRelease()
    {
        // Inactive so maxValue is set before TestDrag wakes on SetActive(true).
        var go = Inactive("Slider");
        var slider = go.AddComponent<Slider>();
        slider.maxValue = 0.05f;
        var drag = go.AddComponent<TestDrag>();
        go.SetActive(true);
        Frames(3);
        Near(0.03f, slider.value);
        Frames(5);
        // The Slider setter clamps to maxValue, so further frames hold the value at exactly 0.05.
        Assert.Equal(0.05f, slider.value);
        Assert.Contains("OnPointerDown:0.05", Logged(() => drag.OnPointerDown(null)));
        Assert.Contains("OnPointerUp:0.05", Logged(() => drag.OnPointerUp(null)));
    }
}

public class UvAndCullingTests : SceneTest
{
    static Mesh Quad(GameObject go) => go.GetComponent<MeshFilter>().mesh;

    static GameObject QuadObject(bool active = true)
    {
        var go = Inactive("Quad");
        // Setting mesh gives the filter ownership, so each quad edits its own new plane.
        go.AddComponent<MeshFilter>().mesh = VFMeshes.CreatePlane(1, 1);
        go.AddComponent<MeshRenderer>();
        if (active) go.SetActive(true);
        return go;
    }

    [Fact]
    public void SetUVMapsUIntoTheLeftHalfOrVIntoTheRightHalf()
    {
        var left = QuadObject().AddComponent<UVChangeScript>();
        left.IsLeftEye = true;
        // vedioType is static and shared by every UVChangeScript, so it is set right before each
        // SetUV call.
        UVChangeScript.vedioType = UVSeparate.Vertical;
        left.SetUV();
        Assert.Equal((0f, 0.5f), (Quad(left.gameObject).uv.Min(uv => uv.x), Quad(left.gameObject).uv.Max(uv => uv.x)));
        Assert.Equal(1f, Quad(left.gameObject).uv.Max(uv => uv.y));

        var right = QuadObject().AddComponent<UVChangeScript>();
        UVChangeScript.vedioType = UVSeparate.Horizontal;
        right.SetUV();
        Assert.Equal((0.5f, 1f), (Quad(right.gameObject).uv.Min(uv => uv.y), Quad(right.gameObject).uv.Max(uv => uv.y)));
        Assert.Equal(0f, Quad(right.gameObject).uv.Min(uv => uv.x));
    }

    [Fact]
    public void ReverseUVXMirrorsUOnAwake()
    {
        // The object stays inactive so AddComponent sends no Awake and the u of the first vertex
        // stays 0 until SetActive(true) mirrors it to 1.
        var go = QuadObject(active: false);
        go.AddComponent<ReverseUVX>();
        Assert.Equal(0f, Quad(go).uv[0].x);
        go.SetActive(true);
        Assert.Equal(1f, Quad(go).uv[0].x);
    }

    [Fact]
    public void CullingScriptIsBlueWhileACameraSeesTheObjectAndWhiteWhenNone()
    {
        var camera = MainCamera();
        // 1 << 8 is 256, the bit for layer 8; changing to 1 << 9 (512) leaves the object's layer
        // out, so no camera sees it.
        camera.cullingMask = 1 << 8;
        var go = QuadObject();
        go.layer = 8;
        go.AddComponent<CullingScript>();
        Frames(1);
        Assert.Equal(Color.blue, go.GetComponent<Renderer>().material.color);
        camera.cullingMask = 1 << 9;
        Frames(1);
        Assert.Equal(Color.white, go.GetComponent<Renderer>().material.color);
    }
}
