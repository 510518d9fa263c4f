/*
 * Drives the World SDK and Plugin SDK editor windows through menu items and button clicks against
 * a PlatformService that each test instance starts. It checks both the text EditorHost.Draw
 * returns and the records the service keeps. The constructor points UNITY_WEB_BASE_URL at that
 * service, and a few tests repoint it at a second service or a stopped one to get error screens.
 * The helpers run the shared sequence: open a window from its menu item, sign in, then open the
 * list. Dispose runs the SceneTest cleanup before it stops the service.
 */
using System;
using System.IO;
using System.Linq;
using UnityEditor;
using Xunit;

public class SdkWindowTests : SceneTest
{
    readonly PlatformService service = new PlatformService();

    public SdkWindowTests() => Environment.SetEnvironmentVariable("UNITY_WEB_BASE_URL", service.BaseUrl);

    static T Open<T>(string menuItem) where T : EditorWindow
    {
        Assert.True(EditorApplication.ExecuteMenuItem(menuItem));
        // Single throws unless exactly one window of type T is open; this holds because each test
        // opens each window type once and the base Dispose resets EditorHost.
        return EditorHost.OpenWindows.OfType<T>().Single();
    }

    static void SignIn(EditorWindow window, string username, string password)
    {
        EditorHost.Type("Username", username);
        EditorHost.Type("Password", password);
        // Asserting on the Login click makes a test fail at sign-in rather than at a later screen
        // check.
        Assert.True(EditorHost.Click(window, "Login"));
    }

    static WorldSDKEditorWindow MyWorlds(string username, string password)
    {
        var window = Open<WorldSDKEditorWindow>("SDK/World SDK");
        SignIn(window, username, password);
        // Opening My Worlds is asserted too, so every list test starts from a window that reached
        // the list.
        Assert.True(EditorHost.Click(window, "My Worlds"));
        return window;
    }

    [Fact]
    public void SignIn_KeepsTheSessionAndShowsTheUser()
    {
        var window = Open<WorldSDKEditorWindow>("SDK/World SDK");
        Assert.Contains("[Login]", EditorHost.Draw(window));

        SignIn(window, "ada", "lovelace");

        // The service gives ada the user ID 1001, which is the key later passed to WorldsOf and
        // PluginsOf, and a 32-character session token.
        Assert.Equal("1001", window.GetUserID());
        Assert.Equal(32, window.GetSessionToken().Length);
        Assert.StartsWith("Logged in as: ada\n[My Worlds]", EditorHost.Draw(window));
    }

    [Fact]
    public void WrongPassword_ShowsTheServicesErrorAndStaysOnSignIn()
    {
        var window = Open<WorldSDKEditorWindow>("SDK/World SDK");
        SignIn(window, "ada", "babbage");

        string screen = EditorHost.Draw(window);
        Assert.Contains("Error - Incorrect username or password.", screen);
        Assert.Contains("[Login]", screen);
        // A rejected sign-in must leave no session token behind.
        Assert.Null(window.GetSessionToken());
    }

    [Fact]
    public void MyWorlds_ListsTheUsersWorlds_WithShareOnlyForClonableOnes()
    {
        string screen = EditorHost.Draw(MyWorlds("ada", "lovelace"));

        Assert.Contains("Status: Successfully fetched World Data.", screen);
        // Only the first world gets a Share button; the test name ties this to the world being
        // clonable. Code Lab must not appear in ada's list.
        Assert.Contains("Harbour Expo | harbour_expo_k3v9 | [Share] [Edit] [Delete]", screen);
        Assert.Contains("Night Gallery | night_gallery_p2m8 | [Edit] [Delete]", screen);
        Assert.DoesNotContain("Code Lab", screen);
    }

    [Fact]
    public void StaleSessionOrNoService_ShowsTheErrorAndTheEmptyListMessage()
    {
        var window = Open<WorldSDKEditorWindow>("SDK/World SDK");
        SignIn(window, "ada", "lovelace");
        // The fresh service never saw the sign-in above, so the session the window still holds is
        // expected to be refused.
        using var restarted = new PlatformService();
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE_URL", restarted.BaseUrl);

        EditorHost.Click(window, "My Worlds");

        string screen = EditorHost.Draw(window);
        Assert.Contains("Status: Error - Invalid session, please log in again.", screen);
        Assert.Contains("No worlds published or error retrieving worlds.", screen);

        // With the second service stopped nothing answers, so only the Status: Error - prefix is
        // checked; Back and then My Worlds make the window fetch again.
        restarted.Dispose();
        EditorHost.Click(window, "Back");
        EditorHost.Click(window, "My Worlds");
        screen = EditorHost.Draw(window);
        Assert.Contains("Status: Error - ", screen);
        Assert.Contains("No worlds published or error retrieving worlds.", screen);
    }

    [Fact]
    public void Share_ShowsBothCodes_AndEachGenerateShowsTheNewCode()
    {
        var window = MyWorlds("ada", "lovelace");
        EditorHost.Click(window, "Share");
        Assert.Contains("HRB4T7QX [Generate]\nUn-Clonable:\nHRB9WZ2M [Generate]", EditorHost.Draw(window));

        EditorHost.Click(window, "Generate");
        // Splitting on the label gives one more piece than there are labels, so one piece left
        // after skipping the first means the last pass drew exactly one World Key: label.
        Assert.Single(EditorHost.LastPass.Split("World Key:").Skip(1));
        // Index 1 picks the second matching button, here the un-clonable code's Generate; without
        // an index the first match is clicked.
        EditorHost.Click(window, "Generate", 1);

        // Both codes are read from the service record for ada's first world, so the check passes
        // only if the new codes were stored and the screen shows the same values.
        var card = service.WorldsOf("1001")[0];
        Assert.NotEqual("HRB4T7QX", (string)card["shareCode"]);
        Assert.NotEqual("HRB9WZ2M", (string)card["shareCodeB"]);
        Assert.Contains(card["shareCode"] + " [Generate]\nUn-Clonable:\n" + card["shareCodeB"] + " [Generate]", EditorHost.Draw(window));
    }

