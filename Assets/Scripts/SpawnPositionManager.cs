using UnityEngine;

/// <summary>
/// Holds the world's spawn points and places the player rig on them.
/// </summary>
public class SpawnPositionManager : MonoBehaviour
{
    public Transform[] spawnPositions;

    /// <summary>
    /// Moves and turns the player rig to a randomly chosen spawn point.
    /// </summary>
    public void SpawnAtRandomPositionFromTransformArray()
    {
        Transform spawnPosition = spawnPositions[Random.Range(0, spawnPositions.Length)];
        GameObject playerRig = GetPlayerRig();
        playerRig.transform.position = spawnPosition.position;
        playerRig.transform.rotation = spawnPosition.rotation;
    }

    public void SetRotationOfPlayer(Quaternion rotation)
    {
        GetPlayerRig().transform.rotation = rotation;
    }

    GameObject GetPlayerRig()
    {
        IAvatarSpawner avatarSpawner = SDKObjectsManager.instance.avatarSpawner as IAvatarSpawner;
        return avatarSpawner.GetPlayerRig();
    }
}
