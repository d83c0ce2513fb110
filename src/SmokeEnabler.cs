/*
 * Shows smoke and the fire image while the engine has any temperature, and hides both once it is
 * exactly zero, which SteamEngine's cool-down reaches because it clamps at 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmokeEnabler : MonoBehaviour
{
    public ParticleSystem particleSys;
    public SteamEngine Engine;
    public Image fire;

    void Start()
    {
        particleSys.Stop();
    }

    void Update()
    {
        if (particleSys.isStopped)
        {
            if ( Engine.curTemp > 0)
            {
                particleSys.Play();
                fire.color = new Color(fire.color.r, fire.color.g, fire.color.b, 255);
            }
        }
        else
        {
            if (Engine.curTemp == 0)
            {
                particleSys.Stop();
                fire.color = new Color(fire.color.r, fire.color.g, fire.color.b, 0);
            }
        }
    }
}
