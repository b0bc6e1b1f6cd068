using UnityEngine;

public class GameOver : MonoBehaviour
{
    public PlayerControls P1, P2; //get player controller of both players
    bool gameOver; //fade to the menu only once
    
    void Start()
    {
        
    }

    void Update()
    {
        // Either player losing control ends the round, including both in the same frame.
        if (!gameOver && (!P1.ctrlEnabledGlobal || !P2.ctrlEnabledGlobal)) //if either player is dead
        {
            gameOver = true;
            StartCoroutine(FadeToScene.FadeTo("Menu")); //fade out to the menu
        }
    }
}
