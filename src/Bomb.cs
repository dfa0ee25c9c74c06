/*
 * Drops a bomb under gravity and blows it up a set delay after it lands. Down stores the level row
 * and starts the fall, Update moves it until it reaches ground height 1, and Invoke then calls
 * C_SBomb by name. Only the owning or AI-running client reports targets; every client shows the
 * blast, shakes the camera and destroys the bomb.
 */
using System.Collections.Generic;
using UnityEngine;

public class Bomb : MonoBehaviour
{
    private bool isDown;
    private float velocity;

    private SkillLvTableGenerate skillLvTable;

    private Vector3 pos = Vector3.zero;
    public bool isSelf = true;


    public void Down(SkillLvTableGenerate skillLvTable)
    {
        this.skillLvTable = skillLvTable;

        pos = transform.position;

        isDown = true;
    }


    private void C_SBomb()
    {
        if (isSelf || GameManager.Instance.IsAI)
        {
            string playerId;
            if (isSelf)
            {
                playerId = PlayerManager.GetInstance().PlayerId;
            }
            else
            {
                playerId = PlayerManager.GetInstance().EnemyId;
            }

            List<string> targets = GameManager.Instance.SelectEnemySoldierId(isSelf, transform.position,
                skillLvTable.m_SkillR / 100f);
            NetworkManager.SendMessage(new Dictionary<string, object>()
            {
                {"actionId", "10089"}, {"targetUid", targets}, {"skillLevelID", skillLvTable.m_key},
                {"playerId", playerId}, {"pos", GameManager.Instance.Vector3ToString(transform.position)}
            });
        }

        pos.y = 1.88f;
        GameObject go = GameObjectManager.CreateGameObject("Skill_Res_16001", null);
        go.transform.position = pos;
        GameManager.Instance.ShakeCamera();
        AudioPlayManager.PlaySFX2D("Skill_SD_Bomb_11001", 1f);
        GameObjectManager.Destroy(gameObject);
    }

    void Update()
    {
        if (isDown)
        {
            // Uniform gravity: velocity gains -9.8 a second.
            velocity += -9.8f * Time.deltaTime;
            pos.y += velocity * Time.deltaTime;

            // Landing clamps the height to 1 and clears isDown, so the delay is scheduled once;
            // m_Time is in milliseconds, so 1500 waits 1.5 seconds.
            if (pos.y < 1)
            {
                isDown = false;
                pos.y = 1;
                transform.position = pos;

                //寻找攻击目标
                Invoke("C_SBomb", skillLvTable.m_Time / 1000f);
            }

            transform.position = pos;
        }
    }
}
