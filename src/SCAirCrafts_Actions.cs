/*
 * Sets Animator bool parameters, one public method per parameter name; each method only sets its
 * flag to true, and none clears it.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class SCAirCrafts_Actions : MonoBehaviour {
    Animator animator;

    void Awake()
    {
        animator = GetComponent<Animator>();
    }

    public void Dead1()
    {
        animator.SetBool("Dead1", true);
    }
   
    public void Dead2()
    {
        animator.SetBool("Dead2", true);
    }

    public void TakeOff()
    {
        animator.SetBool("TakeOff", true);
    }

    public void Idle()
    {
        animator.SetBool("Idle", true);
    }

    public void Flight()
    {
        animator.SetBool("Flight", true);
    }
}
