/*
 * Drives a skill preview scene. Each button handler loads one skill's SkillLvTableGenerate row by
 * id, stores it with its release type and calls ReleaseSkill. Create-type skills spawn
 * Particles[0] and buff SoldierObj right away, and direct skills buff and pick targets
 * immediately. Choose-type skills create GameManager's ReleaseSkillObj, and Update applies them
 * where the player later presses on a SkillRelease collider. SkillLvTable and ReleaseType are
 * shared between the handlers and Update, so the last button pressed decides what a later press
 * applies.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 技能预览UI层
/// </summary>
public class SkillPreviewUI : MonoBehaviour
{
    public GameObject SoldierObj;
    /// <summary>
    /// Effect prefabs are picked by index: 0 for create releases, 5 for the OMyGod button and 8 for
    /// the HaLiLuYa button, so the list needs at least nine entries for all buttons to work.
    /// </summary>
    public List<GameObject> Particles = new List<GameObject>();
    //创造的地方
    private Vector3 StartPos = new Vector3(0f, 1f, -3f);
    /// <summary>
    /// Id of the last selected skill row; empty until a button is pressed.
    /// </summary>
    private string SkillLvId = "";
    /// <summary>
    /// Row for the last pressed button. Update reads it, so it must be set before ReleaseSkillObj
    /// exists.
    /// </summary>
    SkillLvTableGenerate SkillLvTable;
    private SkillReleaseType ReleaseType;

    // Start is called before the first frame update
    void Start()
    {
        ResourceManager.m_gameLoadType = ResLoadLocation.Resource;
        ResourcesConfigManager.Initialize();
    }

    // Update is called once per frame
    void Update()
    {
        // GetMouseButton is true on every frame the button is held, so a pending choose-release is
        // applied on the first held frame that hits a SkillRelease collider.
        if (Input.GetMouseButton(0))
        {
            if (GameManager.Instance.ReleaseSkillObj == null)
                return;

            // When GameManager.CheckUiObject reports true, the press is ignored and the pending
            // skill stays.
            if (GameManager.Instance.CheckUiObject())
                return;

            RaycastHit[] hits = GameManager.Instance.RaycastAll();
            foreach (RaycastHit hitInfo in hits)
            {
                if (hitInfo.transform.CompareTag("SkillRelease"))
                {
                    // The hit point becomes the centre for area skills; the buff goes on
                    // SoldierObj, not on the targets.
                    SkillSelectSoldier(SkillLvTable, hitInfo.point);
                    if (!SkillLvTable.m_BuffId.Equals("0"))
                    {
                        SoldierObj.GetComponent<Unit>().AddBuff(SkillLvTable.m_BuffId,SkillLvTable.m_key,10);
                    }
                    // Destroying and clearing ReleaseSkillObj ends the pending release. The null
                    // check above then skips later frames, and ReleaseSkill may create a new
                    // object.
                    Destroy(GameManager.Instance.ReleaseSkillObj);
                    GameManager.Instance.ReleaseSkillObj = null;
                }
            }
        }
    }

    /// <summary>
    /// 预览子爆击按钮
    /// </summary>
    public void OnClickZiBaoJiBtn()
    {
        SkillLvId = "10101";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 预览冰冻按钮
    /// </summary>
    public void OnClickBingDongBtn()
    {
        SkillLvId = "10201";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 预览复制按钮
    /// </summary>
    public void OnClickFuLuBtnn()
    {
        SkillLvId = "10301";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 预览魅惑按钮
    /// </summary>
    public void OnClickMeiHuoBtn()
    {
        SkillLvId = "10401";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 预览控瞎按钮
    /// </summary>
    public void OnClickKongXiaBtn()
    {
        SkillLvId = "10501";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 预览对自己按钮
    /// </summary>
    public void OnClickOMyGodBtn()
    {
        // This button also spawns Particles[5] at StartPos, in addition to whatever its release
        // type does.
        GameObject s1 = Instantiate(Particles[5]);
        s1.transform.position = StartPos;

        SkillLvId = "10601";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 预览抽蛋按钮
    /// </summary>
    public void OnClickChouDanBtn()
    {

        SkillLvId = "10701";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 预览雷击按钮
    /// </summary>
    public void OnClickLeiJiBtn()
    {

        SkillLvId = "10801";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        ReleaseSkill();
    }

    /// <summary>
    /// 哈里路亚
    /// </summary>
    public void OnClickHaLiLuYaBtn()
    {
        SkillLvId = "10901";
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillLvId);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;

        // The effect copies the soldier's scale, is parented to the soldier and sits at its
        // origin. The soldier then takes 10 damage before the release runs.
        GameObject p = Instantiate(Particles[8]);
        p.transform.localScale = SoldierObj.transform.localScale;
        p.transform.parent = SoldierObj.transform;
        p.transform.localPosition = Vector3.zero;
        SoldierObj.GetComponent<Unit>().Damage(10);         //自杀
        ReleaseSkill();
    }

    //释放技能参数
    private void ReleaseSkill()
    {
        // A release type that is not listed does nothing.
        switch (ReleaseType)
        {
            case SkillReleaseType.None:
                break;
            case SkillReleaseType.CreateRelease:         //技能影响（创建时释放，直接作用于自己的技能）
                GameObject s1 = Instantiate(Particles[0]);
                s1.transform.position = StartPos;
                // AddBuff is skipped when m_BuffId is the string "0"; the 10 is passed as
                // AddBuff's third argument.
                if (!SkillLvTable.m_BuffId.Equals("0"))
                    SoldierObj.GetComponent<Unit>().AddBuff(SkillLvTable.m_BuffId, SkillLvTable.m_key, 10);
                break;
            case SkillReleaseType.DirectRelease:         //技能影响
                if (!SkillLvTable.m_BuffId.Equals("0"))
                    SoldierObj.GetComponent<Unit>().AddBuff(SkillLvTable.m_BuffId, SkillLvTable.m_key, 10);
                // No point is passed, so area skills are centred on the default Vector3 (0, 0, 0).
                SkillSelectSoldier(SkillLvTable);
                break;
            case SkillReleaseType.ChooseRelease:   //选择释放（显示选择区域影响，点击屏幕释放技能）
                // Only one pending release object exists at a time. Pressing another choose button
                // meanwhile still replaces SkillLvTable, which Update then uses.
                if (GameManager.Instance.ReleaseSkillObj != null)
                    return;
                GameManager.Instance.CreateReleaseSkillObj();
                break;
        }
    }

    /// <summary>
    /// 技能客户端影响
    /// </summary>
    /// <param name="skillLvTable"></param>
    /// <param name="point"></param>
    void SkillSelectSoldier(SkillLvTableGenerate skillLvTable, Vector3 point = new Vector3())
    {
        // The skill type comes from the parameter, while the count and radius below are read from
        // the SkillLvTable field; each shown caller passes that field, so they match.
        SkillType skillType = (SkillType)skillLvTable.m_SkillGroup;
        // Skill types not listed leave the switch with no effect.
        switch (skillType)
        {
            case SkillType.BingDongle:
                //随机目标
                string[] num = SkillLvTable.m_Num.Split('_');
                // m_Num has the form "min_max". Random.Range with ints excludes its upper bound,
                // so the +1 makes it inclusive: "2_4" yields 2, 3 or 4. A value without "_" throws
                // on num[1].
                int attackNum = UnityEngine.Random.Range(int.Parse(num[0]), int.Parse(num[1]) + 1);

                // m_SkillR is divided by 100, so 250 becomes a radius of 2.5.
                GameManager.Instance.SelectEnemySoldierId(true, point, SkillLvTable.m_SkillR / 100f, attackNum);
                return;
            case SkillType.FuLu:
            case SkillType.MeiHuo:
            case SkillType.KongHe:
                //随机目标
                string[] num1 = SkillLvTable.m_Num.Split('_');
                int attackNum1 = UnityEngine.Random.Range(int.Parse(num1[0]), int.Parse(num1[1]) + 1);

                // These types use the overload without a point and choose only a count.
                GameManager.Instance.SelectEnemySoldierId(true, attackNum1);
                return;
            case SkillType.ChouDan:
            case SkillType.LeiJi:
                //范围影响
                GameManager.Instance.SelectEnemySoldierId(true, point, SkillLvTable.m_SkillR / 100f, SkillLvTable.m_AttackNum);
                return;
        }
    }
}
