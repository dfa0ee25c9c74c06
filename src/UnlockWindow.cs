/*
 * Shows newly unlocked soldiers and skills. OnOpen wires the close button and sets the title. Each
 * UpUnlockItem call reveals the matching box and clones a soldier or skill template into it, and
 * the clone's UnlockItem fills itself from the key. Closing by the button or by the global
 * CloseWindow event destroys the window once the close completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UnlockWindow : UIWindowBase
{
    public delegate void UnlockEvent();
    public static UnlockWindow Instance;
    public static UnlockEvent unlockEvent;
    public static IList activateData;
    void Awake()
    {
        Instance = this;
    }

    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
    }

    private void OnEnable()
    {
        GlobalEvent.AddEvent((UIEventType.CloseWindow), Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent((UIEventType.CloseWindow), Close2Window);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    public override void OnOpen()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
        GetText("TitleText").text = GameManager.GetLanguageByString("Unlock_0");
    }

    /// <summary>
    /// activateType is compared with the Soldier value of SkillToggleState, and any other value
    /// takes the skill branch.
    /// </summary>
    public void UpUnlockItem(string activateId, int activateType)//激活类型  v0兵种；1技能
    {
        if (activateType == (int)SkillToggleState.Soldier)
        {
            GetGameObject("UnlockCorpsBox").SetActive(true);
            GameObject corpsItem = GameObjectManager.CreateGameObject(GetGameObject("SoldierIconBG"), GetGameObject("UnlockCorpsBox1"));
            corpsItem.GetComponent<RectTransform>().localScale = Vector3.one;
            // The scale is first reset to one and then set to 0.6 on the same transform, so 0.6 is
            // what remains. Skill entries use 0.8 in the same way.
            corpsItem.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            corpsItem.GetComponent<UnlockItem>().InitUI(activateId, activateType);
        }
        else
        {
            GetGameObject("UnlockSkillsBox").SetActive(true);
            GameObject skillItem = GameObjectManager.CreateGameObject(GetGameObject("SkillIconBG"), GetGameObject("UnlockSkillsBox1"));
            skillItem.GetComponent<RectTransform>().localScale = Vector3.one;
            skillItem.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            skillItem.GetComponent<UnlockItem>().InitUI(activateId, activateType);
        }

    }
    void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true, delegate (UIWindowBase UI, object[] objs)
        {
            UIManager.DestroyUI(this);
        });
        // The close is requested first, and destruction happens in its callback. During guide
        // stage three, closing also fires the home window's upDan event. If the guide window
        // exists, it is restored, reloads the soldier upgrade guide and moves to step 2 of stage
        // three.
        if (PlayerManager.GetInstance().GuiState == GuideState.three)
        {
            // The null-conditional call skips the event when no handler is attached, but
            // HomeWindow.Instance itself must exist.
            HomeWindow.Instance.upDanEvent?.Invoke();
            if (GuideWindow.Instance != null)
            {
                GuideWindow.Instance.Restore();
                GuideWindow.Instance.initUpgradeSoldierGuideEventArray();
                GuideWindow.Instance.Next(2, GuideState.three);
            }
        }
    }
}
