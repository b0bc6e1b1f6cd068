using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cuts timeToCalibrate by 0.25 s per pickup while above 0.25: 1.0 goes 0.75, 0.5, 0.25, then
/// stays.
/// </summary>
public class Pickup_Calibrate : MonoBehaviour //pickup to reduce delay time on player's calibration
{
    public float RespawnTime = 10f; //delay before pickup respawns
    void OnTriggerEnter(Collider other) //a player first strikes object
    {
        if (other.CompareTag("P1") || other.CompareTag("P2"))  //if P1 or P2
        {
            //reduce player's calibration time, but only if it is above the minimum
            if (other.GetComponent<PlayerControls>().timeToCalibrate > 0.25f)
            {
                other.GetComponent<PlayerControls>().timeToCalibrate -= 0.25f;
            }

            else //if minimum is reached
            {
            }


            //disable collider and renderer
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<MeshRenderer>().enabled = false;

            StartCoroutine(Respawn());
        }
    }
    //after a delay, respawn object
    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(RespawnTime); //delay

        GetComponent<BoxCollider>().enabled = true; //enable collider and renderer
        GetComponent<MeshRenderer>().enabled = true;
    }
}
