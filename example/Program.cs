// The start: does the host's part (the hosting app on the Unity stand-in) for the world's event
// content, then opens the SDK windows as the editor would. Everything it prints is computed by the
// project's code from the event under event/ and the web service stand-in's seed.
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using SimpleJSON;
using UnityEditor;
using UnityEngine;
using UnityEngine.Networking;

class Program
{
    static void Main()
    {
        // The service is disposed when Main returns, and UNITY_WEB_BASE_URL is set to its address
        // before the first request is sent.
        using var service = new PlatformService();
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE_URL", service.BaseUrl);
        Console.WriteLine("Web service stand-in at " + service.BaseUrl + ", persistent data at " + Application.persistentDataPath);

        // The app signs in and keeps the credentials and the event's analytics codes.
        var login = new WWWForm();
        login.AddField("username", "ada");
        login.AddField("password", "lovelace");
        // Sent and waited on synchronously by spinning on isDone, as SDKLoginEditorWindow.Login
        // does.
        UnityWebRequest request = UnityWebRequest.Post(DatabaseConstants.login, login);
        request.SendWebRequest();
        while (!request.isDone) { }
        JSONNode session = JSON.Parse(request.downloadHandler.text);
        // The returned userID and sessionToken go onto a UserCredentials component, whose Awake
        // makes it UserCredentials.instance.
        var credentials = new GameObject("UserCredentials").AddComponent<UserCredentials>();
        credentials.userID = session["userID"];
        credentials.sessionToken = session["sessionToken"];
        credentials.analyticsID = "anon-5521";
        // The join and event codes are kept in PlayerPrefs under these keys, not on
        // UserCredentials.
        PlayerPrefs.SetString("JoinID_Analytics", "join-7781");
        PlayerPrefs.SetString("EventCode_Analytics", "HARBOUR24");

        // The world: the app's managers, the event's singletons, four art slots and a booth.
        SDKObjectsManager managers = HostingApp.CreateSDKObjectsManager();
        new GameObject("CoreRoomAnalytics").AddComponent<CoreRoomAnalytics>();
        var eventManager = new GameObject("CustomEventManager").AddComponent<CustomEventManager>();
        new GameObject("ArtSetterUtility").AddComponent<ArtSetterUtility>().defaultGifLoadingTexture = new Texture2D(4, 4) { name = "GifLoading" };
        var artSetter = new GameObject("CustomArtSetter").AddComponent<CustomArtSetter>();
        artSetter.playButtonPrefab = new GameObject("PlayButton");
        // Each slot gets one child, Canvas, scaled (2, 1, 1). The printout reads it as
        // GetChild(0), so it must stay the first child.
        for (int i = 0; i < 4; i++)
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
        var boothSetter = new GameObject("CustomBoothSetter").AddComponent<CustomBoothSetter>();
        var boothSlot = new GameObject("Booth 0");
        var booth = boothSlot.AddComponent<InteractiveBooth>();
        // Every booth part gets a renderer. Feature becomes the booth's featureArt, and the two
        // logos are marked with TagLogoArt.
        foreach (string part in new[] { "Logo Left", "Logo Right", "Feature" })
        {
            var art = new GameObject(part);
            art.transform.SetParent(boothSlot.transform);
            art.transform.localScale = new Vector3(2, 2, 1);
            art.AddComponent<MeshRenderer>();
            if (part == "Feature") booth.featureArt = art; else art.AddComponent<TagLogoArt>();
        }
        boothSetter.interactiveBoothSlots.Add(boothSlot);

        // The lobby loader stores the event's files and hands the event to the manager.
        string eventFolder = Path.Combine(AppContext.BaseDirectory, "event");
        // IncludeFields lets the deserializer fill public fields as well as properties, and the
        // enum converter reads enum values written as their names.
        var options = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        var eventData = JsonSerializer.Deserialize<EventData>(File.ReadAllText(Path.Combine(eventFolder, "event.json")), options);
        // Each file is found in the event folder by file name only and copied to its relative path
        // under persistentDataPath. For art/a.png, event/a.png goes to
        // persistentDataPath/art/a.png, and an existing copy is overwritten.
        foreach (string file in eventData.customImageObjects.Select(c => c.imagePath).Concat(eventData.customBooths.SelectMany(b => new[] { b.logoImagePath, b.featureImagePath })))
        {
            string target = Path.Combine(Application.persistentDataPath, file);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(Path.Combine(eventFolder, Path.GetFileName(file)), target, true);
        }
        // The event is handed over only after its files are in place.
        eventManager.Initialize(eventData);

        GifImage Gif() => UnityEngine.Object.FindObjectOfType<GifImage>();
        // Steps the engine until a GifImage exists and has decoded frames, then half a second more
        // so its playback has moved on.
        EngineHost.StepUntil(() => Gif() != null && Gif().frames.Count > 0);
        EngineHost.Step(0.5f);

        Console.WriteLine("\n== Art slots ==");
        foreach (GameObject slot in artSetter.artSlots)
        {
            var canvas = slot.transform.GetChild(0);
            var exhibit = canvas.GetComponent<InteractiveExhibitInfo>();
            var texture = canvas.GetComponent<MeshRenderer>().material.mainTexture;
            Console.WriteLine(slot.name + (slot.activeSelf ? "" : " (hidden)") + ": texture " + (texture == null ? "none" : texture.width + "x" + texture.height)
                + ", scale " + canvas.localScale + ", \"" + exhibit.titleText + "\" / " + exhibit.descriptionText + " / " + exhibit.flexText
                + ", url " + exhibit.url + ", slot " + exhibit.slotNumber + ", " + exhibit.mediaType);
            // Only slots whose canvas got a GifImage print its frame count, first frame size,
            // delays and current frame.
            var gif = canvas.GetComponent<GifImage>();
            if (gif != null)
                Console.WriteLine("  GIF: " + gif.frames.Count + " frames of " + gif.frames[0].width + "x" + gif.frames[0].height
                    + ", delays " + string.Join("/", gif.frameDelays) + " s, showing frame " + gif.currentFrame);
        }
        // Instantiated copies of the PlayButton prefab carry the (Clone) suffix, so this counts
        // the buttons spawned.
        Console.WriteLine("Play buttons: " + UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == "PlayButton(Clone)"));

