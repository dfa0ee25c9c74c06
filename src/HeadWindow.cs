/*
 * Shows and edits the player's profile settings: name, head icon, head frame and emoji pack, each
 * in its own panel that replaces SettingBody while open. ShowHead opens the window, and its open
 * callback subscribes PlayerSettingData and sends request 10019. That handler builds the
 * selectable lists, records each current choice in an Old/Cur pair and shows the active pack's
 * emojis. SelectHeadItem clicks move only the Cur reference: a panel's close button puts Cur back
 * to Old, while confirming sends request 10021 with all three ids. ChangePhizData then resyncs
 * every pair from PlayerManager, and each server-reply handler removes its own subscription, so
 * each request registers its handler again just before sending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class HeadWindow : UIWindowBase
{
    /// <summary>
    /// Set in Awake to the most recently awakened window; ShowHead's open callback reads it, so it
    /// must already point at the opened window when that callback runs.
    /// </summary>
    private static HeadWindow m_Instance;
    public static HeadWindow Instance
    {
        get
        {
            return m_Instance;
        }
    }

    /// <summary>
    /// In each Old/Cur pair, Old is the committed choice (set on load and after a confirm reply)
    /// and Cur is the pending one moved by item clicks. The close handlers restore Cur to Old, and
    /// the Check object marks the pending item.
    /// </summary>
    [HideInInspector] public SelectHeadItem OldSelectHeadItem;
    [HideInInspector] public SelectHeadItem CurSelectHeadItem;
    [HideInInspector] public SelectHeadItem OldSelectHeadKuangItem;
    [HideInInspector] public SelectHeadItem CurSelectHeadKuangItem;
    [HideInInspector] public SelectPhizItem OldSelectPhizItem;
    [HideInInspector] public SelectPhizItem CurSelectPhizItem;

    /// <summary>
    /// Keyed by table key for heads and emoji packs and by backpack item id for frames. They are
    /// filled with Dictionary.Add, so a duplicate key, or a second PlayerSettingData run on the
    /// same window, throws ArgumentException.
    /// </summary>
    [HideInInspector] private Dictionary<string, SelectHeadItem> SelectHeadItems = new Dictionary<string, SelectHeadItem>();
    [HideInInspector] private Dictionary<string, SelectHeadItem> SelectHeadKuangItems = new Dictionary<string, SelectHeadItem>();
    [HideInInspector] private Dictionary<string, SelectPhizItem> SelectPhizItems = new Dictionary<string, SelectPhizItem>();

    /// <summary>
    /// Templates cloned for the lists: OriginalHeadItem serves both the head and frame lists,
    /// OriginalSelectItem the emoji pack list, and OriginalShowItem the emoji previews.
    /// </summary>
    [SerializeField] private GameObject OriginalHeadItem;
    [SerializeField] private GameObject OriginalSelectItem;
    [SerializeField] private GameObject OriginalShowItem;

    private void Awake()
    {
        m_Instance = this;
    }

    /// <summary>
    /// Reacts to the global CloseWindow event with the same close-then-destroy sequence as
    /// CloseBtn.
    /// </summary>
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (UI, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }

    /// <summary>
    /// Subscribed only while enabled, so a disabled window ignores CloseWindow broadcasts.
    /// </summary>
    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }

    /// <summary>
    /// A server-reply handler stays subscribed until its reply arrives, because it removes itself
    /// only then. Removing all three here stops a late reply from calling into a destroyed window.
    /// </summary>
    private void OnDestroy()
    {
        GlobalEvent.RemoveEvent("PlayerSettingData", PlayerSettingData);
        GlobalEvent.RemoveEvent("ChangeNameData", ChangeNameData);
        GlobalEvent.RemoveEvent("ChangePhizData", ChangePhizData);
    }

    /// <summary>
    /// Subscribes before sending so the handler is in place when the 10019 reply is raised;
    /// PlayerSettingData unsubscribes itself on first delivery.
    /// </summary>
    private void GetPlayerSettingData()
    {
        GlobalEvent.AddEvent("PlayerSettingData", PlayerSettingData);
        NetworkManager.SendMessage(new Dictionary<string, object>
            {
                { "actionId", "10019" }
            });
    }

    /// <summary>
    /// Data is requested only in the open callback, so the lists are built after UIManager has
    /// produced the window.
    /// </summary>
    public static void ShowHead()
    {
        UIManager.OpenUIWindow("HeadWindow", (a, b) =>
        {
            m_Instance.GetPlayerSettingData();
        });
    }

    /// <summary>
    /// Registers listeners, then fills every static label from the language table. Head_6 is shared
    /// by all four confirm buttons and Head_8 by both "use" labels.
    /// </summary>
    public override void OnOpen()
    {
        InitEvent();
        GetText("STitle").text = GameManager.GetLanguageByString("Head_0");
        GetText("HeadText").text = GameManager.GetLanguageByString("Head_1");
        GetText("PhizText").text = GameManager.GetLanguageByString("Head_2");
        GetText("HeadKuangText").text = GameManager.GetLanguageByString("Head_3");

        GetText("NTitle").text = GameManager.GetLanguageByString("Head_4");
        GetText("Placeholder").text = GameManager.GetLanguageByString("Head_5");
        GetText("NConfirmText").text = GameManager.GetLanguageByString("Head_6");

        GetText("HTitle").text = GameManager.GetLanguageByString("Head_7");
        GetText("HUseText").text = GameManager.GetLanguageByString("Head_8");
        GetText("HConfirmText").text = GameManager.GetLanguageByString("Head_6");

        GetText("PTitle").text = GameManager.GetLanguageByString("Head_9");
        GetText("PConfirmText").text = GameManager.GetLanguageByString("Head_6");

        GetText("HKTitle").text = GameManager.GetLanguageByString("Head_10");
        GetText("HKUseText").text = GameManager.GetLanguageByString("Head_8");
        GetText("HKConfirmText").text = GameManager.GetLanguageByString("Head_6");
    }

    private void InitEvent()
    {
        AddOnClickListener("CloseBtn", (e) =>
        {
            UIManager.CloseUIWindow(this, true, (UI, objs) =>
            {
                UIManager.DestroyUI(this);
            });
        });

        AddOnClickListener("NameBtn", OnClickNameBtn);
        AddOnClickListener("HeadBtn", OnClickHeadBtn);
        AddOnClickListener("HeadKuangBtn", OnClickHeadKuangBtn);
        AddOnClickListener("PhizBtn", OnClickPhizBtn);
        // Every edit of the name input passes through InputTextChanged, including text written by
        // code.
        GetInputField("SearchIDInput").onValueChange.AddListener(InputTextChanged);

        AddOnClickListener("CloseNameBodyBtn", OnClickCloseNameBodyBtn);
        AddOnClickListener("ConfirmName", OnClickConfirmName);

        AddOnClickListener("CloseHeadBodyBtn", OnClickCloseHeadBodyBtn);
        AddOnClickListener("ConfirmHead", OnClickConfirmHead);

        AddOnClickListener("CloseHeadKuangBodyBtn", OnClickCloseHeadKuangBodyBtn);
        AddOnClickListener("ConfirmHeadKuang", OnClickConfirmHeadKuang);

        AddOnClickListener("ClosePhizBodyBtn", OnClickClosePhizBodyBtn);
        AddOnClickListener("ConfirmPhiz", OnClickConfirmPhiz);
    }

    /// <summary>
    /// Reply to 10019. It builds the emoji pack list first, then heads, then frames, then the
    /// preview of the current pack. The current pack is selected only after its list exists, which
    /// is why that block follows the emoji loop.
    /// </summary>
    private void PlayerSettingData(params object[] args)
    {
        GlobalEvent.RemoveEvent("PlayerSettingData", PlayerSettingData);
        // Only a non-empty args proceeds. The data itself is read from PlayerManager and
        // BackpackManager rather than from args.
        if (args.Length > 0)
        {
            if (!(args[0] is InputNetworkMessageEvent))
            {
                Debug.LogError("Data_10020 数据 message转换失败");
            }

            // 表情
            List<string> Phizs = new List<string>();
            // PhizGroup holds objects, so each is turned into a string with ToString before it is
            // matched against table keys.
            foreach (object obj in PlayerManager.GetInstance().PhizGroup)
            {
                Phizs.Add(obj.ToString());
            }
            var datas = DataGenerateManager<PhizGroupTableGenerate>.GetAllData();
            foreach (var data in datas)
            {
                // The emoji row is looked up with the group's key, so each group's icon comes from
                // the PhizTableGenerate row that shares that key.
                PhizTableGenerate PhizTable = DataGenerateManager<PhizTableGenerate>.GetData(data.Key);
                GameObject go = GameObject.Instantiate(OriginalSelectItem, GetRectTransform("SelectPhizContent"));
                go.name = data.Value.m_key;
                // Forces unit scale regardless of the template's own scale, because the clone
                // takes local values from the template.
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                SelectPhizItem item = go.GetComponent<SelectPhizItem>();
                item.Icon.sprite = ResManager.GetEmotionAtlas().GetSprite(PhizTable.m_Icon);
                item.Init(data.Value);
                // IsUnlock is set in both branches, so it never depends on what the template
                // carried.
                if (Phizs.Contains(data.Value.m_key))
                {
                    item.IsUnlock = true;
                }
                else
                {
                    item.IsUnlock = false;
                }
                SelectPhizItems.Add(data.Value.m_key, item);
                go.SetActive(true);
            }

            // 头像
            string curHeadId = PlayerManager.GetInstance().HeadId;
            HeadTableGenerate curHeadTable = DataGenerateManager<HeadTableGenerate>.GetData(curHeadId);
            // The S_HeadIcon header image is the source the head and frame panels copy from when
            // they open.
            GetImage("S_HeadIcon").sprite = ResManager.GetHeadIconAtlas().GetSprite(curHeadTable.m_Icon);
            var heads = DataGenerateManager<HeadTableGenerate>.GetAllData();
            foreach (var head in heads)
            {
                GameObject go = GameObject.Instantiate(OriginalHeadItem, GetRectTransform("HeadBodyContent"));
                go.name = head.Value.m_key;
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                go.SetActive(true);
                SelectHeadItem item = go.GetComponent<SelectHeadItem>();
                item.Init(head.Value);
                // Only the row whose key equals HeadId becomes both Cur and Old and shows Check.
                // If no row matches, both stay null.
                if (head.Value.m_key.Equals(curHeadId))
                {
                    CurSelectHeadItem = go.GetComponent<SelectHeadItem>();
                    OldSelectHeadItem = CurSelectHeadItem;
                    CurSelectHeadItem.Check.SetActive(true);
                }
                SelectHeadItems.Add(head.Value.m_key, item);
            }

            // 头像框
            string curHeadKuangId = PlayerManager.GetInstance().HeadKuangId;
            ItemTableGenerate curHeadKuangTable = DataGenerateManager<ItemTableGenerate>.GetData(curHeadKuangId);
            GetImage("S_HeadKuang").sprite = ResManager.GetSpecAtlas().GetSprite(curHeadKuangTable.m_Icon);
            // Frames list only the ids the backpack reports, unlike heads, which list every table
            // row. The backpack id keys the dictionary and is looked up in ItemTableGenerate for
            // the icon.
            List<string> HeadKuangs = BackpackManager.GetInstance().GetHeadKuang();
            foreach (var data in HeadKuangs)
            {
                ItemTableGenerate ItemTable = DataGenerateManager<ItemTableGenerate>.GetData(data);
                GameObject go = GameObject.Instantiate(OriginalHeadItem, GetRectTransform("HeadKuangBodyContent"));
                go.name = ItemTable.m_key;
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                go.SetActive(true);
                SelectHeadItem item = go.GetComponent<SelectHeadItem>();
                item.Init(ItemTable);
                // If the worn frame is not in the backpack list, CurSelectHeadKuangItem stays
                // null, which is why the frame close and confirm paths test it before use.
                if (data.Equals(curHeadKuangId))
                {
                    CurSelectHeadKuangItem = go.GetComponent<SelectHeadItem>();
                    OldSelectHeadKuangItem = CurSelectHeadKuangItem;
                    CurSelectHeadKuangItem.Check.SetActive(true);
                }
                SelectHeadKuangItems.Add(data, item);
            }

            // 适用装扮
            string curPhizGroupId = PlayerManager.GetInstance().PhizGroupId;
            PhizGroupTableGenerate curPhizGroupTable = DataGenerateManager<PhizGroupTableGenerate>.GetData(curPhizGroupId);
            PhizTableGenerate curPhizTable = DataGenerateManager<PhizTableGenerate>.GetData(curPhizGroupTable.m_key);

            // Guarded because PhizGroupId may not match any generated pack entry; in that case
            // both emoji pack references stay null.
            if (SelectPhizItems.ContainsKey(curPhizGroupId))
            {
                CurSelectPhizItem = SelectPhizItems[curPhizGroupId];
                OldSelectPhizItem = CurSelectPhizItem;
                CurSelectPhizItem.Check.SetActive(true);
            }

            // m_Phizs lists the member emoji ids of the current pack. Each one becomes a
            // display-only preview with no dictionary entry.
            foreach (string phizId in curPhizGroupTable.m_Phizs)
            {
                PhizTableGenerate PhizTable = DataGenerateManager<PhizTableGenerate>.GetData(phizId);
                GameObject go = GameObject.Instantiate(OriginalShowItem, GetRectTransform("ShowPhizContent"));
                go.name = phizId;
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                ShowPhizItem item = go.GetComponent<ShowPhizItem>();
                item.Icon.sprite = ResManager.GetEmotionAtlas().GetSprite(PhizTable.m_Icon);
                go.SetActive(true);
            }

            GetText("NameText").text = PlayerManager.GetInstance().Name;
            GetText("UserIdText").text = "用户ID：" + PlayerManager.GetInstance().PlayerId;
        }
    }

    /// <summary>
    /// Reply to 10027: reads the updated name from PlayerManager rather than args, then returns
    /// from the name panel to SettingBody.
    /// </summary>
    private void ChangeNameData(params object[] args)
    {
        GlobalEvent.RemoveEvent("ChangeNameData", ChangeNameData);
        if (args.Length > 0)
        {
            GetText("NameText").text = PlayerManager.GetInstance().Name;
            GetGameObject("SettingBody").SetActive(true);
            GetGameObject("NameBody").SetActive(false);
        }
    }

    /// <summary>
    /// Shared reply handler for request 10021 from all three confirm buttons. It therefore
    /// refreshes the emoji pack, head and frame together and closes every panel, whichever one was
    /// open.
    /// </summary>
    private void ChangePhizData(params object[] args)
    {
        GlobalEvent.RemoveEvent("ChangePhizData", ChangePhizData);
        if (args.Length > 0)
        {
            // 更改表情
            string curPhizGroupId = PlayerManager.GetInstance().PhizGroupId;
            PhizGroupTableGenerate curPhizGroupTable = DataGenerateManager<PhizGroupTableGenerate>.GetData(curPhizGroupId);
            // Both markers are cleared first, because after a confirm the pending Cur can differ
            // from Old. For example, with Old = pack A, Cur = pack B and the server now reporting
            // B, A and B are unchecked, then B becomes both Cur and Old and is checked.
            if (CurSelectPhizItem && SelectPhizItems.ContainsKey(curPhizGroupId))
            {
                CurSelectPhizItem.Check.SetActive(false);
                OldSelectPhizItem.Check.SetActive(false);
                CurSelectPhizItem = SelectPhizItems[curPhizGroupId];
                OldSelectPhizItem = CurSelectPhizItem;
                CurSelectPhizItem.Check.SetActive(true);
            }
            // Object.Destroy takes effect after the current frame, so the old previews remain
            // children until then. The new previews are added only after this loop has finished
            // enumerating.
            foreach (object item in GetRectTransform("ShowPhizContent"))
            {
                UnityEngine.Object.Destroy(((Transform)item).gameObject);
            }
            foreach (string phizId in curPhizGroupTable.m_Phizs)
            {
                PhizTableGenerate PhizTable = DataGenerateManager<PhizTableGenerate>.GetData(phizId);
                GameObject go = GameObject.Instantiate(OriginalShowItem, GetRectTransform("ShowPhizContent"));
                go.name = phizId;
                go.GetComponent<RectTransform>().localScale = Vector3.one;
                ShowPhizItem item = go.GetComponent<ShowPhizItem>();
                item.Icon.sprite = ResManager.GetEmotionAtlas().GetSprite(PhizTable.m_Icon);
                go.SetActive(true);
            }

            // 更改头像
            string curHeadId = PlayerManager.GetInstance().HeadId;
            HeadTableGenerate curHeadTable = DataGenerateManager<HeadTableGenerate>.GetData(curHeadId);
            GetImage("S_HeadIcon").sprite = ResManager.GetHeadIconAtlas().GetSprite(curHeadTable.m_Icon);
            // Same resync as the emoji pack block, keyed by the HeadId the server now reports.
            if (CurSelectHeadItem && SelectHeadItems.ContainsKey(curHeadId))
            {
                CurSelectHeadItem.Check.SetActive(false);
                OldSelectHeadItem.Check.SetActive(false);
                CurSelectHeadItem = SelectHeadItems[curHeadId];
                OldSelectHeadItem = CurSelectHeadItem;
                OldSelectHeadItem.Check.SetActive(true);
            }

            // 更改头像框
            string curHeadKuangId = PlayerManager.GetInstance().HeadKuangId;
            ItemTableGenerate curHeadKuangTable = DataGenerateManager<ItemTableGenerate>.GetData(curHeadKuangId);
            GetImage("S_HeadKuang").sprite = ResManager.GetSpecAtlas().GetSprite(curHeadKuangTable.m_Icon);
            // Guarded as in the frame close handler, since the frame pair can be null.
            if (CurSelectHeadKuangItem && SelectHeadKuangItems.ContainsKey(curHeadKuangId))
            {
                CurSelectHeadKuangItem.Check.SetActive(false);
                OldSelectHeadKuangItem.Check.SetActive(false);
                CurSelectHeadKuangItem = SelectHeadKuangItems[curHeadKuangId];
                OldSelectHeadKuangItem = CurSelectHeadKuangItem;
                OldSelectHeadKuangItem.Check.SetActive(true);
            }

            // Returns to SettingBody and hides all three picker panels, because the reply does not
            // say which panel sent the request.
            GetGameObject("SettingBody").SetActive(true);
            GetGameObject("PhizBody").SetActive(false);
            GetGameObject("HeadBody").SetActive(false);
            GetGameObject("HeadKuangBody").SetActive(false);
        }
    }

    /// <summary>
    /// Unlocks an emoji pack in place with a white tint and IsUnlock = true; unknown ids are
    /// ignored.
    /// </summary>
    public void ChangeEmotionState(string emotionGroupId)
    {
        if (SelectPhizItems.ContainsKey(emotionGroupId))
        {
            SelectPhizItems[emotionGroupId].Icon.color = Color.white;
            SelectPhizItems[emotionGroupId].IsUnlock = true;
        }
    }

    /// <summary>
    /// Prefills the input with the displayed name so editing starts from it.
    /// </summary>
    private void OnClickNameBtn(InputUIOnClickEvent e)
    {
        GetInputField("SearchIDInput").text = GetText("NameText").text;
        GetGameObject("NameBody").SetActive(true);
        GetGameObject("SettingBody").SetActive(false);
    }

    /// <summary>
    /// Copies the header's icon and frame into the head panel preview. SelectHeadItem clicks then
    /// replace only H_HeadIcon.
    /// </summary>
    private void OnClickHeadBtn(InputUIOnClickEvent e)
    {
        GetImage("H_HeadIcon").sprite = GetImage("S_HeadIcon").sprite;
        GetImage("H_HeadKuang").sprite = GetImage("S_HeadKuang").sprite;
        GetGameObject("HeadBody").SetActive(true);
        GetGameObject("SettingBody").SetActive(false);
    }

    /// <summary>
    /// Same copy for the frame panel; item clicks there replace only HK_HeadKuang.
    /// </summary>
    private void OnClickHeadKuangBtn(InputUIOnClickEvent e)
    {
        GetImage("HK_HeadIcon").sprite = GetImage("S_HeadIcon").sprite;
        GetImage("HK_HeadKuang").sprite = GetImage("S_HeadKuang").sprite;
        GetGameObject("HeadKuangBody").SetActive(true);
        GetGameObject("SettingBody").SetActive(false);
    }

    private void OnClickPhizBtn(InputUIOnClickEvent e)
    {
        GetGameObject("PhizBody").SetActive(true);
        GetGameObject("SettingBody").SetActive(false);
    }

    /// <summary>
    /// Masks the first listed filter word found in the text, replacing every occurrence of it with
    /// one asterisk per character. For example, with the filter word "abc", the text "xabcx"
    /// becomes "x***x".
    /// </summary>
    private void InputTextChanged(string text)
    {
        int wordLength = 0;
        string replaceString = "";
        foreach (string str in FilteManager.filter_word)
        {
            if (text.Contains(str))
            {
                wordLength = str.Length;
                replaceString = "";
                for (int i = 0; i < wordLength; i++)
                {
                    replaceString += "*";
                }
                replaceString = text.Replace(str, replaceString);
                GetInputField("SearchIDInput").text = replaceString;
                break;
            }
        }
    }

    private void OnClickCloseNameBodyBtn(InputUIOnClickEvent e)
    {
        GetGameObject("SettingBody").SetActive(true);
        GetGameObject("NameBody").SetActive(false);
    }

    private void OnClickConfirmName(InputUIOnClickEvent e)
    {
        // Rejects empty names and any name containing an asterisk, which covers text masked by
        // InputTextChanged. The message box callback does nothing.
        if (GetInputField("SearchIDInput").text.Equals("") || GetInputField("SearchIDInput").text.Contains("*"))
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_28"), (object[] args) =>
            {
                return;
            });
            return;
        }
        // Registered just before sending, because ChangeNameData unsubscribes itself when the
        // reply arrives.
        GlobalEvent.AddEvent("ChangeNameData", ChangeNameData);
        NetworkManager.SendMessage(new Dictionary<string, object>
            {
                { "actionId", "10027" },
                { "name", GetInputField("SearchIDInput").text }
            });
    }

    /// <summary>
    /// Cancels a pending head choice by unmarking Cur, marking Old again and making Cur equal Old.
    /// Both must be non-null, that is, the player's HeadId matched a table row.
    /// </summary>
    private void OnClickCloseHeadBodyBtn(InputUIOnClickEvent e)
    {
        GetGameObject("SettingBody").SetActive(true);
        GetGameObject("HeadBody").SetActive(false);
        CurSelectHeadItem.Check.SetActive(false);
        OldSelectHeadItem.Check.SetActive(true);
        CurSelectHeadItem = OldSelectHeadItem;
    }

    private void OnClickConfirmHead(InputUIOnClickEvent e)
    {
        // Every confirm sends all three ids together, so the current emoji pack selection must be
        // set as well as the head; with no frame selected the player's current frame is sent.
        GlobalEvent.AddEvent("ChangePhizData", ChangePhizData);
        NetworkManager.SendMessage(new Dictionary<string, object>
            {
                { "actionId", "10021" },
                { "phizId", CurSelectPhizItem.PhizTable.m_key },
                { "headId", CurSelectHeadItem.HeadTable.m_key },
                { "headFrame", CurSelectHeadKuangItem ? CurSelectHeadKuangItem.ItemTable.m_key : PlayerManager.GetInstance().HeadKuangId }
            });
    }

    /// <summary>
    /// Clears only the head panel's preview icon and leaves all selection state unchanged.
    /// </summary>
    public void UpdateHeadBodyData()
    {
        GetImage("H_HeadIcon").sprite = null;
    }

    /// <summary>
    /// Same revert as the head panel, but guarded, since the frame pair is null when the worn frame
    /// is not among the backpack frames.
    /// </summary>
    private void OnClickCloseHeadKuangBodyBtn(InputUIOnClickEvent e)
    {
        GetGameObject("SettingBody").SetActive(true);
        GetGameObject("HeadKuangBody").SetActive(false);
        if (CurSelectHeadKuangItem)
        {
            CurSelectHeadKuangItem.Check.SetActive(false);
            OldSelectHeadKuangItem.Check.SetActive(true);
            CurSelectHeadKuangItem = OldSelectHeadKuangItem;
        }
    }

    /// <summary>
    /// Sends the same 10021 request as the head confirm, so the server always receives the full set
    /// of current picks.
    /// </summary>
    private void OnClickConfirmHeadKuang(InputUIOnClickEvent e)
    {
        GlobalEvent.AddEvent("ChangePhizData", ChangePhizData);
        NetworkManager.SendMessage(new Dictionary<string, object>
            {
                { "actionId", "10021" },
                { "phizId", CurSelectPhizItem.PhizTable.m_key },
                { "headId", CurSelectHeadItem.HeadTable.m_key },
                { "headFrame", CurSelectHeadKuangItem ? CurSelectHeadKuangItem.ItemTable.m_key : PlayerManager.GetInstance().HeadKuangId }
            });
    }

    /// <summary>
    /// Reverts the emoji pack choice, then rebuilds the previews for the restored pack in case item
    /// clicks changed what was shown.
    /// </summary>
    private void OnClickClosePhizBodyBtn(InputUIOnClickEvent e)
    {
        GetGameObject("SettingBody").SetActive(true);
        GetGameObject("PhizBody").SetActive(false);
        CurSelectPhizItem.Check.SetActive(false);
        OldSelectPhizItem.Check.SetActive(true);
        CurSelectPhizItem = OldSelectPhizItem;
        // The group is looked up with the item's PhizTable.m_key used as a PhizGroupTableGenerate
        // key.
        PhizGroupTableGenerate curPhizGroupTable = DataGenerateManager<PhizGroupTableGenerate>.GetData(CurSelectPhizItem.PhizTable.m_key);
        foreach (object item in GetRectTransform("ShowPhizContent"))
        {
            UnityEngine.Object.Destroy(((Transform)item).gameObject);
        }
        foreach (string phizId in curPhizGroupTable.m_Phizs)
        {
            PhizTableGenerate PhizTable = DataGenerateManager<PhizTableGenerate>.GetData(phizId);
            GameObject go = GameObject.Instantiate(OriginalShowItem, GetRectTransform("ShowPhizContent"));
            go.name = phizId;
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            ShowPhizItem item = go.GetComponent<ShowPhizItem>();
            item.Icon.sprite = ResManager.GetEmotionAtlas().GetSprite(PhizTable.m_Icon);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Same 10021 request as the other two confirm buttons; ChangePhizData handles the reply.
    /// </summary>
    private void OnClickConfirmPhiz(InputUIOnClickEvent e)
    {
        GlobalEvent.AddEvent("ChangePhizData", ChangePhizData);
        NetworkManager.SendMessage(new Dictionary<string, object>
            {
                { "actionId", "10021" },
                { "phizId", CurSelectPhizItem.PhizTable.m_key },
                { "headId", CurSelectHeadItem.HeadTable.m_key },
                { "headFrame", CurSelectHeadKuangItem ? CurSelectHeadKuangItem.ItemTable.m_key : PlayerManager.GetInstance().HeadKuangId }
            });
    }

    /// <summary>
    /// Rebuilds the previews from CurSelectPhizItem, using the same steps as the end of
    /// OnClickClosePhizBodyBtn.
    /// </summary>
    public void UpdatePhizBodyData()
    {
        PhizGroupTableGenerate curPhizGroupTable = DataGenerateManager<PhizGroupTableGenerate>.GetData(CurSelectPhizItem.PhizTable.m_key);
        foreach (object item in GetRectTransform("ShowPhizContent"))
        {
            UnityEngine.Object.Destroy(((Transform)item).gameObject);
        }
        foreach (string phizId in curPhizGroupTable.m_Phizs)
        {
            PhizTableGenerate PhizTable = DataGenerateManager<PhizTableGenerate>.GetData(phizId);
            GameObject go = GameObject.Instantiate(OriginalShowItem, GetRectTransform("ShowPhizContent"));
            go.name = phizId;
            go.GetComponent<RectTransform>().localScale = Vector3.one;
            ShowPhizItem item = go.GetComponent<ShowPhizItem>();
            item.Icon.sprite = ResManager.GetEmotionAtlas().GetSprite(PhizTable.m_Icon);
            go.SetActive(true);
        }
    }

    /// <summary>
    /// Runs the base animation as a separate coroutine and returns after one end-of-frame wait, so
    /// a caller yielding on this does not wait for the animation itself. The callbacks are passed
    /// through to the base.
    /// </summary>
    public override IEnumerator EnterAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.EnterAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Same pattern for the closing animation.
    /// </summary>
    public override IEnumerator ExitAnim(UIAnimCallBack animComplete, UICallBack callBack, params object[] objs)
    {
        StartCoroutine(base.ExitAnim(animComplete, callBack, objs));
        yield return new WaitForEndOfFrame();
    }
}
