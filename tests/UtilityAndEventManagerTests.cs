/*
 * Checks the static helpers FileSizeUtility, SandboxHelperFunctions, BlobStorageUtility and
 * PlatformChecking with fixed inputs. It also checks how CustomEventManager caches the images and
 * booths of an EventData built in the test. The manager is a fresh component per test, and the
 * error checks read the log lines that SceneTest collects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class UtilityTests : SceneTest
{
    /// <summary>
    /// 500 is under 1024 and stays in bytes; 1536 is 1.5 × 1024, giving 1.5 KB; 1572864 is 1.5 ×
    /// 1024 × 1024, giving 1.5 MB; -2048 keeps its sign as -2 KB.
    /// </summary>
    [Theory]
    [InlineData(500, "500 B")]
    [InlineData(1536, "1.5 KB")]
    [InlineData(1572864, "1.5 MB")]
    [InlineData(-2048, "-2 KB")]
    public void GetBytesReadable_PicksTheUnitAndKeepsTheSign(long bytes, string expected)
    {
        Assert.Equal(expected, FileSizeUtility.GetBytesReadable(bytes));
    }

    [Fact]
    public void PrefabAddress_RoundTrips()
    {
        string address = SandboxHelperFunctions.FormatPrefabAddress("abc", "Chair");
        // The key and prefab name are joined with an asterisk, and unformatting splits them back
        // into the same two parts.
        Assert.Equal("abc*Chair", address);
        Assert.Equal(new[] { "abc", "Chair" }, SandboxHelperFunctions.UnformatPrefabAddress(address));
    }

    [Fact]
    public void BlobStoragePaths_AreRelativeOrRegexEscaped()
    {
        Assert.Equal("worlds/expo/", BlobStorageUtility.WorldRelativePath("expo"));
        // Absolute paths escape the dot in expo.v2 as a regular expression needs and end in _Data,
        // while relative paths end in a slash.
        Assert.Equal(@"worlds/expo\.v2_Data", BlobStorageUtility.WorldAbsolutePath("expo.v2"));
        Assert.Equal("worlds/plugins/quiz/", BlobStorageUtility.PluginRelativePath("quiz"));
        Assert.Equal("plugins/quiz_Data", BlobStorageUtility.PluginAbsolutePath("quiz"));
    }

    [Fact]
    public void CurrentPlatform_OnThisMachine_LogsAndAnswersWindows()
    {
        // On the machine running the tests an unsupported-platform error is logged, and windows is
        // still returned.
        Assert.Equal("windows", PlatformChecking.CurrentPlatform());
        Assert.Contains(logs, l => l.StartsWith("Error: Platform not supported"));
    }
}

public class CustomEventManagerTests : SceneTest
{
    readonly CustomEventManager manager = new GameObject("CustomEventManager").AddComponent<CustomEventManager>();

    static EventData Event(params string[] boothTitles)
    {
        var eventData = new EventData
        {
            customImageObjects = new List<CustomImageObject> { new CustomImageObject { key = 0 }, new CustomImageObject { key = 1 } },
            customBooths = new List<BoothData>(),
        };
        // Each booth's key is its index in the list, so Robotics is key 0 and Bakery key 1.
        foreach (string title in boothTitles) eventData.customBooths.Add(new BoothData { key = eventData.customBooths.Count, title = title });
        return eventData;
    }

    [Fact]
    public void Initialize_CachesImagesAndBoothsByTitle()
    {
        EventData eventData = Event("Robotics", "Bakery");
        manager.Initialize(eventData);

        Assert.Same(manager, CustomEventManager.instance);
        Assert.False(manager.isInitializing);
        Assert.Equal(2, manager.cachedCustomImageObjects.Count);
        Assert.Equal(2, manager.cachedBoothDataObjects.Count);
        Assert.Same(eventData.customBooths[1], manager.GetBoothData("Bakery"));
        Assert.Equal("Robotics", manager.GetBoothCode(eventData.customBooths[0]));
    }

    [Fact]
    public void DuplicateBoothTitle_KeepsTheFirstAndLogs()
    {
        EventData eventData = Event("Robotics", "Robotics");
        manager.Initialize(eventData);

        // Both booths are cached, but the title lookup keeps the first, so the second booth has no
        // code.
        Assert.Equal(2, manager.cachedBoothDataObjects.Count);
        Assert.Same(eventData.customBooths[0], manager.GetBoothData("Robotics"));
        Assert.Null(manager.GetBoothCode(eventData.customBooths[1]));
        Assert.Contains(logs, l => l.StartsWith("Error: Booth already exists"));
    }

    [Fact]
    public void NullEventData_CachesNothingAndLogs()
    {
        manager.Initialize(null);

        Assert.Null(manager.eventData);
        Assert.False(manager.isInitializing);
        Assert.Empty(manager.cachedCustomImageObjects);
        Assert.Contains(logs, l => l.StartsWith("Error: No event data detected"));
    }

    [Fact]
    public void GetBoothData_UnknownOrNullCode_GivesNull()
    {
        manager.Initialize(Event("Robotics"));

        Assert.Null(manager.GetBoothData("Bakery"));
        // An unknown title and a null title both give null.
        Assert.Null(manager.GetBoothData(null));
        Assert.Contains(logs, l => l.Contains("boothcode may not be a valid key"));
    }

    [Fact]
    public void ClearCaches_EmptiesEverything()
    {
        EventData eventData = Event("Robotics");
        manager.Initialize(eventData);
        manager.currentBoothCode = "Robotics";

        // ClearCaches also resets currentBoothCode.
        manager.ClearCaches();

        Assert.Empty(manager.cachedCustomImageObjects);
        Assert.Empty(manager.cachedBoothDataObjects);
        Assert.Null(manager.GetBoothData("Robotics"));
        Assert.Null(manager.GetBoothCode(eventData.customBooths[0]));
        Assert.Null(manager.currentBoothCode);
    }
}
