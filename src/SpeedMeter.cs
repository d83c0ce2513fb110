/*
 * Each LateUpdate turns the pointer to the angle that curve gives for the engine's speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeedMeter : MonoBehaviour
{
    public SteamEngine Engine;
    public Image pointer;
    public AnimationCurve curve;

    void LateUpdate()
    {
        pointer.transform.rotation = Quaternion.Euler(0, 0, curve.Evaluate(Engine.speed));
    }
}
