/*
 * Inspector for MapMarkerCreator that draws its default fields and adds buttons calling the
 * inspected component's refresh, create-marker and clear-marker methods.
 */
using UnityEngine;
using UnityEditor;

[CustomEditor(typeof(MapMarkerCreator))]
public class MapMarkerCreatorEditor : Editor
{
    public override void OnInspectorGUI()
    {
        EditorGUILayout.HelpBox("This script is responsible for setting up the custom slot map images.", MessageType.Info);

        // Display Default Unity Inspector
        DrawDefaultInspector();
        // The cast gives access to the component's own methods; a button press invokes one of them
        // during that same GUI pass.
        MapMarkerCreator script = (MapMarkerCreator)target;

        if (GUILayout.Button("Refresh View"))
        {
            script.RefreshViewButton();    
        }

        if (GUILayout.Button("Create UI Markers"))
        {
            script.CreateUIMarkers();
        }

        if (GUILayout.Button("Clear UI Markers"))
        {
            script.ClearUIMarkers();
        }
    }
}
