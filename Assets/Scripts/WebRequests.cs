/*
 * Builds requests for the server: a JSON string of user, session and world data, a raw JSON POST,
 * and a form POST with an extra service field. The returned UnityWebRequests are not sent here;
 * the caller sends and disposes them.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public class WebRequests : MonoBehaviour
{
    /// <summary>
    /// Serializable so JsonUtility writes its three public fields as JSON keys of the same names.
    /// </summary>
    [System.Serializable]
    public class CreateWorldJsonRequest
    {
        public string userID;
        public string sessionToken;
        public string worldData;
    }

    public string GenerateWebRequestJson(string userID, string sessionToken, string worldData)
    {
        CreateWorldJsonRequest requestToServer = new CreateWorldJsonRequest(); //Creates the request for the server
        requestToServer.userID = userID;
        requestToServer.sessionToken = sessionToken;
        requestToServer.worldData = worldData;
        string jsonPrep = JsonUtility.ToJson(requestToServer);
        // Logs only the user ID; the session token stays out of the log.
        Debug.Log("request string created for user: " + userID);

        return jsonPrep;
    }

    /// <summary>
    /// Creates a JSON http web request to the Agora API
    /// </summary>
    public UnityWebRequest CreateAgoraAPIWebRequest(string endpointURL, string jsonData)
    {
        UnityWebRequest request = new UnityWebRequest(endpointURL, "POST");

        // The body is the UTF-8 bytes of jsonData, and the Content-Type header below marks it as
        // JSON for the server.
        byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonData);
        request.uploadHandler = new UploadHandlerRaw(bodyRaw);
        // A buffer handler lets the caller read the response text after sending.
        request.downloadHandler = new DownloadHandlerBuffer();
        request.SetRequestHeader("Content-Type", "application/json");
        return request;
    }

    /// <summary>
    /// Creates form-data http web request to the Agora API Createworld method
    /// </summary>
    public UnityWebRequest CreateWorldWebRequest(string endpointURL, string userID, string sessionToken, string worldData, string service)
    {
        WWWForm form = new WWWForm();
        form.AddField("userID", userID);
        form.AddField("sessionToken", sessionToken);
        form.AddField("worldData", worldData);
        form.AddField("service", service);

        // UnityWebRequest.Post encodes the four WWWForm fields as form data and sets the matching
        // content type.
        UnityWebRequest request = UnityWebRequest.Post(endpointURL, form);
        request.downloadHandler = new DownloadHandlerBuffer();

        return request;
    }
}
