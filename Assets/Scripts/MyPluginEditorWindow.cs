/*
 * Lists the signed-in user's published plugins, fetched from a web service, and lets the user
 * share, edit or delete each one. Each request posts the user ID, session token and service name
 * taken from pluginSDKEditorWindow, then reads the "error" field of the JSON reply and, after a
 * list fetch, its "data" array. SetUpPluginCards turns that array into EditorPluginCard entries,
 * which the public Draw methods render for the list, share and delete-confirmation menus. Menu
 * changes go through the host window's SwitchMenuState, while cards, the selected share card, the
 * pending delete index, the loading flag and the status text are kept in fields here. A list reset
 * and fetch must run before the list can show cards, and generating a share code refetches the
 * whole list before the share menu shows the new code.
 */
using UnityEngine;
using UnityEditor;
using System.Collections.Generic;
using System;
using UnityEngine.Networking;
using System.Threading.Tasks;
using SimpleJSON;

public class MyPluginEditorWindow : EditorWindow
{
    #region Variables
    /// <summary>
    /// Host window that supplies the session credentials, menu switching and shared header widgets.
    /// It must be assigned before any request or draw method runs, because each of them
    /// dereferences it.
    /// </summary>
    public PluginSDKEditorWindow pluginSDKEditorWindow;
    /// <summary>
    /// Stays true from a reset until a list fetch finishes, whether it succeeds or fails. While it
    /// is set, the list menu shows a loading label instead of cards.
    /// </summary>
    private bool waitingForData = true;
    /// <summary>
    /// Raw "data" array from the last successful list fetch; SetUpPluginCards reads it entry by
    /// entry.
    /// </summary>
    public JSONArray pluginDataJsons;
    private Vector2 pluginCardScrollPosition;
    /// <summary>
    /// Position in editorPluginCards of the card awaiting deletion. It matches the card's own
    /// pluginCardIndex because cards are built in array order into a freshly cleared list.
    /// </summary>
    private int pluginCardToDeleteIndex;
    /// <summary>
    /// Set once the user confirms a deletion, so the confirmation shows "Deleting..." instead of
    /// buttons. It is cleared when the confirmation opens and when the delete request fails.
    /// </summary>
    private bool isDeleting = false;
    /// <summary>
    /// Latest progress or error message, shown by DrawStatusText.
    /// </summary>
    private string status;
    private List<EditorPluginCard> editorPluginCards = new List<EditorPluginCard>();
    /// <summary>
    /// Card shown by the share menu. It is set by a Share button or reselected by key after a
    /// refresh, and it can be null if that key no longer comes back.
    /// </summary>
    private EditorPluginCard sharedPluginCard;
    /// <summary>
    /// View model for one plugin, copied from one object in the server's data array.
    /// </summary>
    public class EditorPluginCard
    {
        public string pluginName;
        public string pluginKey;
        public string shareCode;
        /// <summary>
        /// Filled from the "shareCodeB" field and shown under the Un-Clonable heading.
        /// </summary>
        public string unShareableCode;
        /// <summary>
        /// Read from the integer "isClonable" field, where any nonzero value gives true. Only such
        /// cards get a Share button.
        /// </summary>
        public bool isClonable;
        /// <summary>
        /// Position of the source entry in pluginDataJsons, and therefore also in
        /// editorPluginCards.
        /// </summary>
        public int pluginCardIndex;
    }
    #endregion

    #region Editor Window
    /// <summary>
    /// Reloads the data before switching the host to the list menu, so the list always opens in its
    /// loading state.
    /// </summary>
    public void ActivateMyPluginsMenu()
    {
        OnMyPluginsMenuEnable();
        pluginSDKEditorWindow.SwitchMenuState(PluginSDKEditorWindow.MenuState.myPlugins);
    }

    /// <summary>
    /// Clears the cards and raises waitingForData before the request. Without this, stale entries
    /// would be drawn, or new ones would be appended after them, because SetUpPluginCards only
    /// adds.
    /// </summary>
    public void OnMyPluginsMenuEnable()
    {
        waitingForData = true;
        pluginDataJsons = null;
        editorPluginCards = new List<EditorPluginCard>();
        FetchMyPluginsDataWebRequest();
    }
    #endregion

