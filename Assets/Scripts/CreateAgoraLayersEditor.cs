/*
 * Replaces the Inspector for CreateAgoraLayers components and draws only Unity's default field
 * layout.
 */
using UnityEngine;
using UnityEditor;

[CustomEditor(typeof(CreateAgoraLayers))]
    public class CreateAgoraLayersEditor : Editor {
    private string tagname = "";
    private string layername = "";

    public override void OnInspectorGUI() {
        DrawDefaultInspector();
    }
}
