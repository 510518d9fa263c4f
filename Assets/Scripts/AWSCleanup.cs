/*
 * Editor helpers that exit play mode or repaint every scene view after a wait.
 */
using UnityEngine;
using UnityEditor;

public class AWSCleanup : MonoBehaviour
{
    public static void WorldUploadFinishedCleanup()
    {
        EditorApplication.ExitPlaymode();
    }






    public static void RepaintSceneAfterDelay()
    {

        // Blocks the calling thread four seconds first.
        System.Threading.Thread.Sleep(4000);
        UnityEditor.SceneView.RepaintAll();
        Debug.Log("cleaned up scene");

    }







}
