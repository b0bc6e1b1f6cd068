using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds 2 to PlayerControls.Range while below 11: 5 goes 7, 9, 11. Bomb arms reach Range-1 tiles,
/// so 11 gives 10 each way.
/// </summary>
public class Pickup_Range : MonoBehaviour
{
    public float RespawnTime = 10f; //delay before pickup respawns
    void OnTriggerEnter(Collider other) //a player first strikes object
    {
        if (other.CompareTag("P1") || other.CompareTag("P2"))  //if P1 or P2
        {
            if (other.CompareTag("P1") || other.CompareTag("P2"))  //if P1 or P2
            {
                //give player range increase, but only if they aren't at the range cap
                if (other.GetComponent<PlayerControls>().Range < 11)
                {
                    other.GetComponent<PlayerControls>().Range += 2;
                }

                else //if range cap is reached
                {
                }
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
