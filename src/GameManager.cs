using System.Collections;
using UnityEngine;

/// <summary>
/// Starts the Game scene: builds the board through the BoardManager on the same object, and holds
/// the shared speed and the pause state.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager instance = null;

    // Moves are per-frame amounts, scaled by deltaTime × universalSpeed to stay per frame at 60 fps.
    public float universalSpeed = 60f;
    public bool paused = false;

    void Awake()
    {
        instance = this;
        GetComponent<BoardManager>().SetupScene(0);
    }

    /// <summary>
    /// A short hit-stop: time stands still for 0.05 s of real time, then runs again unless the
    /// game was paused meanwhile.
    /// </summary>
    public void QuickPause()
    {
        StartCoroutine(QuickPauseDelay());
    }

    IEnumerator QuickPauseDelay()
    {
        Time.timeScale = 0;
        yield return new WaitForSecondsRealtime(0.05f);
        if (!paused)
            Time.timeScale = 1;
    }
}
