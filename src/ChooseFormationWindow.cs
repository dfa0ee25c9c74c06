/*
 * Lists the soldiers or skills that can still be added to the current group and lets the player
 * pick one. ChooseSoldierOrSkill opens the window and, in the open callback, stores the id being
 * replaced and fills the list through SoldierOrSkill, which also keeps the type and group targets
 * that Choose and ShowInfo use later. Choose writes the pick into the group, removes the replaced
 * id from the group data, and closes and destroys the window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChooseFormationWindow : UIWindowBase
{
    private static ChooseFormationWindow m_Instance;

    public static ChooseFormationWindow Instance
    {
        get { return m_Instance; }
    }

    void Awake()
    {
        m_Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true,
            (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
    }

    void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    /// <summary>
    /// Target widgets passed in by ChooseSoldierOrSkill; Choose uses only the one matching Type.
    /// </summary>
    private SoldierGroup SoldierGroup;

    private SkillGroup SkillGroup;

    private FormationType Type;

    /// <summary>
    /// Id being replaced; an empty string means there is nothing to remove from the group data.
    /// </summary>
    private string OldId;

    /// <summary>
    /// Creates one ChooseItem per table row, named by the row key, under "Content" from the "Item"
    /// template. A skill is listed when its m_JionWar is 1, it is active in SkillDataManager, its
    /// fixed-skill value is Select, and the current group does not already hold it; soldiers follow
    /// the same rules without the fixed-skill test.
    /// </summary>
    private void SoldierOrSkill(FormationType type, SoldierGroup soldierGroup, SkillGroup skillGroup)
    {
        Type = type;
        SoldierGroup = soldierGroup;
        SkillGroup = skillGroup;
        // Group data is keyed by the current group number as a string.
        string GroupNumber = LoginWindow.Instance.CurGroupNumber.ToString();
        if (type == FormationType.Skill)
        {
            foreach (var data in DataGenerateManager<SkillTableGenerate>.GetAllData())
            {
                if (data.Value.m_JionWar.Equals(1))
                {
                    if (SkillDataManager.GetInstance().GetSoldierDicisActiveData(data.Key, (int)SkillToggleState.Skill).Equals(1))
                    {
                        if (FixedSkillType.Select.Equals((FixedSkillType)data.Value.m_FixedSkill))
                        {
                            // A group with no entry yet holds nothing, so every otherwise eligible
                            // skill is listed.
                            if (!GroupDataManager.GetInstance().SkillDic.ContainsKey(GroupNumber) ||
                                !GroupDataManager.GetInstance().SkillDic[GroupNumber].Contains(data.Key))
                            {
                                GameObject item = Instantiate(GetGameObject("Item"),
                                    GetRectTransform("Content"));
                                item.name = data.Key;
                                item.GetComponent<RectTransform>().localScale = Vector3.one;
                                item.GetComponent<ChooseItem>().Init(data.Value);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            foreach (var data in DataGenerateManager<SoldierTableGenerate>.GetAllData())
            {
                if (data.Value.m_JoinWar.Equals(1))
                {
                    if (SkillDataManager.GetInstance().GetSoldierDicisActiveData(data.Key, (int)SkillToggleState.Soldier).Equals(1))
                    {
                        if (!GroupDataManager.GetInstance().SoldierDic.ContainsKey(GroupNumber) ||
                            !GroupDataManager.GetInstance().SoldierDic[GroupNumber].Contains(data.Key))
                        {
                            GameObject item = Instantiate(GetGameObject("Item"),
                                GetRectTransform("Content"));
                            item.name = data.Key;
                            item.GetComponent<RectTransform>().localScale = Vector3.one;
                            item.GetComponent<ChooseItem>().Init(data.Value);
                        }
                    }
                }
            }
        }
    }

    public static void ChooseSoldierOrSkill(FormationType type, SoldierGroup soldierGroup = null,
        SkillGroup skillGroup = null, string curId = "")
    {
        UIManager.OpenUIWindow("ChooseFormationWindow", (a, b) =>
        {
            Instance.OldId = curId;
            Instance.SoldierOrSkill(type, soldierGroup, skillGroup);
            // After 0.1 s the guide, if one is open, moves on a step.
            GameManager.DelayedFunc(0.1f, args => {
                
                if (GuideWindow.Instance != null)
                {
                    GuideWindow.Instance.Next(2, GuideState.one, -1);
                }
            });
        });
    }

    public override void OnOpen()
    {
        InitEvent();
    }

    private void InitEvent()
    {
        AddOnClickListener("CloseBtn", e =>
        {
            UIManager.CloseUIWindow(this, true,
                (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
        });
    }

    public void ShowInfo(string id)
    {
        FormationTipsWindow.ShowSoldierTips(id, SoldierGroup);
    }

    public void Choose(string id)
    {
        if (Type == FormationType.Skill)
        {
            SkillGroup.SetInfo(id);
            // Removing OldId runs after SetInfo; an empty OldId skips the removal.
            if (!OldId.Equals(""))
            {
                GroupDataManager.GetInstance().RemoveSkill(LoginWindow.Instance.CurGroupNumber.ToString(), OldId);
            }
        }
        else
        {
            SoldierGroup.SetInfo(id);
            if (!OldId.Equals(""))
            {
                GroupDataManager.GetInstance().RemoveSoldier(LoginWindow.Instance.CurGroupNumber.ToString(), OldId);
            }
            // Only the soldier path hides the guide's talk and advances it.
            if(GuideWindow.Instance!=null)
            {
                GuideWindow.Instance.HideTalk();
                GuideWindow.Instance.Next(2, GuideState.one, -1);
            }
        }

        // Every pick closes and destroys the window, so the list is rebuilt on the next open.
        UIManager.CloseUIWindow(this, true,
            (UIWindowBase UI, object[] objs) => { UIManager.DestroyUI(this); });
        
    }

    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Like EnterAnim, this starts the base exit animation as its own coroutine and ends at the end
    /// of the frame.
    /// </summary>
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
}
