/*
 * Adds two buttons below the default ScreenRecorder inspector, one to capture a screenshot and one
 * to open the folder where screenshots are saved.
 */
using UnityEngine;
using UnityEditor;

[CustomEditor(typeof(ScreenRecorder))]
public class ScreenRecorderEditor : Editor
{
	public override void OnInspectorGUI()
	{
		DrawDefaultInspector();
		ScreenRecorder myScript = (ScreenRecorder)target;
		if (GUILayout.Button("Capture Image"))
		{
			myScript.CaptureScreenshotLogic();
		}
		if (GUILayout.Button("Open Image Capture Folder"))
		{
			myScript.OpenScreenshotSaveFolder();
		}
	}
}
