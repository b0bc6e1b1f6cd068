using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Detonates when an "Explosion" trigger touches it, or when its owner releases the prime button
/// while this bomb is in the owner's PrimedBombs list.
/// </summary>
public class Bomb : MonoBehaviour
{
    public GameObject explosionPrefab; //explosion effect

    public LayerMask levelMask; //get map mask to prevent explosion passing through walls

    private bool exploded; //only explode once

    public int Range; //range of explosion blast

    public float ExplosionDelay; //how big is delay between each explosion space

    public string Owner; //player tag for who the bomb belongs to

    private bool primed; //bomb is affected by other's explosion

    public PlayerControls PCtrl; //player's control script (of player who places bomb)

    public string SignalTag; //get tag of signal object (so primer doesn't affect own bomb)

    private ParticleSystem primer; //get particle system

    private ParticleSystem.EmissionModule primerEmit; //get emission module on particle

    void Start()
    {
        primer = GetComponentInChildren<ParticleSystem>(); //get the particle system in children
        // The emission module is a handle onto the particle system, so setting rateOverTime on
        // this stored copy changes the live emission; Start must run before any trigger or
        // Explode.
        primerEmit = primer.emission; //get emission module of particle
    }

    public void Explode()
    {
        Debug.Log("Bomb start detonation");
        primerEmit.rateOverTime = 0; //reset emission rate

        Instantiate(explosionPrefab, transform.position, Quaternion.identity); //spawn explosion in middle

        //instiantate explosion in each direction
        StartCoroutine(CreateExplosions(Vector3.forward));
        StartCoroutine(CreateExplosions(Vector3.right));
        StartCoroutine(CreateExplosions(Vector3.back));
        StartCoroutine(CreateExplosions(Vector3.left));

        // Hidden and made untouchable rather than destroyed at once, so the arm coroutines started
        // above keep running until the delayed Destroy.
        GetComponent<MeshRenderer>().enabled = false; //disable renderer
        GetComponent<SphereCollider>().enabled = false; //disable collider

        // PrimerExpanse walks PrimedBombs backwards while calling Explode, so removing this entry
        // does not shift the bombs it has yet to visit.
        if (PCtrl.PrimedBombs.Contains(this)) //if this bomb is within primer list
        {
            PCtrl.PrimedBombs.Remove(this); //remove this bomb from primer list
        }

        // Outlives the longest arm: with Range 5 and delay 0.1 the tiles spawn at 0, 0.1, 0.2 and
        // 0.3 s, and the bomb goes at 0.5 s.
        Destroy(gameObject, Range * ExplosionDelay); //remove gameobject after delay

        //give back bomb to player
        PCtrl.bombCount++;
        PCtrl.OutOfBombs = false;

        Debug.Log("Bomb end detonation");
    }

    /// <summary>
    /// Spawns tiles at distances 1 to Range-1 along direction, one per ExplosionDelay, so Range 3
    /// reaches two tiles beyond the centre.
    /// </summary>
    private IEnumerator CreateExplosions(Vector3 direction)
    {
        for (int i = 1; i < Range; i++) //start distance at 1, go till finished distance, then instantiate explosion
        {
            RaycastHit hit; //set raycast hit variable

            //get mapmask and length to max distance of explosion
            Physics.Raycast(transform.position + new Vector3(0, .5f, 0), direction, out hit, i, levelMask);

            if (!hit.collider) //if raycast doesn't hit the level
            {
                //instantitate explosion in correct direction
                Instantiate(explosionPrefab, transform.position + (i * direction), 
                    explosionPrefab.transform.rotation);
            }

            else
            {
                break; //break the for loop, end coroutine
            }

            yield return new WaitForSeconds(ExplosionDelay); //repeat this every X seconds
        }
    }

    /// <summary>
    /// Both checks run on every enter, independently of each other.
    /// </summary>
    private void OnTriggerEnter(Collider other) //if trigger raycast hits an explosion that isn't happening within the bomb
    {
        if (!exploded && other.CompareTag("Explosion"))
        {
            Explode(); //explode
        }

        // Entering the owner's signal object queues this bomb for the owner's next prime release.
        if (!exploded && other.CompareTag(SignalTag)) //if not exploded, and are using other's transition
        {
            primed = true; //this bomb is primed
            PCtrl.PrimedBombs.Add(this); //add this bomb to primer list

            primerEmit.rateOverTime = 1000; //particle system emission rate
        }
    }

    private void OnTriggerExit(Collider other) //player left from inside transition
    {
        if (!exploded && other.CompareTag(SignalTag))
        {
            PCtrl.PrimedBombs.Remove(this); //remove this bomb from the list of primed bombs
            primerEmit.rateOverTime = 0; //reset particle emission rate
        }
    }
}
