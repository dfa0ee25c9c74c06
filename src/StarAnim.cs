/*
 * Enables the Animator after a random delay of 0 to 2 seconds, so stars spawned at the same moment
 * start their animation out of step.
 */
using System;
using UnityEngine;

public class StarAnim : MonoBehaviour
{
    [SerializeField]
    Animator animator;

    void Start()
    {
        Invoke("PlayAnim",UnityEngine.Random.Range(0f, 2f));
    }

    void PlayAnim() {
        animator.enabled = true;
    }
}
