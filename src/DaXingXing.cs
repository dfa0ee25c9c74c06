/*
 * Drives a summoned unit's animation and effects for a limited lifetime. Awake plays the entrance
 * sound and sets animator State 2, Attack plays a hit sound and sets State 1, and EndAttack sets
 * State 0. Init schedules DestroySelf, which drops its Id from GameManager's DaXingXingDic and
 * destroys the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class DaXingXing : MonoBehaviour
{

    [HideInInspector]
    public string Id;
    [HideInInspector]
    public bool IsSelf;

    [SerializeField]
    Animator m_Animator;
    [SerializeField]
    ParticleSystem PS;

    [SerializeField]
    GameObject meshObj;

    Vector3 pos = Vector3.zero;
    float speed;

    private void Awake()
    {
        AudioPlayManager.PlaySFX2D("大猩猩出场",1f);
        m_Animator.SetInteger("State", 2);
    }

    public void Init(float time)
    {
        Invoke("DestroySelf", time);
    }

    private void DestroySelf()
    {
        if (GameManager.Instance.DaXingXingDic.ContainsKey(Id))
        {
            GameManager.Instance.DaXingXingDic.Remove(Id);
        }
        Destroy(this.gameObject);
    }

    private void PlayPS()
    {
        if (PS)
        {
            // Stopping first makes the particle system restart from the beginning even if it is
            // still playing.
            PS.Stop();
            PS.Play();
        }
    }

    private void DiaoLuo()
    {
        meshObj.SetActive(true);
    }

    public void EndAttack()
    {
        m_Animator.SetInteger("State", 0);
    }

    public void Attack()
    {
        AudioPlayManager.PlaySFX2D("大猩猩击飞",1f);
        m_Animator.SetInteger("State", 1);
    }

    private void Update()
    {

    }


    private void OnTriggerEnter(Collider other)
    {
       
    }
}
