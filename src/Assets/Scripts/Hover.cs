using UnityEngine;

public class Hover : MonoBehaviour
{
    public float HoverLength = 0.05f; //default hover distance length

    void Update()
    {
        //get transform position, comparing it to a ping-pong of time with a length (multiply time to slow it)
        transform.position = new Vector3(transform.position.x, Mathf.PingPong(Time.time * 0.1f, HoverLength) + .75f, //add .75f to the y so doesn't go below default pos
            transform.position.z);
    }
}
