/*
 * Controls a summoned unit that lives for a set time: Init schedules its removal, Attack turns it
 * toward a target and starts the attack animation, and EndAttack sets the animator back to State 0
 * and hides both effect objects. When the time runs out, DestroySelf drops its Id from
 * GameManager's BaoNuWaWaDic and then destroys the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaoNuWaWa : MonoBehaviour
{
    [HideInInspector]
    public string Id;
    [SerializeField]
    Animator m_Animator;

    [SerializeField]
    GameObject ObjPSL;
    [SerializeField]
    GameObject ObjPSR;

    public void Init(float time)
    {
        Invoke("DestroySelf", time);
    }

    private void DestroySelf()
    {
        if (GameManager.Instance.BaoNuWaWaDic.ContainsKey(Id))
        {
            GameManager.Instance.BaoNuWaWaDic.Remove(Id);
        }
        Destroy(this.gameObject);
    }


    public void Attack(Unit unit)
    {
        this.transform.LookAt(unit.transform);
        // Keeps only the yaw, so LookAt toward a target at a different height does not tilt the
        // model.
        transform.eulerAngles = new Vector3(0, this.transform.eulerAngles.y, 0);
        m_Animator.SetInteger("State", 0);
        m_Animator.SetInteger("State", 1);
    }
    public void EndAttack()
    {
        m_Animator.SetInteger("State", 0);
        ObjPSL.SetActive(false);
        ObjPSR.SetActive(false);
    }

    private void PSL()
    {
        ObjPSL.SetActive(true);
        ObjPSR.SetActive(false);
        AudioPlayManager.PlaySFX2D("暴怒娃娃单次攻击",1f);
    }

    private void PSR()
    {
        ObjPSL.SetActive(false);
        ObjPSR.SetActive(true);
        AudioPlayManager.PlaySFX2D("暴怒娃娃单次攻击",1f);
    }
}
