/*
 * Editor menus that list the signed-in user's published worlds from a server and let each one be
 * shared, edited or deleted. A host WorldSDKEditorWindow holds the session and the menu state. It
 * calls the public Draw methods for the current state, and this class moves between states with
 * SwitchMenuState. Every request posts the user ID, session token and service, then reads an
 * "error" field to decide success. Generating a share code refetches the list and reselects its
 * card by key. Deleting goes through a confirmation menu, then refetches the list and removes the
 * world's local folder.
 */
using UnityEngine;
using UnityEditor;
using UnityEngine.Networking;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using SimpleJSON;

public class MyWorldsEditorWindow : EditorWindow
{
    #region Header
    /// <summary>
    /// Host window that owns the menu state, the session credentials and the shared navigation
    /// labels; it must be set before any method here runs, since each one calls into it.
    /// </summary>
    public WorldSDKEditorWindow worldSDKEditorWindow;
    /// <summary>
    /// Raw "data" array from the last successful fetch; set to null when the menu is reopened, and
    /// turned into editorWorldCards by SetUpWorldCards.
    /// </summary>
    public JSONArray worldDataJsons;

    /// <summary>
    /// Starts a fresh fetch and then asks the host to show this menu; both Cancel and a successful
    /// delete come back through here, so the list is reloaded rather than patched.
    /// </summary>
    public void ActivateMyWorldsMenu()
    {
        OnMyWorldsMenuEnable();
        worldSDKEditorWindow.SwitchMenuState(WorldSDKEditorWindow.MenuState.myWorlds);
    }

    /// <summary>
    /// waitingForData makes the draw show Loading until the request ends, and the list is emptied
    /// first because SetUpWorldCards only appends, so cards from an earlier fetch would otherwise
    /// appear twice.
    /// </summary>
    public void OnMyWorldsMenuEnable()
    {
        waitingForData = true;
        worldDataJsons = null;
        editorWorldCards = new List<EditorWorldCard>();
        FetchMyWorldsDataWebRequest();
    }

    /// <summary>
    /// Drawn by the host in the my-worlds state; cards are drawn only once waitingForData is
    /// cleared, which happens after a fetch either succeeds or fails.
    /// </summary>
    public void DrawMyWorldsEditorWindow()
    {
        worldSDKEditorWindow.BackToCreateOrUpdateWorld();
        worldSDKEditorWindow.LoggedInAs_Label();
        DrawStatusText();

        if (waitingForData) 
        {
            GUILayout.Label("Loading...", EditorStyles.largeLabel);
        }
        else
        {
            DrawWorldCards();
        }
    }

    /// <summary>
    /// Unlike OnMyWorldsMenuEnable, it leaves waitingForData and worldDataJsons as they are, and
    /// passes the key on so the refetch can reselect the card being shared.
    /// </summary>
    public void RefreshMyWorldsData(string worldKey)
    {
        editorWorldCards = new List<EditorWorldCard>();

        ReFetchMyWorldsDataWebRequest(worldKey);
    }

    /// <summary>
    /// Drawn by the host in the share-world state; sharedWorldCard must already be set, either by
    /// the Share button or by a refetch that found the key.
    /// </summary>
    public void DrawSharedWorld()
    {
        worldSDKEditorWindow.BackToMyWorlds();
        worldSDKEditorWindow.LoggedInAs_Label();
        OnShareWorld(sharedWorldCard);
    }
    #endregion

    #region World Cards

    /// <summary>
    /// One row of the list, built from one element of the fetched "data" array. worldCardIndex is
    /// that element's position, which also matches the card's position in editorWorldCards because
    /// the list is emptied before each rebuild.
    /// </summary>
    public class EditorWorldCard
    {
        public string worldName;
        public string worldKey;
        public string shareCode;
        public string unShareableCode;
        public bool isClonable;
        public int worldCardIndex;
    }

    /// <summary>
    /// An empty list covers both a user with no worlds and a failed fetch, because no cards are
    /// added on error.
    /// </summary>
    private void DrawWorldCards()
    {
        if (editorWorldCards.Count == 0)
        {
            GUILayout.Label("No worlds published or error retrieving worlds.", EditorStyles.largeLabel);
        }
        else
        {
            // Capped at Screen.width and Screen.height, so a long list scrolls rather than growing
            // past that size.
            worldCardScrollPosition = EditorGUILayout.BeginScrollView(worldCardScrollPosition, GUILayout.MaxWidth(Screen.width), GUILayout.MaxHeight(Screen.height));
            for (int i = 0; i < editorWorldCards.Count; i++)
            {
                DrawWorldCard(editorWorldCards[i]);
            }
            EditorGUILayout.EndScrollView();
        }
    }
    #endregion

