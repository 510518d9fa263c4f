using UnityEngine;
using UnityEditor;
using UnityEngine.Networking;
using SimpleJSON;

/// <summary>
/// Sign-in shared by WorldSDKEditorWindow and PluginSDKEditorWindow: posts the user name and
/// password to DatabaseConstants.login and keeps the userID and sessionToken the service returns.
/// </summary>
public abstract class SDKLoginEditorWindow : EditorWindow
{
    private string username = "";
    private string password = "";
    private string loginStatus = "";
    private string loggedInUsername;
    private string userID;
    private string sessionToken;

    public string GetUserID()
    {
        return userID;
    }

    public string GetSessionToken()
    {
        return sessionToken;
    }

    public void LoggedInAs_Label()
    {
        GUILayout.Label("Logged in as: " + loggedInUsername, EditorStyles.boldLabel);
    }

    /// <summary>
    /// Draws the sign-in screen. Returns true on the pass in which the sign-in succeeded; on an
    /// error the screen stays and shows the service's message.
    /// </summary>
    protected bool DrawLogin()
    {
        GUILayout.Label("Sign in", EditorStyles.largeLabel);
        username = EditorGUILayout.TextField("Username", username);
        password = EditorGUILayout.PasswordField("Password", password);
        bool loggedIn = GUILayout.Button("Login", GUILayout.Height(30)) && Login();
        GUILayout.Label(loginStatus, EditorStyles.wordWrappedLabel);
        return loggedIn;
    }

    private bool Login()
    {
        WWWForm form = new WWWForm();
        form.AddField("username", username);
        form.AddField("password", password);
        form.AddField("service", "sdk");

        using UnityWebRequest request = UnityWebRequest.Post(DatabaseConstants.login, form);
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SendWebRequest();
        while (!request.isDone) { }

        if (request.isNetworkError || request.isHttpError)
        {
            loginStatus = "Error - " + request.error;
            return false;
        }
        JSONNode jsonResponse = JSON.Parse(request.downloadHandler.text);
        string error = jsonResponse["error"];
        if (error != DatabaseConstants.webErrorIsFalse)
        {
            loginStatus = "Error - " + error;
            return false;
        }

        userID = jsonResponse["userID"];
        sessionToken = jsonResponse["sessionToken"];
        loggedInUsername = username;
        password = "";
        loginStatus = "";
        return true;
    }
}
