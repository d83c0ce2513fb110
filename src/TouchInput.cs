/*
 * Turns the first touch into engine commands while the menu is hidden. A touch released before
 * holdTime fires up the engine, and a touch held at least holdTime brakes on every frame it moves
 * or stays. Example with holdTime 0.3: a 0.2-second tap fires once, and a 0.5-second hold brakes
 * from 0.3 on and never fires.
 */
using UnityEngine;
using UnityEngine.UI;

public class TouchInput : MonoBehaviour
{
    public SteamEngine Engine;
    float startTime;
    public ParticleSystem breakParticleSystem;
    public GameObject menuPanel;
    public float holdTime;
    public Sounds sounds;
    public AudioSource breakingSrc;

    // Start is called before the first frame update
    void Start()
    {
        // Clears the game-over flag at scene start so SteamEngine runs again.
        GameOver.Instance.gameOver = false;
        breakingSrc = sounds.breakingsrc;
    }

    // Update is called once per frame
    void Update()
    {
        if (!menuPanel.activeInHierarchy && Input.touchCount > 0)
        {
            switch (Input.GetTouch(0).phase)
            {
                case TouchPhase.Began:
                    startTime = Time.time;

                    // Looping keeps the brake sound, started by Sounds.Breaking, running for the
                    // whole hold.
                    if (!breakingSrc.loop)
                    {
                        breakingSrc.loop = true;
                    }

                    break;

                case TouchPhase.Moved:
                    if ((Time.time - startTime) >= holdTime)
                    {
                        Engine.Break();
                    }
                    if (!breakingSrc.loop)
                    {
                        breakingSrc.loop = true;
                    }
                    break;

                case TouchPhase.Stationary:
                    if ((Time.time - startTime) >= holdTime)
                    {
                        Engine.Break();
                    }
                    if (!breakingSrc.loop)
                    {
                        breakingSrc.loop = true;
                    }
                    break;

                case TouchPhase.Ended:
                    if ((Time.time - startTime) < holdTime)
                    {
                        Engine.FireUp();
                    }
                    if (breakingSrc.loop)
                    {
                        breakingSrc.loop = false;
                    }
                    // Sound and particles are stopped here because Engine.Break stops its
                    // particles only while it is being called.
                    breakingSrc.Stop();
                    breakParticleSystem.Stop();
                    break;

                // Cancel stops braking like Ended but never fires.
                case TouchPhase.Canceled:
                    breakingSrc.loop = false;
                    breakingSrc.Stop();
                    breakParticleSystem.Stop();
                    break;
            }
        }
    }
}
