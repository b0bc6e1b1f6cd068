using UnityEngine;

public class GameOver : MonoBehaviour
{
    public PlayerControls P1, P2; //get player controller of both players
    
    void Start()
    {
        
    }

    void Update()
    {

    }
}
