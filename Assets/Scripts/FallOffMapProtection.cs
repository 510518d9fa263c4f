/*
 * A trigger that sends any collider tagged player back into the world. The first such entry
 * searches the scene once for a SpawnPositionManager and remembers the result, found or not. After
 * that, a found manager respawns the player at a random spawn position. Otherwise the collider is
 * moved to resetPosition with its velocity zeroed.
 */
using UnityEngine;

public class FallOffMapProtection : MonoBehaviour
{
    public Transform resetPosition;
    private SpawnPositionManager spawnPositionManager;
    private bool spawnPositionManagerChecked = false;
    public void OnTriggerEnter(Collider col) {
        if (col.CompareTag("player")) {
            // Once checked, no further scene search runs, so a SpawnPositionManager created later
            // is never picked up.
            if(spawnPositionManagerChecked) {
                if(spawnPositionManager == null) {
                    col.transform.position = resetPosition.position;
                    // Requires a Rigidbody on the collider's own GameObject.
                    col.GetComponent<Rigidbody>().velocity = Vector3.zero;
                } else {
                    RespawnAtRandomWorldSpawnPosition();
                }
            } else {
                if (spawnPositionManager == null) {
                    spawnPositionManager = FindObjectOfType<SpawnPositionManager>();
                    spawnPositionManagerChecked = true;
                    if (spawnPositionManager == null) {
                        DefaultRespawn(col);
                    } else {
                        RespawnAtRandomWorldSpawnPosition();
                    }
                } else {
                    RespawnAtRandomWorldSpawnPosition();
                    Debug.Log("Unexpected respawn logic, respawned at random position");
                }
            }
        }
    }

    private void RespawnAtRandomWorldSpawnPosition() {
        spawnPositionManager.SpawnAtRandomPositionFromTransformArray();
    }

    private void DefaultRespawn(Collider col) {
        col.transform.position = resetPosition.position;
        col.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }
}