    [Fact]
    public void Edit_SwitchesToTheUpdateScreenForThatWorld()
    {
        var window = MyWorlds("ada", "lovelace");
        EditorHost.Click(window, "Edit", 1);

        Assert.Contains("Update World: night_gallery_p2m8", EditorHost.Draw(window));
        EditorHost.Click(window, "Back");
        Assert.Contains("Night Gallery", EditorHost.Draw(window));
    }

    [Fact]
    public void Delete_AsksFirst_ThenDeletesOnTheServiceAndTheLocalFolder()
    {
        // A local folder named after the world key with a _Data suffix lets the test see the
        // delete also remove it from disk.
        Directory.CreateDirectory("worlds/harbour_expo_k3v9_Data");
        var window = MyWorlds("ada", "lovelace");
        EditorHost.Click(window, "Delete");
        Assert.Contains("Are you sure you want to delete world: harbour_expo_k3v9 ?", EditorHost.Draw(window));
        EditorHost.Click(window, "Cancel");
        Assert.Contains("Harbour Expo", EditorHost.Draw(window));

        EditorHost.Click(window, "Delete");
        // The second Delete is the confirmation screen's button, which performs the delete.
        EditorHost.Click(window, "Delete");

        string screen = EditorHost.Draw(window);
        Assert.DoesNotContain("Harbour Expo", screen);
        Assert.Contains("Night Gallery", screen);
        Assert.Single(service.WorldsOf("1001"));
        Assert.False(Directory.Exists("worlds/harbour_expo_k3v9_Data"));
    }

    [Fact]
    public void DeletingTheOnlyWorld_LeavesTheEmptyListMessage()
    {
        // alan has a single world, held by the service under user ID 1002.
        var window = MyWorlds("alan", "turing");
        EditorHost.Click(window, "Delete");
        EditorHost.Click(window, "Delete");

        Assert.Contains("No worlds published or error retrieving worlds.", EditorHost.Draw(window));
        Assert.Empty(service.WorldsOf("1002"));
    }

    [Fact]
    public void MyPlugins_ListShareEditAndDelete()
    {
        var window = Open<PluginSDKEditorWindow>("SDK/Plugin SDK");
        SignIn(window, "ada", "lovelace");
        EditorHost.Click(window, "My Plugins");
        string list = EditorHost.Draw(window);
        Assert.Contains("Confetti Cannon | confetti_cannon_r4t2 | [Share] [Edit] [Delete]", list);
        Assert.Contains("Quiz Board | quiz_board_m5n3 | [Edit] [Delete]", list);

        EditorHost.Click(window, "Share");
        EditorHost.Click(window, "Generate");
        Assert.Single(EditorHost.LastPass.Split("Plugin Key:").Skip(1));
        Assert.Contains(service.PluginsOf("1001")[0]["shareCode"] + " [Generate]", EditorHost.Draw(window));
        EditorHost.Click(window, "Back");
        EditorHost.Click(window, "Edit", 1);
        Assert.Contains("Update Plugin: quiz_board_m5n3", EditorHost.Draw(window));
        EditorHost.Click(window, "Back");
        // Delete at index 1 targets Quiz Board, and the plain Delete after it confirms.
        EditorHost.Click(window, "Delete", 1);
        EditorHost.Click(window, "Delete");

        Assert.DoesNotContain("Quiz Board", EditorHost.Draw(window));
        // Assert.Single also returns the remaining record, so its pluginKey is checked in the same
        // line.
        Assert.Equal("confetti_cannon_r4t2", (string)Assert.Single(service.PluginsOf("1001"))["pluginKey"]);
    }

    [Fact]
    public void RejectedDelete_ShowsTheConfirmationAgain()
    {
        var worlds = MyWorlds("ada", "lovelace");
        var plugins = Open<PluginSDKEditorWindow>("SDK/Plugin SDK");
        SignIn(plugins, "ada", "lovelace");
        EditorHost.Click(plugins, "My Plugins");
        EditorHost.Click(worlds, "Delete");
        EditorHost.Click(plugins, "Delete");
        using var restarted = new PlatformService();
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE_URL", restarted.BaseUrl);

        // These confirmations go to a service that did not see the sign-ins; the refused deletes
        // must leave both windows on their confirmations and ada's two worlds on the original
        // service.
        EditorHost.Click(worlds, "Delete");
        EditorHost.Click(plugins, "Delete");

        Assert.Contains("[Cancel] [Delete]", EditorHost.Draw(worlds));
        Assert.Contains("[Cancel] [Delete]", EditorHost.Draw(plugins));
        Assert.Equal(2, service.WorldsOf("1001").Count);
    }

    public override void Dispose()
    {
        // The hosts are reset and the variable cleared while this service is still running, and
        // only then is it stopped.
        base.Dispose();
        service.Dispose();
    }
}
