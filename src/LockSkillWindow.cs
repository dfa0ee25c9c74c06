/*
 * Displays the unlock prompt for a skill or other entry. Awake publishes the static Instance, and
 * while active the window listens for the global CloseWindow event to close and destroy itself.
 * InitUI stores the key and toggle, and for any toggle other than Soldier it fills the skill
 * visuals and the first unlock parameter. Start wires three buttons and their localized texts.
 * LogOutGameBtn sends a request built from the stored key and toggle, and the other two buttons
 * only close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LockSkillWindow : UIWindowBase
{
    private static LockSkillWindow m_Instance;

    public static LockSkillWindow Instance { get => m_Instance; set => m_Instance = value; }
    /// <summary>
    /// Both values come from InitUI and are read later by OnLogOutGameBtn, so InitUI must run
    /// before that button is used.
    /// </summary>
    private string m_key;
    private int m_toggle;

    [SerializeField]
    private Image soldierIcon;
    [SerializeField]
    private Text soldierName;
    [SerializeField]
    private Image skillIconBG;
    [SerializeField]
    private Image skillIcon;
    [SerializeField]
    private Text skillName;

    private SoldierTableGenerate soldierTable;
    private SkillTableGenerate skillTable;

    private void Awake()
    {
        m_Instance = this;
    }

    void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (UI, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }

    #region 事件
    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps the close handler attached only while
    /// the window is active.
    /// </summary>
    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }
    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }
    #endregion

    public void InitUI(string key,int toggle)
    {
        m_key = key;
        m_toggle = toggle;
        // With the Soldier toggle only the key and toggle are kept and no visuals are set.
        if (toggle != (int)SkillToggleState.Soldier)
        {
            skillTable = DataGenerateManager<SkillTableGenerate>.GetData(key);
            skillIconBG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_SkillBG_" + skillTable.m_SkillBG);
            skillIcon.sprite = ResManager.GetItemAtlas().GetSprite(skillTable.m_Icon);
            skillName.text = GameManager.GetLanguageByString(skillTable.m_NameId);
            // NumText shows the first unlock parameter; m_UnlockParam needs at least one element.
            GetText("NumText").text = skillTable.m_UnlockParam[0].ToString();
        }
        
    }
    
    /// <summary>
    /// Start runs once per component lifetime, so the listeners are added only once.
    /// </summary>
    private void Start()
    {
        AddOnClickListener("LogOutLoginBtn", OnLogOutLoginBtn);
        AddOnClickListener("LogOutGameBtn", OnLogOutGameBtn);
        AddOnClickListener("CancelBtn", OnClickCancelBtn);


        GetText("LogOutLoginText").text = GameManager.GetLanguageByString("LockSkill_0");
        GetText("LogOutGameText").text = GameManager.GetLanguageByString("LockSkill_1");
        GetText("ContentText").text = GameManager.GetLanguageByString("LockSkill_2");

    }

    private void OnClickCancelBtn(InputUIOnClickEvent inputEvent)
    {
        
        OnClickCloseBtn(new InputUIOnClickEvent());
    }

    private void OnLogOutLoginBtn(InputUIOnClickEvent inputEvent)
    {
        
        OnClickCloseBtn(new InputUIOnClickEvent());
    }

    /// <summary>
    /// The window stays open after sending; it closes through the CloseWindow event or one of the
    /// close buttons.
    /// </summary>
    private void OnLogOutGameBtn(InputUIOnClickEvent inputEvent)
    {
        
        Dictionary<string, object> message = new Dictionary<string, object>();
        message.Add("actionId", "10179");
        message.Add("toggleType", m_toggle);
        message.Add("activateId", m_key);
        message.Add("activateType", 3);
        NetworkManager.SendMessage(message);
    }

    public void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        
        UIManager.CloseUIWindow(this, true, (UI, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }

    private void Update()
    {

    }
}
