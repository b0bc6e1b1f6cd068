using UnityEngine;

/// <summary>
/// Removes an explosion tile 0.5 s after it spawns.
/// </summary>
public class DestroySelf : MonoBehaviour
{
    void Start()
    {
        //destroy explosion ~0.5 seconds
        Invoke("SelfDestruct", 0.5f);
    }
    /// <summary>
    /// Invoked by name, so renaming this breaks the timer.
    /// </summary>
    void SelfDestruct()
    {
        //destroy explosion
        Destroy(gameObject);
    }
}
