/*
 * Makes a unit fly off in a knockback arc. Start sets the unit's HP to zero, starts the roll
 * animation, spawns a half-second effect and picks a random horizontal direction. Update then
 * moves the unit each frame with simulated gravity. Once the upward speed reaches zero, the unit
 * is sent to the soldier pool and this component is removed.
 */
using UnityEngine;
using DG.Tweening;
public class FanGunBa : MonoBehaviour
{
    [HideInInspector]
    public bool isSelf = false;
    // Use this for initialization
    void Start()
    {
        dir = GetDir();
        gameObject.GetComponent<Animator>().SetInteger("State", (int)SoldierState.Roll);
        transform.GetComponent<Unit>().SoldierInfo.CurHp = 0;

        GameObject fxObjR = GameObjectManager.CreateGameObject("Skill_Res_22001");
        fxObjR.transform.position = this.transform.position;
        Destroy(fxObjR, 0.5f);
    }

    private float horizontalSpeed = 20f;
    private float verticalSpeed = 30f;
    private Vector3 dir = Vector3.zero;
    Vector3 pos = Vector3.zero;
    // Update is called once per frame
    void Update()
    {
        // All movement pauses while the clearing window exists.
        if (ClearingWindow.Instance != null)
            return;
        if (verticalSpeed <= 0)
        {
            SoldierPoolManager.Instance.EnqueuePoolUnit(transform.GetComponent<Unit>());
            Destroy(transform.GetComponent<FanGunBa>());
        }

        pos = this.transform.position;
        // Starting at 30 and losing 9.8 per second, the vertical speed reaches zero after about
        // 3.06 seconds, so the flight ends at the top of the arc.
        verticalSpeed += -9.8f * Time.deltaTime;
        pos += dir * horizontalSpeed * Time.deltaTime;
        pos.y += verticalSpeed * Time.deltaTime;
        this.transform.position = pos;
    }

    private Vector3 GetDir()
    {
        Vector3 dir = Vector3.zero;
        float angle;

        // The angle is in the XZ plane, and its range depends on both the player's group and
        // isSelf.
        if (PlayerManager.GetInstance().IsGroupOne)
        {
            if(isSelf == false)
            {
                angle = Random.Range(20f, 160f);
            }else
            {
                angle = Random.Range(160f, 340f);
            }
           
        }else 
            if(isSelf == false)
            {
                angle = Random.Range(160f, 340f);
            }else
            {
                angle = Random.Range(20f, 160f);
            }
        dir.x = Mathf.Cos(angle * Mathf.Deg2Rad);
        dir.y = 0;
        dir.z = Mathf.Sin(angle * Mathf.Deg2Rad);

        return dir;
    }


}
