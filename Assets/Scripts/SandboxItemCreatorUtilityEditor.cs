/*
 * Inspector for SandboxItemCreatorUtility that draws its default fields, then an info box and a
 * button calling SetUpSandboxItem on the inspected component.
 */
using UnityEditor;
using UnityEngine;

[CustomEditor(typeof(SandboxItemCreatorUtility))]
public class SandboxItemCreatorUtilityEditor : Editor
{
    public override void OnInspectorGUI()
    {
        // Display Default Unity Inspector
        DrawDefaultInspector();
        SandboxItemCreatorUtility script = (SandboxItemCreatorUtility)target;

        EditorGUILayout.HelpBox("After Set Up, you can replace the BasicSandboxItem with a custom SandboxItem. You can also tweak the collider or relative transform forward position.", MessageType.Info);

        if (GUILayout.Button("Set Up SandboxItem", GUILayout.Height(30)))
        {
            // Runs during the GUI pass in which the button is clicked.
            script.SetUpSandboxItem();
        }
    }
}
