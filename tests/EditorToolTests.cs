using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEditor;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// xUnit makes a new instance for each test, so every marker test starts from a freshly built
/// creator, overlay, tier set and inspector.
/// </summary>
public class MapMarkerTests : SceneTest
{
    readonly MapMarkerCreator creator = new GameObject("Map").AddComponent<MapMarkerCreator>();
    readonly WorldSpaceOverlayUI overlay = new GameObject("Overlay").AddComponent<WorldSpaceOverlayUI>();
    readonly Editor inspector;

    public MapMarkerTests()
    {
        // The creator and overlay are linked both ways; the refresh test reads the number labels
        // it expects to find under the overlay.
        creator.worldSpaceOverlayUI = overlay;
        overlay.mapMarkerCreator = creator;
        var prefab = new GameObject("Marker");
        // The shared prefab is scaled 0.5 and has a Text child, from which each marker's number is
        // read back with GetComponentInChildren<Text>.
        prefab.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        new GameObject("Label").AddComponent<Text>().transform.SetParent(prefab.transform);
        // Tier 0 has two exhibits and tier 1 has one, so the markers are expected to number 0 and
        // 1 in tier 0 and 2 in tier 1.
        creator.tiers = new List<MapMarkerCreator.Tier>
        {
            Tier(prefab, new Vector3(1, 2, 3), new Vector3(5, 0, 5)),
            Tier(prefab, new Vector3(-4, 1, 0)),
        };
        // Only the first exhibit of tier 0 gets an anchor. SetParent with false keeps the anchor's
        // local values, and the next line sets it one unit above the exhibit in the exhibit's
        // space.
        var anchor = new GameObject("markerAnchor").transform;
        anchor.SetParent(creator.tiers[0].node.GetChild(0), false);
        anchor.localPosition = new Vector3(0, 1, 0);
        // Only tier 0 gets an offset and a scale multiplier; tier 1 keeps their defaults.
        creator.tiers[0].offset = new Vector3(0, 0.5f, 0);
        creator.tiers[0].scaleMultiplier = new Vector2(2, 2);
        creator.yOffset = 1;
        inspector = Editor.CreateEditor(creator);
    }

    /// <summary>
    /// Builds a tier node with one exhibit per position, each turned 30° about Y. Each exhibit is
    /// placed before it is parented, and SetParent's default keeps that world pose under the node.
    /// </summary>
    static MapMarkerCreator.Tier Tier(GameObject prefab, params Vector3[] exhibits)
    {
        var node = new GameObject("Tier").transform;
        foreach (Vector3 position in exhibits)
        {
            var exhibit = new GameObject("Exhibit").AddComponent<InteractiveExhibitInfo>();
            exhibit.transform.position = position;
            exhibit.transform.rotation = Quaternion.Euler(0, 30, 0);
            exhibit.transform.SetParent(node);
        }
        return new MapMarkerCreator.Tier { node = node, markerPrefab = prefab };
    }

    [Fact]
    public void CreateUIMarkers_NumbersAMarkerPerObjectAtItsAnchorWithTheTiersScaleAndOffset()
    {
        // The inspector must draw its help text, and the button must be found and pressed.
        Assert.Contains("This script is responsible for setting up the custom slot map images.", EditorHost.Draw(inspector));
        Assert.True(EditorHost.Click(inspector, "Create UI Markers"));

        List<GameObject> tier0 = creator.tiers[0].markers;
        // Numbering runs on across tiers: tier 0's two markers, then tier 1's one.
        Assert.Equal(new[] { "0", "1", "2" }, tier0.Concat(creator.tiers[1].markers).Select(m => m.GetComponentInChildren<Text>().text));
        // The first exhibit's anchor sits at world height 2 + 1 = 3, since a turn about Y leaves
        // height unchanged. Adding the tier offset 0.5 and yOffset 1 gives 4.5. The second exhibit
        // has no anchor, so it gets 0 + 0.5 + 1 = 1.5.
        Assert.Equal(new Vector3(1, 4.5f, 3), tier0[0].transform.position);
        Assert.Equal(new Vector3(5, 1.5f, 5), tier0[1].transform.position);
        // The prefab's scale of 0.5 times the tier's multiplier of 2 gives the expected unit
        // scale.
        Assert.Equal(new Vector3(1, 1, 1), tier0[0].transform.localScale);
        Assert.True(tier0[0].transform.rotation == Quaternion.Euler(0, 30, 0));
        Assert.Same(creator.transform, tier0[0].transform.parent);
    }

