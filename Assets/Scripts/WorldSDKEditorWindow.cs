/*
 * An editor window, opened from SDK/World SDK, that draws one screen per OnGUI pass according to
 * menuState. Sign-in comes from SDKLoginEditorWindow, and success leads to the create-or-update
 * screen. The MyWorldsEditorWindow helper made in OnEnable holds a reference back to this window
 * and draws the list, share and delete screens. The public methods let it switch screens and set
 * the world key shown.
 */
using UnityEngine;
using UnityEditor;

/// <summary>
/// The World SDK window: sign in, then the create-or-update screen, from which My Worlds lists the
/// user's worlds. MyWorldsEditorWindow draws the list, share and delete screens inside it.
/// </summary>
public class WorldSDKEditorWindow : SDKLoginEditorWindow
{
    public enum MenuState { login, createOrUpdateWorld, myWorlds, shareWorld, updateWorld, deleteAreYouSure }

    private MenuState menuState = MenuState.login;
    private MyWorldsEditorWindow myWorldsEditorWindow;
    private string worldKeyToUpdate;

    [MenuItem("SDK/World SDK")]
    public static void ShowWindow()
    {
        EditorWindow.GetWindow(typeof(WorldSDKEditorWindow), false, "World SDK").Show();
    }

    void OnEnable()
    {
        myWorldsEditorWindow = CreateInstance<MyWorldsEditorWindow>();
        myWorldsEditorWindow.worldSDKEditorWindow = this;
    }

    void OnGUI()
    {
        switch (menuState)
        {
            case MenuState.login:
                // True only on the pass whose Login click succeeded; the new state is drawn from
                // the next pass.
                if (DrawLogin())
                    SwitchMenuState(MenuState.createOrUpdateWorld);
                break;
            case MenuState.createOrUpdateWorld:
                LoggedInAs_Label();
                if (GUILayout.Button("My Worlds", GUILayout.Height(30)))
                    myWorldsEditorWindow.ActivateMyWorldsMenu();
                break;
            case MenuState.myWorlds:
                myWorldsEditorWindow.DrawMyWorldsEditorWindow();
                break;
            case MenuState.shareWorld:
                myWorldsEditorWindow.DrawSharedWorld();
                break;
            case MenuState.updateWorld:
                // Drawn before the label. Clicking it switches to myWorlds, though this pass
                // finishes drawing the update screen.
                BackToMyWorlds();
                LoggedInAs_Label();
                // A null key prints as an empty name.
                GUILayout.Label("Update World: " + worldKeyToUpdate, EditorStyles.boldLabel);
                break;
            case MenuState.deleteAreYouSure:
                myWorldsEditorWindow.DrawDeleteAreYouSureMenu();
                break;
        }
    }

    public void SwitchMenuState(MenuState newMenuState)
    {
        menuState = newMenuState;
    }

    public void OnUpdateWorld(string worldKey)
    {
        worldKeyToUpdate = worldKey;
    }

    public void BackToCreateOrUpdateWorld()
    {
        // The button is drawn and checked in one call, so this only works inside an OnGUI pass.
        if (GUILayout.Button("Back", GUILayout.Height(20)))
            SwitchMenuState(MenuState.createOrUpdateWorld);
    }

    public void BackToMyWorlds()
    {
        if (GUILayout.Button("Back", GUILayout.Height(20)))
            SwitchMenuState(MenuState.myWorlds);
    }
}
