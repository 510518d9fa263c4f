using UnityEngine;

/// <summary>
/// The hosting app's networked sandbox component on the same GameObject, which SandboxItemSDK
/// forwards to.
/// </summary>
public interface ISandboxBase
{
    string PrefabName { get; }
    string PluginKey { get; }
    string InstanceName { get; set; }
    Vector3 TransformPosition { get; set; }
    Vector3 TransformRotation { get; set; }
    Vector3 TransformScale { get; set; }
    string ColorCode { get; set; }

    void SyncTransformValuesInClass();
}