    [Fact]
    public void SnapToYAndAbsoluteRotation_IgnoreTheObjectsHeightAndRotation()
    {
        // With both switches on, the expected rotation is rotateMarker alone, with no trace of the
        // exhibit's 30° turn.
        creator.snapToY = true;
        creator.absoluteRotation = true;
        creator.rotateMarker = new Vector3(90, 0, 0);
        EditorHost.Click(inspector, "Create UI Markers");

        Transform marker = creator.tiers[1].markers[0].transform;
        // Tier 1's exhibit has no anchor and its tier has no offset; the marker is expected at the
        // exhibit's x and z at height 1.
        Assert.Equal(new Vector3(-4, 1, 0), marker.position);
        Assert.True(marker.rotation == Quaternion.Euler(90, 0, 0));
    }

    [Fact]
    public void RefreshView_AppliesVisibilityOffsetAndRotationToTheBasePlacement_AndRemakesTheOverlay_ClearDestroysAll()
    {
        creator.rotateMarker = new Vector3(0, 90, 0);
        EditorHost.Click(inspector, "Create UI Markers");
        // Tier 1 is hidden after the markers exist, so it is Refresh View, not creation, that must
        // apply the visibility.
        creator.tiers[1].isVisible = false;

        EditorHost.Click(inspector, "Refresh View");
        Transform marker = creator.tiers[0].markers[0].transform;
        // The height is still 3 + 0.5 + 1 = 4.5. The rotation is the exhibit's 30° turn plus
        // rotateMarker's 90°, which is 120°.
        Assert.Equal(4.5f, marker.position.y);
        Assert.True(marker.rotation == Quaternion.Euler(0, 120, 0));
        Assert.False(creator.tiers[1].markers[0].activeSelf);
        // Only tier 0's labels 0 and 1 reach the overlay; the hidden tier's marker 2 does not.
        Assert.Equal(new[] { "0", "1" }, overlay.GetComponentsInChildren<Text>().Select(t => t.text));

        creator.tiers[0].offset = new Vector3(0, 1, 0);
        // Setting refreshView and stepping one frame makes the component refresh by itself, and it
        // clears the flag afterwards.
        creator.refreshView = true;
        EngineHost.Step();
        Assert.False(creator.refreshView);
        // The height becomes 3 + 1 + 1 = 5, yet the yaw stays 120° instead of turning a further
        // 90°. So each refresh starts again from the base placement. The overlay still holds two
        // children, which shows it is remade rather than added to.
        Assert.Equal(5f, marker.position.y);
        Assert.True(marker.rotation == Quaternion.Euler(0, 120, 0));
        Assert.Equal(2, overlay.transform.childCount);

        EditorHost.Click(inspector, "Clear UI Markers");
        // Clearing empties both the creator and the overlay. The stored marker reference now tests
        // false, as a destroyed Unity object does.
        Assert.Equal(0, creator.transform.childCount);
        Assert.Equal(0, overlay.transform.childCount);
        Assert.False(creator.tiers[0].markers[0]);
    }
}

public class SandboxItemSetupTests : SceneTest
{
    /// <summary>
    /// Builds an item scaled 2 with two renderer parts at local x −1 and +1. A third renderer,
    /// Deep, is nested under the first part at local x 10.
    /// </summary>
    static GameObject WithRenderers(string name)
    {
        var item = new GameObject(name);
        item.transform.localScale = new Vector3(2, 2, 2);
        foreach (float x in new[] { 1f, -1f })
        {
            var part = new GameObject("Part");
            part.AddComponent<MeshRenderer>();
            part.transform.SetParent(item.transform, false);
            part.transform.localPosition = new Vector3(x, 0, 0);
        }
        var deep = new GameObject("Deep");
        deep.AddComponent<MeshRenderer>();
        deep.transform.SetParent(item.transform.GetChild(0), false);
        deep.transform.localPosition = new Vector3(10, 0, 0);
        return item;
    }

    [Fact]
    public void SetUp_AddsSandboxItemAndAColliderFittedToTheDirectChildren_KeepingAnExistingCollider()
    {
        GameObject chair = WithRenderers("Chair");
        var ball = new GameObject("Ball");
        var sphere = ball.AddComponent<SphereCollider>();
        var utility = new GameObject("Setup").AddComponent<SandboxItemCreatorUtility>();
        utility.sandboxItemsToSetUp = new List<GameObject> { chair, ball };

        // Given a list, the utility sets up each listed object.
        Assert.True(EditorHost.Click(Editor.CreateEditor(utility), "Set Up SandboxItem"));

        var item = chair.GetComponent<SandboxItemSDK>();
        // Both names are taken from the object's name.
        Assert.Equal(("Chair", "Chair"), (item.prefabName, item.instanceName));
        var box = chair.GetComponent<BoxCollider>();
        // The expected box is centred and 3 wide in the item's own space, covering the two direct
        // parts around x −1 and +1. It stops well short of Deep, 10 units further out, and the
        // item's scale of 2 is left unchanged.
        Assert.Equal((Vector3.zero, new Vector3(3, 1, 1)), (box.center, box.size));
        Assert.Equal(new Vector3(2, 2, 2), chair.transform.localScale);
        // Ball's existing sphere collider stays its only Collider, yet Ball still gets a
        // SandboxItemSDK. When a list is given, the utility itself is not removed.
        Assert.Same(sphere, ball.GetComponent<Collider>());
        Assert.NotNull(ball.GetComponent<SandboxItemSDK>());
        Assert.True(utility);
    }

