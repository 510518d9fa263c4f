/*
 * Downloads files with HTTP GET into local paths and uploads local files or byte arrays with HTTP
 * PUT to given URLs, mostly as Unity coroutines that report results through callbacks. Awake keeps
 * one instance alive across scene loads through the static instance field. Batch uploads start in
 * UploadAllWorldFiles, which records how many files there are. Each UploadWorldFile call then
 * increments a shared counter, and CheckIfAllResponsesReceived runs the cleanup and destroys this
 * object once the counter reaches that count. UploadWorldFile and DownloadAndStoreFile wait by
 * polling isDone in a loop instead of yielding.
 */
using System;
using System.Threading.Tasks;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// This class contains the Get request and the S3 Put request.
/// </summary>
public class AWSManagerSDK : MonoBehaviour
{
    /// <summary>
    /// Number of batch uploads that have finished, whether they succeeded or failed; it is compared
    /// against numOfFilesToUpload and reset to zero when the batch completes.
    /// </summary>
    private int batchUploadCounter = 0;
    /// <summary>
    /// Size of the current batch, set by UploadAllWorldFiles and cleared when the batch completes.
    /// </summary>
    private int numOfFilesToUpload = 0;

    /// <summary>
    /// Holds the first instance that wakes; any later copy destroys its own GameObject, so the
    /// value stays set to the first instance.
    /// </summary>
    public static AWSManagerSDK instance;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Upload progress of the current world file from 0 to 1; only UploadWorldFile writes it, and
    /// it resets it to 0 when the transfer ends.
    /// </summary>
    public float uploadDownloadProgressFill = 0;