    #region PluginsEditorWindow
    /// <summary>
    /// Draws the list menu: the header, the status line, then either the loading label or the
    /// cards.
    /// </summary>
    public void DrawMyPluginsEditorWindow()
    {
        pluginSDKEditorWindow.BackToCreateOrUpdatePlugin();
        pluginSDKEditorWindow.LoggedInAs_Label();
        DrawStatusText();
        if (waitingForData) //loading in data
        {
            GUILayout.Label("Loading...", EditorStyles.largeLabel);
        }
        else //finished loading data
        {
            DrawPluginCards();
        }
    }
    private void DrawPluginCards()
    {
        // A failed fetch also ends here, because the cards were cleared before the request and the
        // error path adds none.
        if (editorPluginCards.Count == 0)
        {
            GUILayout.Label("No Plugins published or error retrieving plugins.", EditorStyles.largeLabel);
        }
        else
        {
            // The scroll offset is kept in a field so it survives repaints, and the view is capped
            // at the screen's size.
            pluginCardScrollPosition = EditorGUILayout.BeginScrollView(pluginCardScrollPosition, GUILayout.MaxWidth(Screen.width), GUILayout.MaxHeight(Screen.height)); //set up scroll view
            for (int i = 0; i < editorPluginCards.Count; i++)
            {
                DrawPluginCard(editorPluginCards[i]);
            }
            EditorGUILayout.EndScrollView();
        }
    }

    #endregion

    #region Share World

    /// <summary>
    /// Draws the share menu. sharedPluginCard must be non-null here, because OnSharePlugin reads
    /// its fields directly.
    /// </summary>
    public void DrawSharedPlugin()
    {
        pluginSDKEditorWindow.BackToMyPlugins();
        pluginSDKEditorWindow.LoggedInAs_Label();
        OnSharePlugin(sharedPluginCard);
    }

    private void OnSharePlugin(EditorPluginCard pluginCard)
    {
        //plugin name and plugin key
        EditorGUILayout.BeginHorizontal();
        GUILayout.Label("Plug Name:", EditorStyles.boldLabel);
        GUILayout.Label(pluginCard.pluginName, EditorStyles.label);
        EditorGUILayout.EndHorizontal();

        EditorGUILayout.BeginHorizontal();
        GUILayout.Label("Plugin Key:", EditorStyles.boldLabel);
        GUILayout.Label(pluginCard.pluginKey, EditorStyles.label);
        EditorGUILayout.EndHorizontal();

        //Generate share code
        GUILayout.Label("", EditorStyles.boldLabel); 
        GUILayout.Label("SharCodes", EditorStyles.boldLabel);
        GUILayout.Label("", EditorStyles.boldLabel);
        GUILayout.Label("Clonable:", EditorStyles.boldLabel);
        //clonable Share Code
        EditorGUILayout.BeginHorizontal();
        EditorGUILayout.SelectableLabel(pluginCard.shareCode, EditorStyles.boldLabel);

        // Each Generate button requests a new code of its kind. The label shows the new code only
        // after the follow-up refresh replaces sharedPluginCard.
        if (GUILayout.Button("Generate", GUILayout.Height(20)))
        {
            OnFullCloneClicked(pluginCard.pluginKey);
        }
        EditorGUILayout.EndHorizontal();

        GUILayout.Label("Un-Clonable:", EditorStyles.boldLabel);
        EditorGUILayout.BeginHorizontal();
        //unclonable share code
        EditorGUILayout.SelectableLabel(pluginCard.unShareableCode, EditorStyles.boldLabel);

        if (GUILayout.Button("Generate", GUILayout.Height(20)))
        {
            OnOneTimeCloneClicked(pluginCard.pluginKey);
        }
        EditorGUILayout.EndHorizontal();
    }

    private void OnFullCloneClicked(string pluginKey)
    {
        SharePluginWebRequest(pluginKey, true);
    }

    /// <summary>
    /// Receives the key as an object and casts it, so a non-string argument throws
    /// InvalidCastException.
    /// </summary>
    private void OnOneTimeCloneClicked(object userData)
    {
        string pluginKey = (string)userData;
        SharePluginWebRequest(pluginKey, false);
    }

