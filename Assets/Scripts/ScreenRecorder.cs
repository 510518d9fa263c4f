using System.IO;
using UnityEngine;

/// <summary>
/// Saves captures of the screen as image files in its save folder; ScreenRecorderEditor's buttons
/// drive it.
/// </summary>
public class ScreenRecorder : MonoBehaviour
{
    [Tooltip("Folder the captures are saved in. Empty saves them in Screenshots under persistentDataPath")]
    public string folder = "";

    public void CaptureScreenshotLogic()
    {
        string saveFolder = GetSaveFolder();
        Directory.CreateDirectory(saveFolder);

        Texture2D screenShot = new Texture2D(Screen.width, Screen.height);
        screenShot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenShot.Apply();

        // The number counts up to the first free name, so earlier captures are never overwritten.
        int number = 0;
        string path;
        do
        {
            path = Path.Combine(saveFolder, "capture_" + Screen.width + "x" + Screen.height + "_" + number + ".png");
            number++;
        } while (File.Exists(path));

        File.WriteAllBytes(path, screenShot.EncodeToPNG());
        Debug.Log("Image captured: " + path);
    }

    public void OpenScreenshotSaveFolder()
    {
        Application.OpenURL("file://" + GetSaveFolder());
    }

    string GetSaveFolder()
    {
        return string.IsNullOrEmpty(folder) ? Path.Combine(Application.persistentDataPath, "Screenshots") : folder;
    }
}
