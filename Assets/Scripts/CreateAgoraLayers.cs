using UnityEngine;

/// <summary>
/// The scene component whose inspector CreateAgoraLayersEditor draws.
/// </summary>
public class CreateAgoraLayers : MonoBehaviour
{
}
