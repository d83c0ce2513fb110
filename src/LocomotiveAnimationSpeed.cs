/*
 * Each frame, sets the locomotive and wagon animation speeds to the engine's speed divided by ten.
 */
using UnityEngine;

public class LocomotiveAnimationSpeed : MonoBehaviour
{
    public SteamEngine Engine;
    public Animator Animator;
    public Animator WagonAnimator;

    void Start()
    {
    }

    void LateUpdate () 
    {
        Animator.speed = Engine.speed / 10;
        WagonAnimator.speed = Engine.speed / 10;
    }
}
