/*
 * Tests event content in a scene set up the way the hosting app loads an event. EventWorldTest
 * starts a PlatformService on a free loopback port and points the web base URL and persistent data
 * path at it and at a fresh temporary folder. It signs in to get a session token and builds three
 * art slots. Tests write PNGs under that folder, pass CustomImageObjects or BoothData to
 * CustomEventManager.Initialize, and step the engine until the code reports it has finished. They
 * then check textures, scales, exhibit fields, manager calls and the POSTs the service recorded.
 * Dispose stops the service and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A world as the hosting app loads an event into it: managers, art slots and a booth.</summary>
public abstract class EventWorldTest : SceneTest
{
    /// <summary>
    /// Each test instance has its own service, with fresh in-memory state, and its own data folder.
    /// </summary>
    protected readonly PlatformService service = new PlatformService();
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "event-tests-" + Guid.NewGuid().ToString("N"));
    protected readonly SDKObjectsManager managers;
    protected readonly CustomEventManager eventManager;
    protected readonly CustomArtSetter artSetter;
    protected readonly Texture2D gifLoadingTexture = new Texture2D(4, 4);

    protected EventWorldTest()
    {
        // These are set before anything is built. The sign-in below reaches this service through
        // DatabaseConstants.login, and the relative image paths the tests pass resolve under
        // dataPath.
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE_URL", service.BaseUrl);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", dataPath);
        managers = HostingApp.CreateSDKObjectsManager();
        var credentials = new GameObject("UserCredentials").AddComponent<UserCredentials>();
        // The service rejects any token whose session owner differs from the posted userID, except
        // at login. So this ID must be the one the seed gives the signed-in user.
        credentials.userID = "1001";
        credentials.sessionToken = SignIn("ada", "lovelace");
        credentials.analyticsID = "anon-1";
        // These values come back as eventCode and joinID in slot-click posts.
        PlayerPrefs.SetString("JoinID_Analytics", "join-9");
        PlayerPrefs.SetString("EventCode_Analytics", "EXPO1");
        new GameObject("CoreRoomAnalytics").AddComponent<CoreRoomAnalytics>();
        eventManager = new GameObject("CustomEventManager").AddComponent<CustomEventManager>();
        new GameObject("ArtSetterUtility").AddComponent<ArtSetterUtility>().defaultGifLoadingTexture = gifLoadingTexture;
        artSetter = new GameObject("CustomArtSetter").AddComponent<CustomArtSetter>();
        // Each slot is a parent object with one Canvas child, 2 wide, that carries the renderer,
        // collider and exhibit info the tests read.
        for (int i = 0; i < 3; i++)
        {
            var slot = new GameObject("Slot " + i);
            var canvas = new GameObject("Canvas");
            canvas.transform.SetParent(slot.transform);
            canvas.transform.localScale = new Vector3(2, 1, 1);
            canvas.AddComponent<MeshRenderer>();
            canvas.AddComponent<BoxCollider>();
            canvas.AddComponent<InteractiveExhibitInfo>();
            artSetter.artSlots.Add(slot);
        }
    }

    string SignIn(string username, string password)
    {
        var form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", password);
        var request = UnityEngine.Networking.UnityWebRequest.Post(DatabaseConstants.login, form);
        request.SendWebRequest();
        // Busy-waits without stepping the engine; the service answers from its own listener task.
        while (!request.isDone) { }
        return SimpleJSON.JSON.Parse(request.downloadHandler.text)["sessionToken"];
    }

    /// <summary>Writes an image file of that size under the persistent data path; returns its relative path.</summary>
    protected string Image(string name, int width, int height)
    {
        Directory.CreateDirectory(Path.Combine(dataPath, "CustomImageMaps"));
        // The PNG is an encoded blank texture, so only its width and height matter to the tests.
        File.WriteAllBytes(Path.Combine(dataPath, "CustomImageMaps", name), new Texture2D(width, height).EncodeToPNG());
        return "CustomImageMaps/" + name;
    }

    /// <summary>
    /// Text fields are derived from the key, so exhibit assertions can predict them.
    /// </summary>
    protected static CustomImageObject Art(int key, string imagePath, CustomImageObject.MediaType mediaType = CustomImageObject.MediaType.image, string url = "https://art.example") =>
        new CustomImageObject { key = key, title = "Art " + key, topDescription = "top " + key, bottomDescription = "bottom " + key, urlPath = url, imagePath = imagePath, mediaType = mediaType };

    protected void Load(params CustomImageObject[] images) => Load(images, new BoothData[0]);
    protected void Load(CustomImageObject[] images, BoothData[] booths)
    {
        eventManager.Initialize(new EventData { customImageObjects = images.ToList(), customBooths = booths.ToList() });
        // Waits for the log that reports the number of image objects passed in. Unreadable or
        // out-of-range ones are counted too: the tests with a broken file and with key 7 still
        // return from Load with 2. Frames of zero length keep time-driven code, such as the
        // 300-second analytics post, from advancing.
        EngineHost.StepUntil(() => logs.Contains("Log: FINISHED POPULATING: " + images.Length), deltaTime: 0);
    }

    /// <summary>
    /// The art surface is the slot's first child.
    /// </summary>
    protected Transform Canvas(int slot) => artSetter.artSlots[slot].transform.GetChild(0);
    protected Texture Shown(Transform art) => art.GetComponent<MeshRenderer>().material.mainTexture;
    protected InteractiveExhibitInfo Exhibit(int slot) => Canvas(slot).GetComponent<InteractiveExhibitInfo>();

    protected List<Dictionary<string, string>> Posted(string path, int atLeast)
    {
        // Steps zero-length frames until at least atLeast POSTs to the path are recorded. It then
        // returns the form fields of all of them, oldest first.
        EngineHost.StepUntil(() => service.Received.Count(r => r.path == path) >= atLeast, deltaTime: 0);
        return service.Received.Where(r => r.path == path).Select(r => r.fields).ToList();
    }

    public override void Dispose()
    {
        // The scene is torn down before the service stops and the folder is deleted.
        base.Dispose();
        service.Dispose();
        if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
    }
}

public class ArtSlotTests : EventWorldTest
{
    [Fact]
    public void ArtSlots_ShowTheirImagesAndExhibitInfo_UnusedStayHidden()
    {
        Load(Art(0, Image("wide.png", 320, 180)), Art(1, Image("tall.png", 90, 160), CustomImageObject.MediaType.video, "https://video.example/a.mp4"));

        // A 320×180 image has aspect 1.778. The Canvas, 2 wide, becomes 1.78 wide, 1 high and
        // mirrored in x, as the Constrain rows below give. Both sides go through ToString, so the
        // rounding of 1.778 to 1.78 matches.
        Assert.Equal(new Vector3(-1.78f, 1, 1).ToString(), Canvas(0).localScale.ToString());
        // The second texture keeps the file's own 90×160 size.
        Assert.Equal(90, Shown(Canvas(1)).width);
        Assert.Equal(160, Shown(Canvas(1)).height);
        // Slot 2 has no art and stays inactive.
        Assert.False(artSetter.artSlots[2].activeSelf);
        InteractiveExhibitInfo exhibit = Exhibit(1);
        // The key becomes slotNumber, the top description descriptionText, and the bottom
        // description flexText.
        Assert.Equal(("Art 1", "top 1", "bottom 1", "https://video.example/a.mp4", 1, CustomImageObject.MediaType.video),
            (exhibit.titleText, exhibit.descriptionText, exhibit.flexText, exhibit.url, exhibit.slotNumber, exhibit.mediaType));
    }

    [Fact]
    public void WaitsWhileTheEventManagerIsInitializing()
    {
        // While isInitializing is set, frames pass without any texture being applied.
        eventManager.isInitializing = true;
        EngineHost.Step();
        EngineHost.Step();
        Assert.Null(Shown(Canvas(0)));

        // Load, through Initialize, then lets the slot fill.
        Load(Art(0, Image("wide.png", 320, 180)));
        Assert.Equal(320, Shown(Canvas(0)).width);
    }

    /// <summary>
    /// Constrain fits the aspect inside a box slotWidth wide and 1 high, with x mirrored. 400×100
    /// in width 2 gives 2 × 0.5, and 100×400 gives 0.25 × 1 whether the width is 0.5 or 2. Fill
    /// keeps the height at 1 and the width at the slot's, so 400×100 gives −2 × 1.
    /// </summary>
    [Theory]
    [InlineData(CustomArtSetter.ScaleMode.Constrain, 400, 100, "(-2, 0.5, 1)", false)]
    [InlineData(CustomArtSetter.ScaleMode.Constrain, 100, 400, "(-0.25, 1, 1)", false, 0.5)]
    [InlineData(CustomArtSetter.ScaleMode.Constrain, 100, 400, "(-0.25, 1, 1)", false)]
    [InlineData(CustomArtSetter.ScaleMode.Constrain, 100, 100, "(-1, 1, 1)", false)]
    [InlineData(CustomArtSetter.ScaleMode.LimitedExpansion, 356, 100, "(1.78, 0.5, 1)", true)]
    [InlineData(CustomArtSetter.ScaleMode.LimitedExpansion, 120, 100, "(1.2, 1, 1)", true)]
    [InlineData(CustomArtSetter.ScaleMode.LimitedExpansion, 100, 356, "(0.5, 1.78, 1)", true)]
    [InlineData(CustomArtSetter.ScaleMode.LimitedExpansion, 80, 100, "(1, 1.25, 1)", true)]
    [InlineData(CustomArtSetter.ScaleMode.LimitedExpansion, 100, 100, "(1, 1, 1)", true)]
    [InlineData(CustomArtSetter.ScaleMode.Fill, 400, 100, "(-2, 1, 1)", false)]
    public void ScaleModes_FitTheImageToTheSlot(CustomArtSetter.ScaleMode mode, int width, int height, string expected, bool onSlotRoot, double slotWidth = 2)
    {
        // The Canvas's x scale serves as the slot width, and the default 2 matches the base
        // class's setup.
        Canvas(0).localScale = new Vector3((float)slotWidth, 1, 1);
        artSetter.scaleMode = mode;
        Load(Art(0, Image("art.png", width, height)));

        // LimitedExpansion scales the slot root, not the Canvas, and does not mirror. The shorter
        // side is 1 and the longer side is the aspect, capped at 1.78, with the other side shrunk
        // to match. 120×100 gives 1.2 × 1; 356×100 has aspect 3.56, capped to 1.78 × 0.5; 80×100
        // gives 1 × 1.25.
        Assert.Equal(expected, (onSlotRoot ? artSetter.artSlots[0].transform : Canvas(0)).localScale.ToString());
    }

    [Fact]
    public void ImagesOver2048_AreShrunkKeepingTheirAspect()
    {
        Load(Art(0, Image("huge.png", 4096, 1024)));

        // 4096×1024 is halved to 2048×512, which keeps the aspect of 4.
        Assert.Equal((2048, 512), (Shown(Canvas(0)).width, Shown(Canvas(0)).height));
    }

    [Fact]
    public void UnreadableFile_IsLoggedAndTheNextImageStillLoads()
    {
        Directory.CreateDirectory(Path.Combine(dataPath, "CustomImageMaps"));
        // A text file under an image name stands for an unreadable image.
        File.WriteAllText(Path.Combine(dataPath, "CustomImageMaps", "broken.png"), "not an image");

        Load(Art(0, "CustomImageMaps/broken.png"), Art(1, Image("ok.png", 50, 50)));

        // Slot 0 gets no texture and the failure is logged, yet slot 1 still loads.
        Assert.Contains("Log: Custom Art Setter: Cannot get texture", logs);
        Assert.Null(Shown(Canvas(0)));
        Assert.Equal(50, Shown(Canvas(1)).width);
    }

    [Fact]
    public void KeyOutsideTheSlots_IsSkippedAndTheNextImageStillLoads()
    {
        // Key 7 lies beyond the three slots, numbered 0 to 2, and must not stop key 0 from
        // loading.
        Load(Art(7, Image("a.png", 10, 10)), Art(0, Image("b.png", 10, 10)));

        Assert.True(artSetter.artSlots[0].activeSelf);
        Assert.Equal(10, Shown(Canvas(0)).width);
    }

    [Fact]
    public void VideoSlot_GetsAPlayButtonInFrontOfTheExhibit()
    {
        artSetter.playButtonPrefab = new GameObject("PlayButton");
        // Slot 1 is turned 90° about Y, so its forward axis points along +x.
        artSetter.artSlots[1].transform.position = new Vector3(5, 2, 0);
        artSetter.artSlots[1].transform.rotation = Quaternion.Euler(0, 90, 0);

        Load(Art(0, Image("a.png", 10, 10)), Art(1, Image("b.png", 10, 10), CustomImageObject.MediaType.video));

        Transform playButton = Assert.Single(UnityEngine.Object.FindObjectsOfType<Transform>(), t => t.name == "PlayButton(Clone)");
        // The button is expected 0.01 along the slot's forward axis, at (5, 2, 0) + (0.01, 0, 0),
        // and with the slot's rotation. It is the only clone, since slot 0 is an image.
        Assert.Equal(new Vector3(5.01f, 2, 0), playButton.position);
        Assert.True(playButton.rotation == Quaternion.Euler(0, 90, 0));
    }

    [Fact]
    public void VideoSlotWithoutAPlayButtonPrefab_LogsAnError()
    {
        Load(Art(0, Image("b.png", 10, 10), CustomImageObject.MediaType.video));

        Assert.Contains(logs, l => l.StartsWith("Error: No videoPlayButton image set!"));
    }

    [Fact]
    public void GifSlots_ShowTheLoadingTextureThenPlayTheirFramesInTurn()
    {
        string gif = Path.Combine(dataPath, "CustomImageMaps", "pulse.gif");
        Directory.CreateDirectory(Path.GetDirectoryName(gif));
        // The GIF comes from the test output folder and is copied under the data path for two
        // slots.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "event", "pulse.gif"), gif);
        eventManager.Initialize(new EventData { customImageObjects = new List<CustomImageObject> { Art(0, "CustomImageMaps/pulse.gif"), Art(1, "CustomImageMaps/pulse.gif") }, customBooths = new List<BoothData>() });

        EngineHost.StepUntil(() => Canvas(0).GetComponent<GifImage>() != null, deltaTime: 0);
        Assert.Same(gifLoadingTexture, Shown(Canvas(0)));
        Assert.Equal("file://" + gif, Canvas(0).GetComponent<GifHandler>().path);

        GifImage second = null;
        // Steps 0.05-second frames until slot 1's GifImage holds all 3 frames; slot 0's is
        // expected to be complete by then as well.
        EngineHost.StepUntil(() => (second = Canvas(1).GetComponent<GifImage>()) != null && second.frames.Count == 3, deltaTime: 0.05f);
        GifImage first = Canvas(0).GetComponent<GifImage>();
        Assert.Equal(3, first.frames.Count);
        int shown = first.currentFrame;
        Assert.Same(first.frames[shown], Shown(Canvas(0)));

        // A 0.2-second step advances slot 0 by exactly one frame, wrapping from 2 to 0 through the
        // modulo.
        EngineHost.Step(0.2f);
        Assert.Same(first.frames[(shown + 1) % 3], Shown(Canvas(0)));
        Assert.Same(second.frames[second.currentFrame], Shown(Canvas(1)));
    }
}

public class BoothAndClickTests : EventWorldTest
{
    [Fact]
    public void BoothSlot_ShowsItsLogoOnEveryTagAndItsFeatureImage_AfterBoothsWithoutArtOrSlot()
    {
        // Only the first booth slot has an InteractiveBooth: two logo objects tagged with
        // TagLogoArt and a feature object, all scaled 2 × 2. The second slot is bare.
        var boothSetter = new GameObject("CustomBoothSetter").AddComponent<CustomBoothSetter>();
        var slot = new GameObject("Booth");
        var booth = slot.AddComponent<InteractiveBooth>();
        foreach (string name in new[] { "LogoA", "LogoB", "Feature" })
        {
            var art = new GameObject(name);
            art.transform.SetParent(slot.transform);
            art.transform.localScale = new Vector3(2, 2, 1);
            art.AddComponent<MeshRenderer>();
            if (name == "Feature") booth.featureArt = art; else art.AddComponent<TagLogoArt>();
        }
        boothSetter.interactiveBoothSlots.Add(slot);
        boothSetter.interactiveBoothSlots.Add(new GameObject("Bare booth"));
        var boothData = new BoothData { key = 0, title = "Robotics", topDescription = "Drones", logoImagePath = Image("logo.png", 64, 64), featureImagePath = Image("feature.png", 200, 100) };

        // Key 9 has no slot, and key 1 points at the bare slot without art. Neither may keep key
        // 0's booth from being filled.
        Load(new CustomImageObject[0], new[] { new BoothData { key = 9, title = "No slot" }, new BoothData { key = 1, title = "No art" }, boothData });
        // The feature image is waited for separately, since Load only waits for the image count.
        EngineHost.StepUntil(() => Shown(booth.featureArt.transform) != null, deltaTime: 0);

        Assert.Same(boothData, booth.boothData);
        // The flex text is fixed, not taken from the booth data.
        Assert.Equal(("Robotics", "Drones", "Click to join booth room."), (booth.titleText, booth.descriptionText, booth.flexText));
        foreach (TagLogoArt logo in slot.GetComponentsInChildren<TagLogoArt>())
            Assert.Equal(64, Shown(logo.transform).width);
        // The 200×100 feature image, aspect 2, gives x −2 and y 1, with z flipped from 1 to −1.
        Assert.Equal("(-2, 1, -1)", booth.featureArt.transform.localScale.ToString());
    }

    [Fact]
    public void BoothClick_JoinsTheRoomOfItsBoothCode_OrTheInspectorsCodeWithoutData()
    {
        var booth = new GameObject("Booth").AddComponent<InteractiveBooth>();
        booth.boothCode = "lobby-booth";
        // With no booth data, the click joins the room named by boothCode.
        booth.ActivateInPlayMode();

        var boothData = new BoothData { title = "Robotics" };
        eventManager.Initialize(new EventData { customImageObjects = new List<CustomImageObject>(), customBooths = new List<BoothData> { boothData } });
        booth.boothData = boothData;
        // Once boothData is set, the click joins the room named by the data's title, and the event
        // manager records it as the current booth.
        booth.ActivateInPlayMode();

        Assert.Equal(new[] { "lobby-booth", "Robotics" }, ((BoothSystem)managers.boothsystem).joinRequests);
        Assert.Equal("Robotics", eventManager.currentBoothCode);
    }

    [Fact]
    public void ImageClick_OpensTheFixedUrlAndPostsTheSlotClick()
    {
        Load(Art(0, Image("a.png", 10, 10), url: "harbour.example/tour"));

        EngineHost.Run(((InteractiveObjectInterface)Exhibit(0)).ActivateInPlayMode);

        // The click asks the desktop menu to ignore its first rotation request, with the value
        // true.
        Assert.Equal(new[] { true }, ((MenuManagerDesktop)managers.menuManagerDesktop).ignoreFirstRotationRequests);
        Assert.Contains("Log: Application.OpenURL: https://harbour.example/tour", logs);
        Dictionary<string, string> click = Assert.Single(Posted("/eventStats/submitClickSlotEvent.php", 1));
        // The post combines the signed-in user, the PlayerPrefs event code and join ID, the
        // analytics ID, the slot key as text, and the completed URL.
        Assert.Equal(("1001", "EXPO1", "join-9", "anon-1", "0", "https://harbour.example/tour"),
            (click["userID"], click["eventCode"], click["joinID"], click["anonymID"], click["slotno"], click["url"]));
        // Waits for the reply log; the service answers this path with only error "False".
        EngineHost.StepUntil(() => logs.Any(l => l.StartsWith("Log: SendCustomSlotCountEvent response")), deltaTime: 0);
    }

    [Fact]
    public void VideoClick_PlaysOnTheExhibitAndPostsTheSlotClick()
    {
        Load(Art(0, Image("a.png", 10, 10)), Art(1, Image("b.png", 10, 10), CustomImageObject.MediaType.video, "https://video.example/a.mp4"));

        EngineHost.Run(Exhibit(1).ActivateInPlayMode);

        var video = (VideoStreamingManager)managers.videoStreamingManager;
        // The video manager gets the exhibit's URL and the slot's Canvas as its screen.
        Assert.Equal(("https://video.example/a.mp4", Canvas(1)), (video.playingUrl, video.screen));
        Assert.Equal("1", Assert.Single(Posted("/eventStats/submitClickSlotEvent.php", 1))["slotno"]);
    }

    [Fact]
    public void WebLinkClick_LoadsInWorldWithoutPosting_AndAnEmptyUrlDoesNothing()
    {
        // Slot 0 is a web link; slot 1 is an image with an empty URL.
        Load(Art(0, Image("a.png", 10, 10), CustomImageObject.MediaType.WebLink, "https://pulse.example"), Art(1, Image("b.png", 10, 10), url: ""));

        EngineHost.Run(Exhibit(0).ActivateInPlayMode);
        EngineHost.Run(Exhibit(1).ActivateInPlayMode);
        // Five zero-length frames let any queued request arrive before the checks that nothing was
        // posted.
        for (int i = 0; i < 5; i++) EngineHost.Step(0);

        // Only the web link reaches the swarm manager. Neither click asks the menu to ignore a
        // rotation or posts any event stats.
        Assert.Equal(new[] { "https://pulse.example" }, ((SwarmManager)managers.swarmManager).loadedUrls);
        Assert.Empty(((MenuManagerDesktop)managers.menuManagerDesktop).ignoreFirstRotationRequests);
        Assert.DoesNotContain(service.Received, r => r.path.StartsWith("/eventStats"));
    }

    [Fact]
    public void RoomAnalytics_PostsTheCumulativeTimeEvery300Seconds()
    {
        // CoreRoomAnalytics from the base setup has run 299 seconds without posting.
        for (int second = 0; second < 299; second++) EngineHost.Step(1f);
        Assert.DoesNotContain(service.Received, r => r.path == "/eventStats/updateEventStats.php");

        EngineHost.Step(1f);
        // The 300th second brings the first post, with 300 seconds spent.
        Assert.Equal("300", Posted("/eventStats/updateEventStats.php", 1)[0]["timeSpent"]);
        for (int second = 0; second < 300; second++) EngineHost.Step(1f);
        // The second post, 300 seconds later, reports the running total of 600, not another 300.
        Assert.Equal("600", Posted("/eventStats/updateEventStats.php", 2)[1]["timeSpent"]);
    }
}