    /// <summary>
    /// The callback's bool is true on failure, together with a message, and false with a null
    /// message on success.
    /// </summary>
    public IEnumerator GetObjectImage(string s3File, string localFile, System.Action<bool, string> callback = null)
    {
        using UnityWebRequest www = UnityWebRequest.Get(s3File);
        www.downloadHandler = new DownloadHandlerBuffer();

        yield return www.SendWebRequest();

        // Both transport failures and HTTP error status codes take the failure branch, so a 404
        // response is never written to disk.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error downloading S3 image file [" + Path.GetFileName(s3File) + "]: " + www.error);

            if (callback != null)
            {
                callback(true, "A file (" + Path.GetFileName(s3File) + ") cannot be retrieved from the server.");
            }
            else
            {
                Debug.LogError("No callback configured for GetObjectImage, check that code is set up correctly");
            }
        }
        else
        {
            byte[] data = www.downloadHandler.data;
            Debug.Log("Successful download of image:" + localFile);

            if (data != null)
            {
                // Overwrites any existing file at localFile.
                File.WriteAllBytes(localFile, data);
            }
            else
            {
                Debug.LogError("Byte data is null! File may be corrupt, path may be incorrect, or other issue may be occuring.");
            }

            if (callback != null)
            {
                // Success is reported even when data was null and nothing was written.
                callback(false, null);
            }
            else
            {
                Debug.LogError("No callback configured for GetObjectImage, check that code is set up correctly");
            }
        }
    }

    /// <summary>
    /// The callback receives worldKey and the local path on success, and worldKey and null on
    /// failure, when nothing was written.
    /// </summary>
    public IEnumerator GetFeatureImage(string worldKey, string s3File, string localFilePath, System.Action<string, string> callback = null)
    {
        using UnityWebRequest www = UnityWebRequest.Get(s3File);
        www.downloadHandler = new DownloadHandlerBuffer();

        Debug.Log(s3File + ": downloading from Amazon S3");

        yield return www.SendWebRequest();

        // On failure the callback gets worldKey and a null path, so callers can tell which world's
        // image is missing.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error downloading S3 image file [" + s3File + "]: " + www.error);

            if (callback != null)
            {
                callback(worldKey, null);
            }
            else
            {
                Debug.Log("GetFeatureImage callback was null");
            }
        }
        else
        {
            byte[] data = www.downloadHandler.data;
            Debug.Log("Successful download of image:" + localFilePath);
            if (data != null)
            {
                File.WriteAllBytes(localFilePath, data);
            } else
            {
                Debug.LogError("Byte data is null! File may be corrupt, path may be incorrect, or other issue may be occuring.");
            }

            if (callback != null)
            {
                callback(worldKey, localFilePath);
            }
            else
            {
                Debug.Log("GetFeatureImage callback was null");
            }
        }
    }

    /// <summary>
    /// The callback arguments differ by outcome: a failure passes s3File and an error message,
    /// while a success passes worldKey and the local path.
    /// </summary>
    public IEnumerator GetMapImage(string s3File, string localFile, string worldKey, System.Action<string, string> callback = null)
    {
        using UnityWebRequest www = UnityWebRequest.Get(s3File);
        www.downloadHandler = new DownloadHandlerBuffer();

        Debug.Log("Downloading from Amazon S3: " + s3File);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error downloading S3 image file [" + s3File + "]: " + www.error);

            if (callback != null)
            {
                callback(s3File, "A file (" + s3File + ") cannot be retrieved from the server.");
            }

            // Ends the coroutine so the write and the success callback below run only for a good
            // response.
            yield break;
        }

        byte[] data = www.downloadHandler.data;
        Debug.Log("Successful download of image:" + localFile);
        if (data != null)
        {
            File.WriteAllBytes(localFile, data);
        }
        else
        {
            Debug.LogError("Byte data is null! File may be corrupt, path may be incorrect, or other issue may be occuring.");
        }

        if (callback != null)
        {
            callback(worldKey, localFile);
        }
    }

    /// <summary>
    /// Starts the upload without any callback; the outcome is only logged.
    /// </summary>
    public void UploadImage(string localImagePath, string url)
    {
        StartCoroutine(PutObjectImage(localImagePath, url));
    }

    public IEnumerator PutObjectImage(string localImagePath, string url)
    {
        // Read file into a byte array
        byte[] imageData = File.ReadAllBytes(localImagePath);

        using UnityWebRequest www = UnityWebRequest.Put(url, imageData);

        Debug.Log(localImagePath + ": uploading to Amazon S3");

        // Wait while request is being sent...
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error uploading S3 image file: " + www.error);
        }
        else
        {
            Debug.Log("Successful upload of image:" + localImagePath);
        }

        // Runs after either outcome, once the request has completed.
        UpdateProgress();

        yield return null;       // step out of the function while file is being sent
    }

    public void UpdateProgress()
    {

    }

    //updated for plugins and custom items
    public IEnumerator UploadFileGeneric(string localObjectPath, string uploadUrl, System.Action<bool, string> callback = null)
    {
        // A read failure is logged and reported as a failed upload; nothing is sent.
        byte[] objectData = null;
        try
        {
            // Reading the whole file before the request is built means a missing path fails here,
            // before any network traffic.
            objectData = File.ReadAllBytes(localObjectPath);
        }
        catch (System.Exception e)
        {
            Debug.LogError("File not found when uploading or other error: " + e?.ToString());
            if (callback != null)
            {
                callback(false, "Error uploading file: " + localObjectPath + " _Error: " + e.Message);
            }
            yield break;
        }

        using UnityWebRequest www = UnityWebRequest.Put(uploadUrl, objectData);

        Debug.Log(localObjectPath + ": uploading to Amazon S3");

        // Wait while request is being sent...
        yield return www.SendWebRequest();

        // Unlike GetObjectImage, the bool given to the callback here is true on success and false
        // on failure.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error uploading S3 file: " + www.error);
            if (callback != null)
            {
                callback(false, "Error uploading file: " + localObjectPath + " _Error: " + www.error);
            }
        }
        else
        {
            Debug.Log("Successful upload of file:" + localObjectPath);
            if (callback != null)
            {
                callback(true, "File Uploaded Successfully!");
            }
        }

        yield return null;       // step out of the function while file is being sent
    }

    // Upload from memory byte array
    public IEnumerator UploadFileByBytesGeneric(byte[] objectToUpload, string uploadUrl, System.Action<bool, string> callback = null)
    {
        using UnityWebRequest www = UnityWebRequest.Put(uploadUrl, objectToUpload);

        // Wait while request is being sent...
        yield return www.SendWebRequest();

        // Same convention as UploadFileGeneric: true means uploaded, false carries the request
        // error.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error uploading S3 file: " + www.error);
            if (callback != null)
            {
                callback(false, "Error uploading file: " + www.error);
            }
        }
        else
        {
            if (callback != null)
            {
                callback(true, "File Uploaded Successfully!");
            }
        }

        yield return null;       // step out of the function while file is being sent
    }

    /// <summary>
    /// Keys are local file paths and values are upload URLs.
    /// </summary>
    public void UploadAllWorldFiles(Dictionary<string, string> filesToUpload)
    {
        // Both counters are cleared before the new count is stored, so leftovers from an earlier
        // batch cannot trigger completion early.
        numOfFilesToUpload = 0;
        batchUploadCounter = 0;

        numOfFilesToUpload =  filesToUpload.Count;

        Debug.Log("Num of files to upload: " + numOfFilesToUpload);

        // UploadWorldFile contains no await, so each call runs to completion before the loop moves
        // on, and the files upload one after another. With an empty dictionary no upload runs, so
        // CheckIfAllResponsesReceived is never called and no cleanup happens.
        foreach (KeyValuePair<string, string> file in filesToUpload)
        {
            UploadWorldFile(file.Key, file.Value);
        }
    }

    public async Task UploadWorldFile(string localFilePath, string url)
    {
        // Read file into a byte array. A file that cannot be read counts as a failed upload.
        byte[] fileData;
        try
        {
            fileData = File.ReadAllBytes(localFilePath);
        }
        catch (Exception e)
        {
            Debug.Log("Error uploading S3 image file: " + e.Message);
            // A file that cannot be read still counts as a response, so the batch can still reach
            // its total.
            batchUploadCounter += 1;
            CheckIfAllResponsesReceived();
            return;
        }

        using UnityWebRequest www = UnityWebRequest.Put(url, fileData);

        // The request is not yielded or awaited; the loop below polls until it reports done.
        www.SendWebRequest();

        while (!www.isDone)
        {
            float prg = www.uploadProgress;
            // Mirrors the same progress value shown in the editor progress bar.
            uploadDownloadProgressFill = www.uploadProgress;

            UnityEditor.EditorUtility.DisplayProgressBar(
                "Uploading Files...",
                "",
                prg);
        }

        uploadDownloadProgressFill = 0;

        UnityEditor.EditorUtility.ClearProgressBar();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error uploading S3 image file: " + www.error);
        }
        else
        {
            Debug.Log("Successful upload of file: " + localFilePath);
        }

        // Counted after both success and failure; only the log message differs.
        batchUploadCounter += 1;
        CheckIfAllResponsesReceived();
    }

    /// <summary>
    /// Completes the batch when the counter reaches the recorded total. For example, with 3 files
    /// the third response makes 3 &gt;= 3: both counters reset to 0, the world-upload cleanup runs,
    /// and this GameObject is destroyed.
    /// </summary>
    void CheckIfAllResponsesReceived()
    {
        if (batchUploadCounter >= numOfFilesToUpload)
        {
            batchUploadCounter = 0;
            numOfFilesToUpload = 0;

            Debug.Log("SDK Upload Cleanup");
            AWSCleanup.WorldUploadFinishedCleanup();
            // Removes the manager object itself, so a new batch needs a new instance.
            DestroyImmediate(this.gameObject);
        }
    }

    /// <summary>
    /// Blocks the caller until the request finishes. Errors are only logged, and nothing is
    /// returned to tell the caller whether the file was written.
    /// </summary>
    public void DownloadAndStoreFile(string filePreSignedUrl, string localFilePath)
    {
        using UnityWebRequest www = UnityWebRequest.Get(filePreSignedUrl);
        www.downloadHandler = new DownloadHandlerBuffer();

        www.SendWebRequest();

        while (!www.isDone) { }

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log("Error downloading S3 image file [" + filePreSignedUrl + "]: " + www.error);
        }
        else
        {
            var data = www.downloadHandler.data;
            File.WriteAllBytes(localFilePath, data);
        }
    }
}
