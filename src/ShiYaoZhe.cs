/*
 * Moves a summoned unit either to the player's flag or after a chosen soldier, and then onto that
 * soldier's head. Init and RunSoldier aim it through MoveToFlag and set IsRun, and Update advances
 * it each frame. When the trigger meets the chased soldier, JumpSoldier parents the unit to the
 * soldier's HeadTF and IsJump moves it in local space to the head origin. If that soldier is gone,
 * the object destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShiYaoZhe : MonoBehaviour
{
    [SerializeField]
    Animator m_Animator;

    [HideInInspector]
    public string Id;
    [HideInInspector]
    public SkillLvTableGenerate SkillLvTable;

    /// <summary>
    /// The target and unit direction are shared by the run and jump phases; during the jump, both
    /// are in the head's local space.
    /// </summary>
    Vector3 m_EndPos = Vector3.zero;
    Vector3 m_Dic = Vector3.zero;
    Unit SoldierUnit;
    float speed;

    bool IsRun;
    bool IsJump;

    bool MoveToSoldier;

    public void Init(float time)
    {
        MoveToFlag(PlayerManager.GetInstance().FlagPos);
        IsRun = true;
        m_Animator.SetInteger("State", 2);
    }

    public void RunSoldier(Unit unit)
    {
        SoldierUnit = unit;
        MoveToFlag(unit.transform.position);
        // The chase speed covers the starting distance in two seconds, so a soldier 10 units away
        // gives 5 units per second. It is not updated later.
        speed = (this.transform.position - unit.transform.position).magnitude / 2f;
        IsRun = true;
        m_Animator.SetInteger("State", 2);
        if (SoldierUnit == null)
        {
            Destroy(this.gameObject);
            return;
        }
        MoveToSoldier = true;
    }

    private void JumpSoldier()
    {
        this.transform.parent = SoldierUnit.HeadTF;
        MoveToHand(Vector3.zero);
        // The speed is set so that the local offset to the head origin is covered in half a
        // second.
        speed = (this.transform.localPosition - Vector3.zero).magnitude / 0.5f;
        IsJump = true;
        m_Animator.SetInteger("State", 2);
    }

    private void DestroySelf()
    {
        if (GameManager.Instance.ShiYaoZheDic.ContainsKey(Id))
        {
            GameManager.Instance.ShiYaoZheDic.Remove(Id);
        }
        Destroy(this.gameObject);
    }

    private void Update()
    {
        if (ClearingWindow.Instance != null)
            return;

        if (IsRun)
        {
            if (SoldierUnit == null)
            {
                if ((transform.position - m_EndPos).magnitude > 0.25f)
                {
                    // m_WalkSpeed is divided by 100, so a table value of 300 moves 3 units per
                    // second.
                    transform.position += m_Dic * (float)SkillLvTable.m_WalkSpeed / 100f * Time.deltaTime;
                }
                else
                {
                    IsRun = false;
                    m_Animator.SetInteger("State", 1);
                }
            }
            else
            {
                // The direction is recomputed each frame to follow the soldier, and there is no
                // distance stop here; only the trigger ends the chase.
                MoveToFlag(SoldierUnit.transform.position);
                transform.position += m_Dic * speed * Time.deltaTime;
            }
        }

        if (IsJump)
        {
            if (SoldierUnit != null)
            {
                if ((transform.localPosition - m_EndPos).magnitude > 0.25f)
                {
                    transform.localPosition += m_Dic * speed * Time.deltaTime;
                }
                else
                {
                    IsJump = false;
                    m_Animator.SetInteger("State", 1);
                }
            }
            else
            {
                IsJump = false;
                m_Animator.SetInteger("State", 1);
                Destroy(this.gameObject);
            }
        }


        if (MoveToSoldier == true && SoldierUnit == null)
        {
            Destroy(this.gameObject);
        }
    }

    private void MoveToFlag(Vector3 endPos)
    {
        m_EndPos = endPos;
        // Using the current height keeps the movement horizontal.
        m_EndPos.y = this.transform.position.y;
        m_Dic = (m_EndPos - this.transform.position).normalized;
        this.transform.eulerAngles = Vector3.up * GetRotateAngle(m_EndPos - this.transform.position);
    }

    private void MoveToHand(Vector3 endPos)
    {
        m_EndPos = endPos;
        m_Dic = (m_EndPos - this.transform.localPosition).normalized;
        this.transform.localEulerAngles = Vector3.up * GetRotateAngle(m_EndPos - this.transform.localPosition);
    }

    private float GetRotateAngle(Vector3 vector)
    {
        // Negating the signed angle from the vector to forward gives the yaw that faces the
        // vector; for example, a vector along +X gives 90.
        return -Vector3.SignedAngle(vector.normalized, Vector3.forward, Vector3.up);
    }


    private void OnTriggerEnter(Collider other)
    {
        if (!(other.CompareTag("Soldier")))
            return;

        // Only the chased soldier, matched by UUID and only while running, starts the jump.
        if(SoldierUnit != null && IsRun == true)
        {
            if (other.GetComponent<Unit>().SoldierInfo.UUID.Equals(SoldierUnit.SoldierInfo.UUID))
            {
                IsRun = false;
                JumpSoldier();
            }
        }
    }
}