    /// <summary>
    /// Posts the credentials, plugin key and clonable flag, and on success starts a full list
    /// refresh for that key. The isDone loop means the request has finished before the reply is
    /// read.
    /// </summary>
    private async Task SharePluginWebRequest(string pluginKey, bool isClonable)
    {
        status = "Generating Share Code...";
        WWWForm form = new WWWForm();
        form.AddField("userID", pluginSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", pluginSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");
        form.AddField("pluginKey", pluginKey);
        // bool.ToString gives "True" or "False", and lowercasing turns these into "true" or
        // "false".
        form.AddField("isClonable", isClonable.ToString().ToLower() ); //turn into a json format

        using UnityWebRequest request = UnityWebRequest.Post("https://hub.pluginhost.example/SandBox/generateShareCodePlugin.php", form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone)
        {

        }
        // Show results as text
        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        // When parsing yields null, the transport error from request.error is reported instead of
        // the server's "error" field.
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];
        // Success is only an exact match with DatabaseConstants.webErrorIsFalse; any other value
        // goes to the error branch.
        if (error == DatabaseConstants.webErrorIsFalse)//no error found
        {
            status = "Successfully generated share code.";

            RefreshMyPluginsData(pluginKey);
        }
        else
        {
            Debug.Log("Error: " + error); //some other error
            status = "Error - " + error;
        }
    }

    /// <summary>
    /// Sends the same list request as FetchMyPluginsDataWebRequest. Afterwards it reselects the
    /// card with the given key and reopens the share menu, or the list if that key is gone.
    /// </summary>
    private async void ReFetchMyPluginsDataWebRequest(string pluginKey)
    {
        status = "Fetching World Data...";
        WWWForm form = new WWWForm();
        form.AddField("userID", pluginSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", pluginSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");

        using UnityWebRequest request = UnityWebRequest.Post("https://hub.pluginhost.example/SandBox/myPlugins.php", form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone)
        {

        }
        // Show results as text
        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];
        if (error == DatabaseConstants.webErrorIsFalse)//no error found
        {
            status = "Successfully fetched Plugin Data.";
            pluginDataJsons = jsonResponse["data"].AsArray;

            SetUpPluginCards();
            // Find returns null if no entry has this key any more, and the list is shown instead.
            sharedPluginCard = editorPluginCards.Find(x => x.pluginKey == pluginKey); //get the newly created shareCode card
            //return to the share menu to finish everything; the window draws it on its next pass
            pluginSDKEditorWindow.SwitchMenuState(sharedPluginCard != null ? PluginSDKEditorWindow.MenuState.sharePlugin : PluginSDKEditorWindow.MenuState.myPlugins);
        }
        else
        {
            Debug.Log("Error: " + error); //some other error
            status = "Error - " + error;
        }

        waitingForData = false;
    }

    /// <summary>
    /// Runs after a share code is generated. pluginKey names the card to reopen once the fresh list
    /// arrives.
    /// </summary>
    public void RefreshMyPluginsData(string pluginKey)
    {
        editorPluginCards = new List<EditorPluginCard>(); //need to clear out the existing plugins so it doesnt keep appending to existing lists
        ReFetchMyPluginsDataWebRequest(pluginKey);
    }

    #endregion

    #region Delete Plugin
    //plugin cards
    private void DrawPluginCard(EditorPluginCard pluginCard)
    {
        //horizontal layout
        EditorGUILayout.BeginHorizontal();

        GUILayout.Label(pluginCard.pluginName, EditorStyles.boldLabel); //plug name

        // An empty TextArea in the vertical-slider style plus a "|" label draw a visual divider
        // between columns.
        EditorGUILayout.TextArea("", GUI.skin.verticalSlider); GUILayout.Label("|", EditorStyles.label); //seperator

        GUILayout.Label(pluginCard.pluginKey, EditorStyles.label); //plugin key

        EditorGUILayout.TextArea("", GUI.skin.verticalSlider); GUILayout.Label("|", EditorStyles.label); //seperator

        //extra buttons
        Rect rect = GUILayoutUtility.GetRect(new GUIContent("Button"), GUI.skin.button);

        if (pluginCard.isClonable)
        {
            if (GUI.Button(rect, "Share", GUI.skin.button))
            {
                pluginSDKEditorWindow.SwitchMenuState(PluginSDKEditorWindow.MenuState.sharePlugin);
                sharedPluginCard = pluginCard;
            }
        }

        if (GUILayout.Button("Edit", GUILayout.Height(20)))
        {
            // The host moves to its update menu and is given the key of the plugin to load.
            pluginSDKEditorWindow.SwitchMenuState(PluginSDKEditorWindow.MenuState.updatePlugin);
            pluginSDKEditorWindow.OnUpdatePlugin(pluginCard.pluginKey);
        }

        //delete Button
        if (GUILayout.Button("Delete", GUILayout.Height(20)))
        {
            // Only the index is stored; the confirmation menu looks the card up again on every
            // repaint.
            pluginCardToDeleteIndex = pluginCard.pluginCardIndex;
            OnDeleteAreYouSureMenu(); //bring up delete menu
        }
        EditorGUILayout.EndHorizontal();
    }

    /// <summary>
    /// Resetting isDeleting makes the confirmation open with its buttons, even after an earlier
    /// deletion left it set.
    /// </summary>
    private void OnDeleteAreYouSureMenu()
    {
        isDeleting = false;
        pluginSDKEditorWindow.SwitchMenuState(PluginSDKEditorWindow.MenuState.deleteAreYouSure);
    }

    public void DrawDeleteAreYouSureMenu()
    {
        if (!isDeleting)
        {
            // The index comes from the current list, so the list must not be rebuilt between the
            // Delete click and this draw.
            GUILayout.Label("Are you sure you want to delete world: " + editorPluginCards[pluginCardToDeleteIndex].pluginKey + " ?");
            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("Cancel", GUILayout.Height(20)))
            {
                // Cancel reloads the list from the server rather than going back to the cached
                // cards.
                ActivateMyPluginsMenu();
            }
            if (GUILayout.Button("Delete", GUILayout.Height(20)))
            {
                // The flag is set before the request, so the next repaint shows "Deleting..." in
                // place of the buttons.
                isDeleting = true;
                DeletePlugin(editorPluginCards[pluginCardToDeleteIndex].pluginKey);
            }
            EditorGUILayout.EndHorizontal();
        }
        else
        {
            GUILayout.Label("Deleting...");
        }
    }

    private void DeletePlugin(string pluginKey)
    {
        DeletePluginWebRequest(pluginKey); //delete on the server side
    }

    /// <summary>
    /// On success it reopens the list through ActivateMyPluginsMenu, whose fresh fetch no longer
    /// contains the deleted plugin. On failure it brings the buttons back so the user can retry or
    /// cancel.
    /// </summary>
    private async Task DeletePluginWebRequest(string pluginKey)
    {
        status = "Deleting World Card...";
        WWWForm form = new WWWForm();
        form.AddField("userID", pluginSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", pluginSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");
        form.AddField("pluginKey", pluginKey);

        using UnityWebRequest request = UnityWebRequest.Post("https://hub.pluginhost.example/SandBox/deletePlugin.php", form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone)
        {

        }
        // Show results as text
        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];
        if (error == DatabaseConstants.webErrorIsFalse)//no error found
        {
            status = "Successfully deleted plugin on server, deleting local files.";
            ActivateMyPluginsMenu();
        }
        else
        {
            Debug.Log("Error: " + error); //some other error
            status = "Error - " + error;
            isDeleting = false; //bring the confirmation's buttons back
        }
    }
    #endregion

    #region Load Plugin Data from Server
    /// <summary>
    /// Initial list load. On failure the cards stay empty, so the list shows its no-plugins
    /// message. waitingForData is cleared on both paths.
    /// </summary>
    private async void FetchMyPluginsDataWebRequest()
    {
        status = "Fetching Plugin Data...";
        WWWForm form = new WWWForm();
        form.AddField("userID", pluginSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", pluginSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");

        using UnityWebRequest request = UnityWebRequest.Post("https://hub.pluginhost.example/SandBox/myPlugins.php", form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone)
        {

        }
        // Show results as text
        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];
        if (error == DatabaseConstants.webErrorIsFalse)//no error found
        {
            status = "Successfully fetched Plugin Data.";
            pluginDataJsons = jsonResponse["data"].AsArray;

            SetUpPluginCards();
        }
        else
        {
            Debug.Log("Error: " + error); //some other error
            status = "Error - " + error;
        }

        waitingForData = false;
    }

    /// <summary>
    /// Only appends, so callers clear editorPluginCards first; otherwise the entries would repeat.
    /// </summary>
    private void SetUpPluginCards() //puts the cards into a list
    {
        for (int i = 0; i < pluginDataJsons.Count; i++)
        {
            EditorPluginCard pluginCard = new EditorPluginCard();
            pluginCard.pluginCardIndex = i;
            pluginCard.pluginName = pluginDataJsons[i]["pluginName"];
            pluginCard.pluginKey = pluginDataJsons[i]["pluginKey"];
            pluginCard.shareCode = pluginDataJsons[i]["shareCode"];
            pluginCard.unShareableCode = pluginDataJsons[i]["shareCodeB"];
            // AsInt then Convert.ToBoolean: 0 gives false, while 1 (or any other nonzero value)
            // gives true.
            pluginCard.isClonable = Convert.ToBoolean(pluginDataJsons[i]["isClonable"].AsInt);

            editorPluginCards.Add(pluginCard);
        }
    }
    #endregion

    #region UI
    /// <summary>
    /// Draws the status message, word-wrapped, beside a fixed label on the list menu.
    /// </summary>
    private void DrawStatusText()
    {
        EditorGUILayout.BeginHorizontal();
        GUILayout.Label("Status:");
        GUILayout.Label(status, EditorStyles.wordWrappedLabel);
        EditorGUILayout.EndHorizontal();
    }
    #endregion
}