    [Fact]
    public void SetUpWithoutAListOrWithAnEmptyOne_SetsUpItsOwnObjectAndRemovesItself()
    {
        var lamp = new GameObject("Lamp");
        var utility = lamp.AddComponent<SandboxItemCreatorUtility>();
        // Lamp's utility has no list and asks for a mesh collider. Desk's utility has an empty
        // list.
        utility.colliderType = SandboxItemCreatorUtility.ColliderType.mesh;
        var desk = new GameObject("Desk");
        var inspectorAdded = desk.AddComponent<SandboxItemCreatorUtility>();
        inspectorAdded.sandboxItemsToSetUp = new List<GameObject>();

        EditorHost.Click(Editor.CreateEditor(utility), "Set Up SandboxItem");
        EditorHost.Click(Editor.CreateEditor(inspectorAdded), "Set Up SandboxItem");

        Assert.Equal("Lamp", lamp.GetComponent<SandboxItemSDK>().prefabName);
        Assert.NotNull(lamp.GetComponent<MeshCollider>());
        // Both utilities set up the object they sit on and then destroy themselves, so each tests
        // false.
        Assert.False(utility);
        Assert.Equal("Desk", desk.GetComponent<SandboxItemSDK>().prefabName);
        Assert.False(inspectorAdded);
    }

    [Fact]
    public void SecondRun_KeepsTheExistingSandboxItem()
    {
        var table = new GameObject("Table");
        var utility = new GameObject("Setup").AddComponent<SandboxItemCreatorUtility>();
        utility.sandboxItemsToSetUp = new List<GameObject> { table };
        Editor inspector = Editor.CreateEditor(utility);
        EditorHost.Click(inspector, "Set Up SandboxItem");
        SandboxItemSDK first = table.GetComponent<SandboxItemSDK>();
        // The new instance name marks the first component, so a replacement on the second run
        // would show.
        first.instanceName = "Table (renamed)";

        EditorHost.Click(inspector, "Set Up SandboxItem");

        // Exactly one SandboxItemSDK remains, it is the original, and the run logs that the object
        // already had one.
        Assert.Same(first, Assert.Single(table.GetComponentsInChildren<SandboxItemSDK>()));
        Assert.Equal("Table (renamed)", first.instanceName);
        Assert.Contains("Log: Table already has SandboxItemSDK class.", logs);
    }
}

public class RendererSetupTests : SceneTest
{
    /// <summary>
    /// The package ID that the package list is checked for.
    /// </summary>
    const string urp = "com.unity.render-pipelines.universal";

    [Fact]
    public void WithUrpInstalled_CreatesThePipelineAssetAndMakesItTheDefault()
    {
        EditorHost.packages.AddRange(new[] { "com.unity.textmeshpro", urp });
        // One yes answer is queued before the menu item runs.
        EditorHost.AnswerDialog(true);

        Assert.True(EditorApplication.ExecuteMenuItem("SDK/Detect Render Pipeline"));
        // Tick runs the work the menu item defers. Afterwards EditorApplication.update is null, so
        // that callback has removed itself.
        EditorHost.Tick();

        // The asset is expected at this fixed path, with renderer data filled in, and set as the
        // default pipeline.
        var asset = Assert.IsType<UniversalRenderPipelineAsset>(EditorHost.Assets["Assets/UniversalRenderPipelineAssetAgora.asset"]);
        Assert.NotNull(asset.rendererData);
        Assert.Same(asset, GraphicsSettings.defaultRenderPipeline);
        Assert.Null(EditorApplication.update);

        // A second run reuses the asset already in the asset database.
        GraphicsSettings.defaultRenderPipeline = null;
        EditorHost.AnswerDialog(true);
        EditorApplication.ExecuteMenuItem("SDK/Detect Render Pipeline");
        EditorHost.Tick();

        // The same object is still at the path, so the second run found the existing asset instead
        // of creating a new one.
        Assert.Same(asset, GraphicsSettings.defaultRenderPipeline);
        Assert.Same(asset, EditorHost.Assets["Assets/UniversalRenderPipelineAssetAgora.asset"]);
    }

