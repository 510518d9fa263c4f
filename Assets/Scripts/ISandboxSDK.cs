using UnityEngine;

/// <summary>
/// A sandbox item as the hosting app sees it; SandboxItemSDK implements it.
/// </summary>
public interface ISandboxSDK
{
    string PrefabName { get; }
    string PluginKey { get; }
    string InstanceName { get; set; }
    Vector3 TransformPosition { get; set; }
    Vector3 TransformRotation { get; set; }
    Vector3 TransformScale { get; set; }
    string ColorCode { get; set; }
    bool IsMine { get; set; }

    void SyncTransformValuesInBaseClass();
}
