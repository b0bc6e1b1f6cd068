using UnityEngine;

public class EscapeToQuit : MonoBehaviour //allow players to quit the game from the menu
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Quit does nothing in the editor; the log shows the key was read.
            Application.Quit();
            Debug.Log("Game has quit");
        }
    }
}
