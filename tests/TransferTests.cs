/*
 * Exercises AWSManagerSDK's download and upload coroutines, its blocking calls and WebRequests'
 * request builders against a PlatformService, with local files in a temporary folder made per test
 * instance. Each URL gets a signature query string through Url, and files are seeded on the
 * service with a blocking PUT. Run starts a coroutine on the manager and steps the engine so
 * callbacks have fired before the asserts. Callbacks are recorded as tuples, so the order and
 * arguments of every call are compared in one assert. Dispose stops the service and deletes the
 * folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEditor;
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class TransferTests : SceneTest
{
    readonly PlatformService service = new PlatformService();
    readonly string folder = Directory.CreateTempSubdirectory("transfers-").FullName;
    /// <summary>
    /// Created before any test body runs, so this is the first manager in the scene and the one
    /// expected as AWSManagerSDK.instance.
    /// </summary>
    readonly AWSManagerSDK manager = new GameObject("AWSManagerSDK").AddComponent<AWSManagerSDK>();
    readonly byte[] bytes = Encoding.UTF8.GetBytes("map bytes");

    /// <summary>
    /// For /worlds/expo/map.png this gives BaseUrl + /worlds/expo/map.png?X-Amz-Signature=abc; the
    /// query part shows up again in the expected error text.
    /// </summary>
    string Url(string path) => service.BaseUrl + path + "?X-Amz-Signature=abc";
    string Local(string name) => Path.Combine(folder, name);

    void Store(string path, byte[] body)
    {
        var request = UnityWebRequest.Put(Url(path), body);
        request.SendWebRequest();
        // Waits on isDone so the object is stored before the code under test asks for it.
        while (!request.isDone) { }
    }

    /// <summary>Starts a transfer coroutine on the manager and runs the frames it takes.</summary>
    void Run(System.Collections.IEnumerator transfer)
    {
        manager.StartCoroutine(transfer);
        // Three engine steps are the frames these tests allow a transfer to finish in.
        for (int frame = 0; frame < 3; frame++) EngineHost.Step();
    }

    [Fact]
    public void SecondManager_DestroysItself()
    {
        var second = new GameObject("Second").AddComponent<AWSManagerSDK>();
        // One step lets the second manager start; Assert.False on a Unity object holds once that
        // object has been destroyed.
        EngineHost.Step();

        Assert.Same(manager, AWSManagerSDK.instance);
        Assert.False(second);
    }

    [Fact]
    public void GetObjectImage_WritesTheFile_OrReportsAMissingObject()
    {
        Store("/worlds/expo/map.png", bytes);
        var calls = new List<(bool, string)>();

        Run(manager.GetObjectImage(Url("/worlds/expo/map.png"), Local("map.png"), (failed, message) => calls.Add((failed, message))));
        Run(manager.GetObjectImage(Url("/worlds/expo/none.png"), Local("none.png"), (failed, message) => calls.Add((failed, message))));

        Assert.Equal(bytes, File.ReadAllBytes(Local("map.png")));
        Assert.False(File.Exists(Local("none.png")));
        // GetObjectImage's flag is true on failure, and its message names only
        // none.png?X-Amz-Signature=abc, the end of the URL with its query.
        Assert.Equal(new[] { (false, (string)null), (true, "A file (none.png?X-Amz-Signature=abc) cannot be retrieved from the server.") }, calls);
    }

    [Fact]
    public void GetFeatureImage_CallsBackWithTheKeyAndPath_OrTheKeyAndNoPath()
    {
        Store("/worlds/expo/feature.png", bytes);
        var calls = new List<(string, string)>();

        Run(manager.GetFeatureImage("expo", Url("/worlds/expo/feature.png"), Local("feature.png"), (key, path) => calls.Add((key, path))));
        Run(manager.GetFeatureImage("lab", Url("/worlds/lab/feature.png"), Local("lab.png"), (key, path) => calls.Add((key, path))));

        Assert.Equal(bytes, File.ReadAllBytes(Local("feature.png")));
        Assert.False(File.Exists(Local("lab.png")));
        // A missing feature image still calls back with its key, but with a null path and no file
        // written.
        Assert.Equal(new[] { ("expo", Local("feature.png")), ("lab", (string)null) }, calls);
    }

    [Fact]
    public void GetMapImage_CallsBackWithKeyAndFile_OrWithUrlAndMessage()
    {
        Store("/worlds/expo/map.png", bytes);
        var calls = new List<(string, string)>();

        Run(manager.GetMapImage(Url("/worlds/expo/map.png"), Local("map.png"), "expo", (a, b) => calls.Add((a, b))));
        Run(manager.GetMapImage(Url("/worlds/lab/map.png"), Local("lab.png"), "lab", (a, b) => calls.Add((a, b))));

        // On failure GetMapImage passes the full URL in place of the key, and its message holds
        // the full URL rather than the file name.
        Assert.Equal(new[] { ("expo", Local("map.png")), (Url("/worlds/lab/map.png"), "A file (" + Url("/worlds/lab/map.png") + ") cannot be retrieved from the server.") }, calls);
        Assert.Equal(bytes, File.ReadAllBytes(Local("map.png")));
    }

    [Fact]
    public void Uploads_StoreTheBytesAtTheUrl()
    {
        File.WriteAllBytes(Local("image.png"), bytes);
        File.WriteAllBytes(Local("plugin.dll"), new byte[] { 1, 2, 3 });
        var calls = new List<(bool, string)>();

        // UploadImage is started without Run and takes no callback, so the engine is stepped below
        // until the service holds its bytes.
        manager.UploadImage(Local("image.png"), Url("/img/image.png"));
        Run(manager.UploadFileGeneric(Local("plugin.dll"), Url("/plugins/plugin.dll"), (ok, message) => calls.Add((ok, message))));
        Run(manager.UploadFileByBytesGeneric(new byte[] { 9 }, Url("/plugins/item.bytes"), (ok, message) => calls.Add((ok, message))));
        EngineHost.StepUntil(() => service.Stored("/img/image.png") != null);

        Assert.Equal(bytes, service.Stored("/img/image.png"));
        Assert.Equal(new byte[] { 1, 2, 3 }, service.Stored("/plugins/plugin.dll"));
        Assert.Equal(new byte[] { 9 }, service.Stored("/plugins/item.bytes"));
        // Upload callbacks carry true on success, the opposite sense from GetObjectImage's flag;
        // UploadImage adds no entry.
        Assert.Equal(new[] { (true, "File Uploaded Successfully!"), (true, "File Uploaded Successfully!") }, calls);
    }

    [Fact]
    public void UploadErrors_AreReported_AndAMissingLocalFileIsNotSent()
    {
        var calls = new List<(bool, string)>();

        Run(manager.UploadFileGeneric(Local("missing.dll"), Url("/plugins/missing.dll"), (ok, message) => calls.Add((ok, message))));
        // A loopback address on port 1, where nothing in these tests listens, gives a request that
        // cannot connect.
        Run(manager.UploadFileByBytesGeneric(new byte[] { 9 }, "http://127.0.0.1:1/closed", (ok, message) => calls.Add((ok, message))));

        Assert.Contains(logs, l => l.StartsWith("Error: File not found when uploading"));
        Assert.False(calls[0].Item1);
        Assert.StartsWith("Error uploading file: " + Local("missing.dll"), calls[0].Item2);
        // The missing local file is only logged and reported; nothing reaches the service.
        Assert.Null(service.Stored("/plugins/missing.dll"));
        Assert.False(calls[1].Item1);
        Assert.StartsWith("Error uploading file: ", calls[1].Item2);
    }

    [Fact]
    public void UploadAllWorldFiles_UploadsEachWithTheProgressBar_ThenExitsPlayModeAndDestroysTheManager()
    {
        var files = new Dictionary<string, string>();
        for (int i = 0; i < 3; i++)
        {
            File.WriteAllBytes(Local("part" + i), new[] { (byte)i });
            files[Local("part" + i)] = Url("/worlds/expo/part" + i);
        }

        // Checked right after the call, so the whole batch must finish inside it: the last part is
        // stored, the progress bar was shown at least once per file and then cleared, play mode is
        // off and the manager is destroyed.
        manager.UploadAllWorldFiles(files);

        Assert.Equal(new[] { (byte)2 }, service.Stored("/worlds/expo/part2"));
        Assert.True(EditorHost.ProgressBarShown >= 3);
        Assert.Null(EditorHost.ProgressBar);
        Assert.False(EditorApplication.isPlaying);
        Assert.False(manager);
    }

    [Fact]
    public void DownloadAndStoreFile_WritesSynchronously_AndNothingOnAnError()
    {
        Store("/worlds/expo/world.bundle", bytes);

        // Also blocking: the bundle is on disk right after the call, and a missing object leaves
        // no file.
        manager.DownloadAndStoreFile(Url("/worlds/expo/world.bundle"), Local("world.bundle"));
        manager.DownloadAndStoreFile(Url("/worlds/expo/none.bundle"), Local("none.bundle"));

        Assert.Equal(bytes, File.ReadAllBytes(Local("world.bundle")));
        Assert.False(File.Exists(Local("none.bundle")));
    }

    [Fact]
    public void RepaintSceneAfterDelay_RepaintsTheSceneViews()
    {
        var started = DateTime.UtcNow;
        AWSCleanup.RepaintSceneAfterDelay();

        // The call must block for at least four seconds and repaint the scene views once.
        Assert.True(DateTime.UtcNow - started >= TimeSpan.FromSeconds(4));
        Assert.Equal(1, EditorHost.SceneRepaints);
    }

    [Fact]
    public void WebRequests_BuildJsonAndFormRequestsThatArriveAsBuilt()
    {
        var webRequests = new GameObject("WebRequests").AddComponent<WebRequests>();
        string json = webRequests.GenerateWebRequestJson("1001", "token", "{\"worldName\":\"Expo\"}");
        // worldData is embedded as a JSON string, so the quotes inside it are escaped and it stays
        // a string value rather than a nested object.
        Assert.Equal("{\"userID\":\"1001\",\"sessionToken\":\"token\",\"worldData\":\"{\\\"worldName\\\":\\\"Expo\\\"}\"}", json);

        foreach (UnityWebRequest request in new[] { webRequests.CreateAgoraAPIWebRequest(service.BaseUrl + "/api/createWorld", json),
            webRequests.CreateWorldWebRequest(service.BaseUrl + "/SdkPlatform/createWorld.php", "1001", "token", "{}", "sdk") })
        {
            request.SendWebRequest();
            while (!request.isDone) { }
        }

        // Received holds requests in arrival order: the JSON request first, then the form request.
        PlatformService.Request api = service.Received[0], created = service.Received[1];
        Assert.Equal(("/api/createWorld", "application/json", json), (api.path, api.contentType, api.body));
        // The form fields arrive in the order userID, sessionToken, worldData, service.
        Assert.Equal("userID=1001 sessionToken=token worldData={} service=sdk", string.Join(" ", created.fields.Select(f => f.Key + "=" + f.Value)));
    }

    public override void Dispose()
    {
        base.Dispose();
        service.Dispose();
        // Recursive delete removes every file the test wrote.
        Directory.Delete(folder, true);
    }
}
