/*
 * An editor window, opened from the SDK/Plugin SDK menu, that draws one screen per OnGUI pass,
 * picked by menuState. Sign-in comes from SDKLoginEditorWindow, and a successful sign-in leads to
 * the create-or-update screen. A MyPluginEditorWindow helper is made in OnEnable and given a
 * reference back to this window. It draws the list, share and delete screens, and this window's
 * public methods let it switch screens and set the plugin key shown.
 */
using UnityEngine;
using UnityEditor;

/// <summary>
/// The Plugin SDK window: sign in, then the create-or-update screen, from which My Plugins lists the
/// user's plugins. MyPluginEditorWindow draws the list, share and delete screens inside it.
/// </summary>
public class PluginSDKEditorWindow : SDKLoginEditorWindow
{
    public enum MenuState { login, createOrUpdatePlugin, myPlugins, sharePlugin, updatePlugin, deleteAreYouSure }

    private MenuState menuState = MenuState.login;
    private MyPluginEditorWindow myPluginEditorWindow;
    private string pluginKeyToUpdate;

    [MenuItem("SDK/Plugin SDK")]
    public static void ShowWindow()
    {
        EditorWindow.GetWindow(typeof(PluginSDKEditorWindow), false, "Plugin SDK").Show();
    }

    void OnEnable()
    {
        myPluginEditorWindow = CreateInstance<MyPluginEditorWindow>();
        myPluginEditorWindow.pluginSDKEditorWindow = this;
    }

    void OnGUI()
    {
        switch (menuState)
        {
            case MenuState.login:
                // DrawLogin is true only on the pass whose Login click succeeded, so the
                // create-or-update screen is drawn from the next pass on.
                if (DrawLogin())
                    SwitchMenuState(MenuState.createOrUpdatePlugin);
                break;
            case MenuState.createOrUpdatePlugin:
                LoggedInAs_Label();
                if (GUILayout.Button("My Plugins", GUILayout.Height(30)))
                    myPluginEditorWindow.ActivateMyPluginsMenu();
                break;
            case MenuState.myPlugins:
                myPluginEditorWindow.DrawMyPluginsEditorWindow();
                break;
            case MenuState.sharePlugin:
                myPluginEditorWindow.DrawSharedPlugin();
                break;
            case MenuState.updatePlugin:
                // The Back button is drawn first. A click switches to myPlugins, but the rest of
                // this pass still draws the update screen.
                BackToMyPlugins();
                LoggedInAs_Label();
                GUILayout.Label("Update Plugin: " + pluginKeyToUpdate, EditorStyles.boldLabel);
                break;
            case MenuState.deleteAreYouSure:
                myPluginEditorWindow.DrawDeleteAreYouSureMenu();
                break;
        }
    }

    public void SwitchMenuState(MenuState newMenuState)
    {
        menuState = newMenuState;
    }

    public void OnUpdatePlugin(string pluginKey)
    {
        pluginKeyToUpdate = pluginKey;
    }

    public void BackToCreateOrUpdatePlugin()
    {
        // GUILayout.Button is true only in the pass of the click, so these helpers draw the button
        // and act on it in one call and must run inside an OnGUI pass.
        if (GUILayout.Button("Back", GUILayout.Height(20)))
            SwitchMenuState(MenuState.createOrUpdatePlugin);
    }

    public void BackToMyPlugins()
    {
        if (GUILayout.Button("Back", GUILayout.Height(20)))
            SwitchMenuState(MenuState.myPlugins);
    }
}