    [Fact]
    public void WithoutUrp_InstallsItAndTheSetupWindowFinishesTheJob()
    {
        // Answers are used in the order they were queued: the first dialog is declined and the
        // second accepted. Two ticks then run the deferred work, after which the package is listed
        // and exactly one setup window is open.
        EditorHost.AnswerDialog(false);
        EditorHost.AnswerDialog(true);
        EditorApplication.ExecuteMenuItem("SDK/Detect Render Pipeline");
        EditorHost.Tick();
        EditorHost.Tick();

        Assert.Contains(urp, EditorHost.packages);
        var window = Assert.IsType<RendererSetupEditorWindow>(Assert.Single(EditorHost.OpenWindows));
        // The pipeline is not set until the window's Set Up Renderer button is pressed.
        Assert.Null(GraphicsSettings.defaultRenderPipeline);
        Assert.True(EditorHost.Click(window, "Set Up Renderer"));
        Assert.IsType<UniversalRenderPipelineAsset>(GraphicsSettings.defaultRenderPipeline);
        Assert.True(EditorHost.Click(window, "More Info (fix pink)"));
        Assert.Contains("Log: Application.OpenURL: https://docs.example/render-pipelines", logs);
        // OK closes the window.
        Assert.True(EditorHost.Click(window, "OK"));
        Assert.Empty(EditorHost.OpenWindows);
    }

    [Fact]
    public void DecliningBothDialogs_ChangesNothing()
    {
        EditorHost.AnswerDialog(false);
        EditorHost.AnswerDialog(false);
        EditorApplication.ExecuteMenuItem("SDK/Detect Render Pipeline");
        EditorHost.Tick();

        // Both dialogs were shown, and declining them leaves no update callback, no asset and no
        // pipeline.
        Assert.Equal(2, EditorHost.dialogs.Count);
        Assert.Null(EditorApplication.update);
        Assert.Empty(EditorHost.Assets);
        Assert.Null(GraphicsSettings.defaultRenderPipeline);
    }

    [Fact]
    public void AnActiveUrp_IsOnlyLogged()
    {
        // With a URP asset already the default, the menu item only logs and asks nothing, so no
        // answers are queued and no Tick is needed.
        GraphicsSettings.defaultRenderPipeline = ScriptableObject.CreateInstance<UniversalRenderPipelineAsset>();
        EditorApplication.ExecuteMenuItem("SDK/Detect Render Pipeline");

        Assert.Contains("Log: URP renderer active", logs);
        Assert.Empty(EditorHost.dialogs);
    }
}

public class ScreenCaptureAndLayersTests : SceneTest
{
    [Fact]
    public void EachCapture_WritesANewImageFile_AndTheFolderOpens()
    {
        // A folder name unique to this run keeps earlier captures from counting.
        string folder = Path.Combine(Path.GetTempPath(), "captures-" + Guid.NewGuid().ToString("N"));
        var recorder = new GameObject("Recorder").AddComponent<ScreenRecorder>();
        recorder.folder = folder;
        Editor inspector = Editor.CreateEditor(recorder);

        EditorHost.Click(inspector, "Capture Image");
        EditorHost.Click(inspector, "Capture Image");
        EditorHost.Click(inspector, "Open Image Capture Folder");

        // Files are sorted by name. Each capture adds a counter after the resolution, starting at
        // 0.
        string[] files = Directory.GetFiles(folder).OrderBy(f => f).ToArray();
        Assert.Equal(new[] { "capture_1920x1080_0.png", "capture_1920x1080_1.png" }, files.Select(Path.GetFileName));
        // The second file is decoded with StbImageSharp so its real pixel size is checked, not
        // only its name.
        Assert.Equal((1920, 1080), (StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(files[1])).Width, StbImageSharp.ImageResult.FromMemory(File.ReadAllBytes(files[1])).Height));
        Assert.Contains("Log: Application.OpenURL: file://" + folder, logs);
        Directory.Delete(folder, true);
    }

    [Fact]
    public void LayersInspector_DrawsTheDefaultInspector()
    {
        Editor inspector = Editor.CreateEditor(new GameObject("Layers").AddComponent<CreateAgoraLayers>());

        // CreateEditor must pick the custom editor class for this component. It draws nothing
        // beyond the default inspector and logs no exception.
        Assert.IsType<CreateAgoraLayersEditor>(inspector);
        Assert.Equal("", EditorHost.Draw(inspector));
        Assert.DoesNotContain(logs, l => l.StartsWith("Exception"));
    }
}
