using UnityEngine;
using UnityEngine.UI;
// The purpose of this script is to set the aspect ratio of a camera script in the inspector
// useScreenAsprect -- gets the aspect ratio of the screen the player is on
// aspect -- the aspect ratio number that the aspect ratio will be set to
[ExecuteInEditMode]
public class CameraAspectSetter : MonoBehaviour
{
    public float aspect = 16f / 9f;
    public bool useScreenAspect = false;

    public bool refresh = false;
    void Start()
    {
        if (useScreenAspect)
        {
            // ResetAspect returns the camera to the screen's aspect ratio, so reading it back
            // stores the screen ratio in the field.
            GetComponent<Camera>().ResetAspect();
            aspect = GetComponent<Camera>().aspect;
        }
        else
            GetComponent<Camera>().aspect = aspect;
    }

    void Update()
    {
        if (refresh)
        {
            if (useScreenAspect)
            {
                GetComponent<Camera>().ResetAspect();
                aspect = GetComponent<Camera>().aspect;
            }
            else
                GetComponent<Camera>().aspect = aspect;
            // Cleared after one pass, so ticking refresh in the inspector applies once; because of
            // ExecuteInEditMode this also works outside play mode.
            refresh = false;
        }
    }
}