        Console.WriteLine("\n== Booth ==");
        Console.WriteLine(boothSlot.name + ": \"" + booth.titleText + "\" / " + booth.descriptionText + " / " + booth.flexText);
        // GetComponentsInChildren returns the booth slot's own Transform first, and Skip(1) drops
        // it, leaving the three parts.
        foreach (Transform art in boothSlot.transform.GetComponentsInChildren<Transform>().Skip(1))
        {
            var texture = art.GetComponent<MeshRenderer>().material.mainTexture;
            Console.WriteLine("  " + art.name + ": texture " + (texture == null ? "none" : texture.width + "x" + texture.height) + ", scale " + art.localScale);
        }

        Console.WriteLine("\n== Clicks ==");
        // The first three art slots and the booth are clicked through InteractiveObjectInterface,
        // and each call is made inside EngineHost.Run.
        foreach (InteractiveObjectInterface clicked in new InteractiveObjectInterface[] {
            artSetter.artSlots[0].GetComponentInChildren<InteractiveExhibitInfo>(), artSetter.artSlots[1].GetComponentInChildren<InteractiveExhibitInfo>(),
            artSetter.artSlots[2].GetComponentInChildren<InteractiveExhibitInfo>(), booth })
            EngineHost.Run(clicked.ActivateInPlayMode);
        // 301 one-second steps let whatever the clicks started run before the managers' records
        // are read.
        for (int second = 0; second < 301; second++) EngineHost.Step(1f);
        // The managers are cast back to their HostingApp classes to read the calls each one
        // recorded.
        var menu = (MenuManagerDesktop)managers.menuManagerDesktop;
        var video = (VideoStreamingManager)managers.videoStreamingManager;
        Console.WriteLine("Menu manager told to ignore first rotation: " + string.Join(", ", menu.ignoreFirstRotationRequests));
        Console.WriteLine("Video streaming: " + video.playingUrl + " on " + video.screen?.name);
        Console.WriteLine("In-world browser loaded: " + string.Join(", ", ((SwarmManager)managers.swarmManager).loadedUrls));
        Console.WriteLine("Booth system asked to join: " + string.Join(", ", ((BoothSystem)managers.boothsystem).joinRequests) + " (current booth " + eventManager.currentBoothCode + ")");
        Console.WriteLine("Web service received:");
        foreach (var received in service.Received)
            Console.WriteLine("  " + received.path + " " + string.Join(" ", received.fields.Where(f => f.Key != "password" && f.Key != "sessionToken").Select(f => f.Key + "=" + f.Value)));

        // The editor: each SDK window from its menu item, signed in, then its list and share screens.
        foreach (var (menuItem, myItems) in new[] { ("SDK/World SDK", "My Worlds"), ("SDK/Plugin SDK", "My Plugins") })
        {
            // Running the menu item calls the ShowWindow marked with it, and the newest open
            // window is taken as the one it opened.
            EditorApplication.ExecuteMenuItem(menuItem);
            EditorWindow window = EditorHost.OpenWindows.Last();
            // Types the sign-in into the fields labelled Username and Password before the Login
            // click.
            EditorHost.Type("Username", "ada");
            EditorHost.Type("Password", "lovelace");
            // Before each click the window is drawn and printed, so each screen the clicks reach
            // appears. A successful Login moves it to the create-or-update screen.
            foreach (string click in new[] { "Login", myItems, "Share", "Generate" })
            {
                Console.WriteLine("\n== " + window.titleContent.text + " window (then click " + click + ") ==\n" + EditorHost.Draw(window));
                EditorHost.Click(window, click);
            }
            Console.WriteLine("\n== " + window.titleContent.text + " window ==\n" + EditorHost.Draw(window));
        }
    }
}
