using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Escape reloads "GameScene" from scratch, restarting play.
    /// </summary>
    void Update() //escape to load the game scene
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SceneManager.LoadScene("GameScene");
        }
    }
}
