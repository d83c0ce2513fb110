using UnityEngine;

/// <summary>
/// Ends the round when the engine explodes or the timer runs out; TouchInput clears it when a scene
/// starts.
/// </summary>
public class GameOver : MonoBehaviour
{
    public static GameOver Instance;
    public bool gameOver;

    private void Awake()
    {
        Instance = this;
    }

    public void Explode()
    {
        gameOver = true;
    }

    public void TimeOut()
    {
        gameOver = true;
    }
}
