/*
 * Editor window shown after the URP package is added. Its button runs
 * RendererManagerSDK.CreateURPAsset, after which the window switches from a wait-and-set-up view
 * to a done view. That view offers a documentation link and an OK button that closes the window.
 */
using UnityEngine;
using UnityEditor;


public class RendererSetupEditorWindow : EditorWindow
{
    /// <summary>
    /// Starts false on each new window instance and is set only by the setup button, which switches
    /// the view.
    /// </summary>
    private bool rendererHasBeenSetUp = false;

    void OnGUI()
    {
        if (rendererHasBeenSetUp == false)
        {
            GUILayout.Label("Wait until URP Renderer Package finishes downloading and importing (will take a few seconds to start), then press the Set Up button below.", EditorStyles.wordWrappedLabel);

            if (GUILayout.Button("Set Up Renderer", GUILayout.Height(80)))
            {
                RendererManagerSDK.CreateURPAsset();
                rendererHasBeenSetUp = true;
                Debug.Log("URP Renderer has been set up!");
            }
        }
        else
        {
            GUILayout.Label("URP renderer set up successfully! If you have pink textures after (or want more info), press the More Info button to read our Render Pipelines documentation.", EditorStyles.wordWrappedLabel);
            
            if (GUILayout.Button("More Info (fix pink)", GUILayout.Height(60)))
            {
                Application.OpenURL("https://docs.example/render-pipelines");
            }

            if (GUILayout.Button("OK", GUILayout.Height(60)))
            {
                Close();
            }
        }
    }
}
