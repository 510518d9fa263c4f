/*
 * Spins its object each physics step; speeds are degrees per second per axis.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    [Range(-100f, 100f)]
    public float rotationSpeedX = 0f;
    [Range(-100f, 100f)]
    public float rotationSpeedY = 5f;
    [Range(-100f, 100f)]
    public float rotationSpeedZ = 0f;

    // Use this for initialization
    void Start()
    {

    }

    void FixedUpdate()
    {

        // At a 0.02 s fixed step, a speed of 5 turns 0.1 degrees per call.
        transform.Rotate(rotationSpeedX * Time.deltaTime, Time.deltaTime * rotationSpeedY, rotationSpeedZ * Time.deltaTime);

    }
}