    #region Web Request

    /// <summary>
    /// Posts the credentials to the my-worlds endpoint and fills the card list from the reply. The
    /// body has no await, and the loop below spins until the request is done, so the method runs to
    /// its end before control returns to the caller.
    /// </summary>
    private async void FetchMyWorldsDataWebRequest()
    {
        status = "Fetching World Data...";

        WWWForm form = new WWWForm();
        form.AddField("userID", worldSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", worldSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");

        using UnityWebRequest request = UnityWebRequest.Post(DatabaseConstants.getMyWorlds, form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone) { }

        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        // When Parse yields null, the request's own error text is used; otherwise the server's
        // "error" field is compared against DatabaseConstants.webErrorIsFalse to decide success.
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];

        if (error == DatabaseConstants.webErrorIsFalse)
        {
            status = "Successfully fetched World Data.";
            worldDataJsons = jsonResponse["data"].AsArray;
            SetUpWorldCards();
        }
        else
        {
            Debug.Log("Error: " + error);
            status = "Error - " + error;
        }

        // Cleared after a failure too, so the draw leaves the Loading label and shows the error
        // status above an empty list.
        waitingForData = false;
    }

    /// <summary>
    /// Same request as FetchMyWorldsDataWebRequest, but on success it also reselects the shared
    /// card and switches menus.
    /// </summary>
    private async void ReFetchMyWorldsDataWebRequest(string worldKey)
    {
        status = "Fetching World Data...";

        WWWForm form = new WWWForm();
        form.AddField("userID", worldSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", worldSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");

        using UnityWebRequest request = UnityWebRequest.Post(DatabaseConstants.getMyWorlds, form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone) { }

        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];

        if (error == DatabaseConstants.webErrorIsFalse)
        {
            status = "Successfully fetched World Data.";
            worldDataJsons = jsonResponse["data"].AsArray;
            SetUpWorldCards();

            // The card list was just rebuilt, so the shared card is looked up again by key to pick
            // up the newly generated codes. Find returns null when no card has this key, and the
            // list is shown instead. The window draws the menu on its next pass.
            sharedWorldCard = editorWorldCards.Find(x => x.worldKey == worldKey);
            worldSDKEditorWindow.SwitchMenuState(sharedWorldCard != null ? WorldSDKEditorWindow.MenuState.shareWorld : WorldSDKEditorWindow.MenuState.myWorlds);
        }
        else
        {
            Debug.Log("Error: " + error);
            status = "Error - " + error;
        }

        waitingForData = false;
    }

    /// <summary>
    /// Appends one card per element. The world's name and key come from the nested worldData
    /// object, and both codes from the element itself. isClonable arrives as a number: AsInt
    /// followed by Convert.ToBoolean maps 0 to false and any other value, e.g. 1, to true.
    /// </summary>
    private void SetUpWorldCards()
    {
        for (int i = 0; i < worldDataJsons.Count; i++)
        {
            EditorWorldCard newWorldCard = new EditorWorldCard();
            newWorldCard.worldCardIndex = i;
            newWorldCard.worldName = this.worldDataJsons[i]["worldData"]["worldName"];
            newWorldCard.worldKey = this.worldDataJsons[i]["worldData"]["worldKey"];

            newWorldCard.shareCode = this.worldDataJsons[i]["shareCode"];
            newWorldCard.unShareableCode = this.worldDataJsons[i]["shareCodeB"];
            newWorldCard.isClonable = Convert.ToBoolean(this.worldDataJsons[i]["isClonable"].AsInt);
            editorWorldCards.Add(newWorldCard);
        }
    }

    /// <summary>
    /// Lays out one row, using empty TextAreas styled as vertical sliders as separators. Edit hands
    /// the key to the host's update menu.
    /// </summary>
    private void DrawWorldCard(EditorWorldCard worldCard)
    {
        EditorGUILayout.BeginHorizontal();
        GUILayout.Label(worldCard.worldName, EditorStyles.boldLabel);
        EditorGUILayout.TextArea("", GUI.skin.verticalSlider);
        GUILayout.Label("|", EditorStyles.label);
        GUILayout.Label(worldCard.worldKey, EditorStyles.label);
        EditorGUILayout.TextArea("", GUI.skin.verticalSlider);
        GUILayout.Label("|", EditorStyles.label);

        // The rect is reserved even when Share is not drawn, which leaves an empty slot of the
        // same size in rows for worlds that are not clonable.
        Rect buttonRect = GUILayoutUtility.GetRect(new GUIContent("Button"), GUI.skin.button);

        if (worldCard.isClonable)
        {
            if (GUI.Button(buttonRect, "Share", GUI.skin.button))
            {
                worldSDKEditorWindow.SwitchMenuState(WorldSDKEditorWindow.MenuState.shareWorld);
                sharedWorldCard = worldCard;
            }
        }

        if (GUILayout.Button("Edit", GUILayout.Height(20)))
        {
            worldSDKEditorWindow.SwitchMenuState(WorldSDKEditorWindow.MenuState.updateWorld);
            worldSDKEditorWindow.OnUpdateWorld(worldCard.worldKey);
        }

        if (GUILayout.Button("Delete", GUILayout.Height(20)))
        {
            // Only the index is stored. The confirmation menu reads the key back from
            // editorWorldCards, relying on the list not being rebuilt before that menu is left.
            worldCardToDeleteIndex = worldCard.worldCardIndex;
            OnDeleteAreYouSureMenu();
        }
        EditorGUILayout.EndHorizontal();
    }
    #endregion

    #region Share World
    /// <summary>
    /// Each Generate button posts a request for a new code. After it succeeds, the list is
    /// refetched and the page is redrawn from the reselected card, so the new code appears in the
    /// selectable label.
    /// </summary>
    private void OnShareWorld(EditorWorldCard worldCard)
    {
        EditorGUILayout.BeginHorizontal();
        GUILayout.Label("World Name:", EditorStyles.boldLabel);
        GUILayout.Label(worldCard.worldName, EditorStyles.label);
        EditorGUILayout.EndHorizontal();

        EditorGUILayout.BeginHorizontal();
        GUILayout.Label("World Key:", EditorStyles.boldLabel);
        GUILayout.Label(worldCard.worldKey, EditorStyles.label);
        EditorGUILayout.EndHorizontal();

        GUILayout.Label("", EditorStyles.boldLabel);

        GUILayout.Label("SharCodes", EditorStyles.boldLabel);

        GUILayout.Label("", EditorStyles.boldLabel);

        GUILayout.Label("Clonable:", EditorStyles.boldLabel);

        EditorGUILayout.BeginHorizontal();
        EditorGUILayout.SelectableLabel(worldCard.shareCode, EditorStyles.boldLabel);
        if (GUILayout.Button("Generate", GUILayout.Height(20)))
        {
            OnFullCloneClicked(worldCard.worldKey);
        }
        EditorGUILayout.EndHorizontal();

        GUILayout.Label("Un-Clonable:", EditorStyles.boldLabel);

        EditorGUILayout.BeginHorizontal();
        EditorGUILayout.SelectableLabel(worldCard.unShareableCode, EditorStyles.boldLabel);
        if (GUILayout.Button("Generate", GUILayout.Height(20)))
        {
            OnOneTimeCloneClicked(worldCard.worldKey);
        }
        EditorGUILayout.EndHorizontal();       
    }

    private void OnFullCloneClicked(string worldKey)
    {
        ShareWorldWebRequest(worldKey, true);
    }

    /// <summary>
    /// The argument is cast to string, so anything other than a string or null passed here throws
    /// InvalidCastException.
    /// </summary>
    private void OnOneTimeCloneClicked(object userData)
    {
        string worldKey = (string)userData;
        ShareWorldWebRequest(worldKey, false);
    }

    /// <summary>
    /// Sends the key and a lowercase flag ("True" becomes "true"), with true coming from the
    /// Clonable button and false from the Un-Clonable one. On success it refetches the list instead
    /// of updating the card directly.
    /// </summary>
    private async Task ShareWorldWebRequest(string worldKey, bool isClonable)
    {
        status = "Generating Share Code...";

        WWWForm form = new WWWForm();
        form.AddField("userID", worldSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", worldSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");
        form.AddField("worldKey", worldKey);
        form.AddField("isClonable", isClonable.ToString().ToLower());

        using UnityWebRequest request = UnityWebRequest.Post(DatabaseConstants.generateShareCode, form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone) { }

        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];

        if (error == DatabaseConstants.webErrorIsFalse)
        {
            status = "Successfully generated share code.";

            RefreshMyWorldsData(worldKey);
        }
        else
        {
            Debug.Log("Error: " + error);
            status = "Error - " + error;
        }
    }
    #endregion

    #region Delete World
    private void DeleteWorld(string worldKey)
    {
        DeleteWorldWebRequest(worldKey);
    }

    /// <summary>
    /// On success the menu is reactivated first, which refetches the list, and the local folder is
    /// removed afterwards; on failure the card list is left as it was.
    /// </summary>
    private async Task DeleteWorldWebRequest(string worldKey)
    {
        status = "Deleting World Card...";

        WWWForm form = new WWWForm();
        form.AddField("userID", worldSDKEditorWindow.GetUserID());
        form.AddField("sessionToken", worldSDKEditorWindow.GetSessionToken());
        form.AddField("service", "sdk");
        form.AddField("worldKey", worldKey);

        using UnityWebRequest request = UnityWebRequest.Post(DatabaseConstants.deleteWorld, form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone) { }

        string returnData = request.downloadHandler.text;
        JSONNode jsonResponse = JSON.Parse(returnData);
        string error = jsonResponse == null ? request.error : (string)jsonResponse["error"];

        if (error == DatabaseConstants.webErrorIsFalse)
        {
            status = "Successfully deleted world on server, deleting local files.";
            ActivateMyWorldsMenu();
            DeleteLocalWorldFiles(worldKey);
        }
        else
        {
            Debug.Log("Error: " + error);
            status = "Error - " + error;
            // Brings the confirmation's buttons back so the user can retry or cancel.
            isDeleting = false;
        }
    }
    #endregion

    #region Helpers
    /// <summary>
    /// status is shared by every request, so it shows whichever one ran last.
    /// </summary>
    private void DrawStatusText()
    {
        EditorGUILayout.BeginHorizontal();
        GUILayout.Label("Status:");
        GUILayout.Label(status, EditorStyles.wordWrappedLabel);
        EditorGUILayout.EndHorizontal();
    }

    private void DeleteLocalWorldFiles(string worldKey)
    {
        // This is a relative path, so it resolves against the editor's working directory, e.g. key
        // "abc" gives "worlds/abc_Data". Recursive delete removes all contents; a world with no
        // local folder has nothing to remove.
        string filePath = "worlds/" + worldKey + "_Data";
        if (System.IO.Directory.Exists(filePath))
            System.IO.Directory.Delete(filePath, true);
    }
    #endregion

    #region Delete World Are You Sure Menu

    /// <summary>
    /// Cleared on entering the confirmation and after a failed delete. While it is true, the
    /// buttons are hidden, so a second click cannot send another request from this menu.
    /// </summary>
    private bool isDeleting = false;

    private void OnDeleteAreYouSureMenu()
    {
        isDeleting = false;
        worldSDKEditorWindow.SwitchMenuState(WorldSDKEditorWindow.MenuState.deleteAreYouSure);
    }

    /// <summary>
    /// Drawn by the host in the delete-confirmation state; it reads the key through
    /// worldCardToDeleteIndex on every pass.
    /// </summary>
    public void DrawDeleteAreYouSureMenu()
    {
        if (!isDeleting)
        {
            GUILayout.Label("Are you sure you want to delete world: " + this.editorWorldCards[worldCardToDeleteIndex].worldKey + " ?");
            EditorGUILayout.BeginHorizontal();
            if (GUILayout.Button("Cancel", GUILayout.Height(20)))
            {
                ActivateMyWorldsMenu();
            }
            if (GUILayout.Button("Delete", GUILayout.Height(20)))
            {
                isDeleting = true;
                DeleteWorld(this.editorWorldCards[worldCardToDeleteIndex].worldKey);
            }
            EditorGUILayout.EndHorizontal();
        }
        else
        {
            GUILayout.Label("Deleting...");
        }
    }
    #endregion

    /// <summary>
    /// True until the first fetch finishes; it drives the Loading label.
    /// </summary>
    private bool waitingForData = true;
    private Vector2 worldCardScrollPosition;
    private List<EditorWorldCard> editorWorldCards = new List<EditorWorldCard>();
    /// <summary>
    /// Position in editorWorldCards of the card awaiting delete confirmation.
    /// </summary>
    private int worldCardToDeleteIndex;
    private string status;
    /// <summary>
    /// Card shown on the share page; it is replaced after each successful refetch, or becomes null
    /// when its key is no longer in the list.
    /// </summary>
    private EditorWorldCard sharedWorldCard;
}
