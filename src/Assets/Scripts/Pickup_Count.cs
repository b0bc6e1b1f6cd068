using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Adds one bomb per touch and clears OutOfBombs so the player can charge again.
/// </summary>
public class Pickup_Count : MonoBehaviour //give player another bomb
{
    public float RespawnTime = 10f; //delay before pickup respawns
    void OnTriggerEnter(Collider other) //a player first strikes object
    {
        if (other.CompareTag("P1") || other.CompareTag("P2"))  //if P1 or P2
        {
            // The touching object must carry PlayerControls.
            other.GetComponent<PlayerControls>().bombCount++; //add bomb
            other.GetComponent<PlayerControls>().OutOfBombs = false; //not out of bombs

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
