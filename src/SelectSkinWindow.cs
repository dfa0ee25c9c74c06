/*
 * Runs the soldier skin selection window, plus a small Animator driver, SkinAmin. OnOpen wires the
 * buttons and caches the soldier id list from SkinManager. InitSelectSkinUI then loads the chosen
 * soldier's skin dictionary, switches to the Equip tab and rebuilds the 3D preview through
 * SpinWithMouse. The skin rows are a pool of SuitItem components that are hidden and reused on
 * every rebuild. The left and right buttons move the shared CurSoldierID around the list with
 * wrap-around. The replace button either shows a notice or sends a wear request, depending on the
 * current skin's state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SelectSkinWindow : UIWindowBase
{

    /// <summary>
    /// Position of the current soldier in arr. GetIndex sets it when the soldier is chosen outside
    /// this window; the left and right buttons move it.
    /// </summary>
    private int index;

    /// <summary>
    /// Soldier ids, each read with Convert.ToInt32. The left and right handlers index this list, so
    /// OnOpen must have run before they do.
    /// </summary>
    ArrayList arr;

    public static SelectSkinWindow Instance;

    /// <summary>
    /// Skins of the current soldier. It is replaced only when SkinManager has an entry for that
    /// soldier; otherwise the previous dictionary stays in place.
    /// </summary>
    private Dictionary<string , SkinItemData> SkinItemDataDic = new Dictionary<string,SkinItemData>();

    /// <summary>
    /// Pooled rows. The pool only grows. A rebuild reuses entries by position and leaves any
    /// surplus rows hidden.
    /// </summary>
    private List<SuitItem> skinItems = new List<SuitItem>();

    /// <summary>
    /// The highlighted row. SuitItem sets it when a worn skin is initialised or when a row is
    /// clicked.
    /// </summary>
    [HideInInspector]
    public SuitItem CurSuitItem;

    /// <summary>
    /// Current tab. Its int value is compared against each skin's m_SkinType to filter the rows.
    /// </summary>
    public SkinToggleState skinToggleState = SkinToggleState.Equip;

    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Handler for the global CloseWindow event. OnEnable registers it and OnDisable removes it, so
    /// only an enabled window reacts.
    /// </summary>
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (ui, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }
    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    public override void OnOpen()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
        AddOnClickListener("LeftBtn", OnClickLeftBtn);
        AddOnClickListener("RightBtn", OnClickRightBtn);
        AddOnClickListener("EquipBtn", OnClickEquipBtn);
        AddOnClickListener("WeaponBtn", OnClickWeaponBtn);
        AddOnClickListener("ReplaceBtn", OnClickReplaceBtn);
        arr = SkinManager.GetInstance().SoldierSkinDataArr;
        GetText("EquipText").text = GameManager.GetLanguageByString("SelectSkin_0");
        GetText("WeaponText").text = GameManager.GetLanguageByString("SelectSkin_1");
        GetText("ReplaceText").text = GameManager.GetLanguageByString("SelectSkin_2");
    }
    /// <summary>
    /// 初始化选择皮肤界面
    /// </summary>
    /// <param name="soldierId"></param>
    /// <param name="isOutside">切换士兵在外部切换</param>
    public void InitSelectSkinUI(int soldierId,bool isOutside = false)
    {
        // Only an outside switch needs the lookup; the left and right buttons have already set
        // index before calling in.
        if (isOutside)
        {
            GetIndex(soldierId);
        }
        if (SkinManager.GetInstance().SoldierSkinDataDic.ContainsKey(soldierId))
        {
            SkinItemDataDic = SkinManager.GetInstance().SoldierSkinDataDic[soldierId];
        }
        // Every call returns to the Equip tab and rebuilds the rows for the soldier.
        OnClickEquipBtn(new InputUIOnClickEvent());
        // The soldier name and the 3D model are updated only when the preview component exists.
        if (SpinWithMouse.Instance != null)
        {
            var data = DataGenerateManager<SoldierTableGenerate>.GetData(soldierId.ToString());
            GetText("SoldierName").text = GameManager.GetLanguageByString(data.m_NameId);
            SpinWithMouse.Instance.CreateSoldier(soldierId.ToString());
        }
       
    }

    /// <summary>
    /// Linear search. If the id is not in the list, index keeps its previous value.
    /// </summary>
    private void GetIndex(int soldierId)
    {
        for (int i = 0; i < SkinManager.GetInstance().SoldierSkinDataArr.Count; i++)
        {
            if (soldierId == Convert.ToInt32(SkinManager.GetInstance().SoldierSkinDataArr[i]))
            {
                index = i;
                break;
            }
        }
    }/// <summary>
   /// 改变士兵皮肤界面
   /// </summary>
    public void ChangeSoldierSkinItemState()
    {
        // Rebuilds the rows for whichever tab is active, without changing the tab.
        InitSoldierSkinItem((int)skinToggleState);
    }
    /// <summary>
    /// 初始化士兵皮肤界面
    /// </summary>
    /// <param name="skinToggleState"></param>
    private void InitSoldierSkinItem(int skinToggleState)
    {
        // count is the number of matching skins placed so far. With a pool of 3 and 5 matching
        // skins, rows 0–2 are reused and 2 new ones are created. With only 2 matching skins, row 2
        // stays hidden.
        int count = 0;
        HideSoldierSkinItem();
        foreach (var item in SkinItemDataDic)
        {
            if (skinToggleState == DataGenerateManager<SkinTableGenerate>.GetData(item.Value.skinId).m_SkinType)
            {
                if (count + 1 > skinItems.Count)
                {
                    // A new row is cloned from the "SuitItem" template under "Content", and its
                    // scale is reset to one after parenting.
                    GameObject go = GameObjectManager.CreateGameObject(GetGameObject("SuitItem"), GetGameObject("Content"));
                    go.GetComponent<RectTransform>().localScale = Vector3.one;
                    go.GetComponent<SuitItem>().InitSuitItem(item.Value, this);
                    skinItems.Add(go.GetComponent<SuitItem>());
                }
                else
                {
                    skinItems[count].gameObject.SetActive(true);
                    skinItems[count].InitSuitItem(item.Value, this);
                }
                count++;
            }
        }
    }
   /// <summary>
   /// 隐藏士兵皮肤界面
   /// </summary>
    private void HideSoldierSkinItem()
    {
        for (int i = 0; i < skinItems.Count; i++)
        {
            skinItems[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="inputEvent"></param>
    void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true, (ui, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }
    /// <summary>
    /// 选择界面左边按钮点击事件
    /// </summary>
    /// <param name="inputEvent"></param>
    void OnClickLeftBtn(InputUIOnClickEvent inputEvent)
    {
        // Wraps backwards. With 4 soldiers, index 0 becomes 3.
        if (index == 0)
        {
            index = arr.Count - 1;
            SkinManager.GetInstance().CurSoldierID = Convert.ToInt32(arr[index]);
        }
        else
        {
            index--;
            SkinManager.GetInstance().CurSoldierID = Convert.ToInt32(arr[index]);
        }
        InitSelectSkinUI(SkinManager.GetInstance().CurSoldierID);
    }
    /// <summary>
    /// 选择界面右边按钮点击事件
    /// </summary>
    /// <param name="inputEvent"></param>
    void OnClickRightBtn(InputUIOnClickEvent inputEvent)
    {
        // Wraps forwards. With 4 soldiers, index 3 becomes 0.
        if (index == arr.Count - 1)
        {
            index = 0;
            SkinManager.GetInstance().CurSoldierID = Convert.ToInt32(arr[index]);
        }
        else
        {
            index++;
            SkinManager.GetInstance().CurSoldierID = Convert.ToInt32(arr[index]);
        }
        InitSelectSkinUI(SkinManager.GetInstance().CurSoldierID);
    }
    /// <summary>
    /// 装备按钮点击事件
    /// </summary>
    /// <param name="inputEvent"></param>
    void OnClickEquipBtn(InputUIOnClickEvent inputEvent)
    {
        skinToggleState = SkinToggleState.Equip;
        InitSoldierSkinItem((int)skinToggleState);
    }
    /// <summary>
    /// 武器按钮点击事件
    /// </summary>
    /// <param name="inputEvent"></param>
    void OnClickWeaponBtn(InputUIOnClickEvent inputEvent)
    {
        skinToggleState = SkinToggleState.weapon;
        InitSoldierSkinItem((int)skinToggleState);
    }
    /// <summary>
    /// 更换皮肤点击事件
    /// </summary>
    /// <param name="inputEvent"></param>
    void OnClickReplaceBtn(InputUIOnClickEvent inputEvent)
    {
        // Both CurSoldierID and CurSkinId must be keys in the nested dictionaries, or the indexer
        // throws KeyNotFoundException.
        switch (SkinManager.GetInstance().SoldierSkinDataDic[SkinManager.GetInstance().CurSoldierID][SkinManager.GetInstance().CurSkinId].skinWearState)
        {
            case SkinWaerState.NoActive:
                GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_0"));

                break;
            case SkinWaerState.Active:
                // For an owned skin that isn't worn, this only sends action 10163 with the soldier
                // and skin ids; nothing local changes here.
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("actionId", 10163);
                param.Add("soldierId",SkinManager.GetInstance().CurSoldierID );
                param.Add("skinId",SkinManager.GetInstance().CurSkinId );
                NetworkManager.SendMessage(param);
                break;
            case SkinWaerState.AlreadyWorn:
                GUIData.AddNotifyData(GameManager.GetLanguageByString("AddNotify_3"));

                break;
        }
    }
}

/// <summary>
/// Drives the Animator "State" integer. It starts at 2, is set to 10 after 1 second and then every
/// 10 seconds, and EndAnim puts it back to 2.
/// </summary>
public class SkinAmin:MonoBehaviour
{
    Animator m_Animator;

    void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_Animator.SetInteger("State", 2);
        // InvokeRepeating looks the method up by name, so renaming PlayAnim would quietly stop the
        // timer.
        InvokeRepeating("PlayAnim", 1, 10);
    }
    void PlayAnim()
    {
        m_Animator.SetInteger("State", 10);
    }

    public void EndAnim()
    {
        m_Animator.SetInteger("State", 2);
    }
}
