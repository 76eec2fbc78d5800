using UnityEngine;

/// <summary>
/// Holds the game's state: paused until the first tap, then the score until the game is over.
/// </summary>
public class GameManager : MonoBehaviour
{
    public Transform tapIcon;

    public bool FirstTapDone { get; set; }
    public bool GamePaused { get; private set; }
    public bool GameOver { get; set; }
    public int Score { get; set; }

    // Use this for initialization
    void Start()
    {
        // The game waits for the first tap with time frozen, so nothing moves.
        GamePaused = true;
        Time.timeScale = 0.0f;
    }

    public void destroyTapIcon()
    {
        Destroy(tapIcon.gameObject);
    }

    public void resumeGame()
    {
        GamePaused = false;
        Time.timeScale = 1.0f;
    }
}
