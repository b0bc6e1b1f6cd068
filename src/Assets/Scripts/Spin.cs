/*
 * Turns its object steadily about its own forward axis every frame.
 */
using UnityEngine;

public class Spin : MonoBehaviour
{
    public float rotateSpeedPerSecond = 360;

    void Update()
    {
        // Scaling by deltaTime keeps the speed frame-rate independent; 360 gives one turn per
        // second.
        transform.Rotate(Vector3.forward * rotateSpeedPerSecond * Time.deltaTime);
    }
}
