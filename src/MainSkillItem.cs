/*
 * Drives one skill button in the battle UI. It loads the skill's table rows and sprites, runs a
 * cooldown overlay, and turns a click or a drag into a cast message with actionId 10061 sent
 * through NetworkManager. A click goes through ReleaseSkill, which either sends at once or enters
 * a targeting mode, either an area pick or an enemy soldier pick, that Update completes on a later
 * mouse press. Only one item at a time holds a targeting mode, and it is tracked in
 * MainUiWindow.Instance.CurSkillItem. Area skills can also be dragged: a copy of the icon follows
 * the pointer, becomes a world range marker past 100 pixels, and casts on release. Several of
 * these paths also advance the beginner guide.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainSkillItem : MonoBehaviour, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField] private Image IconBG;
    [SerializeField] private Image Icon;
    [SerializeField] private Image CDIcon;
    [SerializeField] private Text Name;
    [SerializeField] private Text LV;
    [SerializeField] private Animator IconAnim;
    [SerializeField] private RectTransform PitchOnRTF;
    [SerializeField] private GameObject TipsObj;
    /// <summary>
    /// Seconds of cooldown. The inspector value is used unless Init overwrites it from the level
    /// table, which it does only for skills 23001 and 29001.
    /// </summary>
    [SerializeField] private float MaxCD = 5f;
    [HideInInspector]
    public string SkillId = "10001";
    /// <summary>
    /// Counts down from MaxCD while IsCreate is false. It is reset to MaxCD when the cooldown ends
    /// and again in Init and PlayAnim.
    /// </summary>
    private float CurCD = 5f;
    /// <summary>
    /// True when the cooldown has finished. PlayAnim and UserSkillData clear it, and Update sets it
    /// again once CurCD reaches zero.
    /// </summary>
    private bool IsCreate = true;
    private bool IsClick = true; // 是否可以点击
    private SkillTableGenerate SkillTable;
    private SkillLvTableGenerate SkillLvTable;
    private SkillReleaseType ReleaseType;
    private bool ChooseRelease; //是否等待选区选定中
    private bool SoldierTagRelease;
    private bool IsUnLockGodHand; //是否解锁神之手
    private bool IsFog;
    private bool IsRandom; //是否随机技能
    /// <summary>
    /// UI copy of the icon that follows the pointer during a short drag. OnPointerClick ignores
    /// clicks while it exists.
    /// </summary>
    private GameObject IconTemp;
    /// <summary>
    /// World marker under FlagGameManager that shows the target area once a drag passes 100 pixels.
    /// OnEndDrag casts at its position.
    /// </summary>
    private GameObject SkillRange;
    /// <summary>
    /// Last RectTransform found under the pointer, kept between drag events so the icon copy can
    /// still be placed when the pointer is over nothing.
    /// </summary>
    private RectTransform rectTransform;
    /// <summary>
    /// Screen point where the drag began. OnDrag measures from it to choose between the icon copy
    /// and the range marker.
    /// </summary>
    private Vector2 position;

    private void HideTips()
    {
        TipsObj.SetActive(false);
    }

    /// <summary>
    /// The skill can be cast only when both the 1-second click lock and the cooldown are clear.
    /// </summary>
    public bool IsUse()
    {
        return IsClick && IsCreate;
    }

    /// <summary>
    /// Leaves any targeting mode this item is in. It acts only while PitchOnRTF is shown, so a
    /// second call, or a call on an item that is not selected, does nothing. It also unlocks clicks
    /// and the cooldown flag and destroys the shared ReleaseSkillObj.
    /// </summary>
    public void OFFPitch()
    {
        if (PitchOnRTF.gameObject.activeSelf)
        {
            GameManager.Instance.FanGunBaOFF();
            ChooseRelease = false;
            SoldierTagRelease = false;
            IsClick = true;
            IsCreate = true;
            PitchOnRTF.gameObject.SetActive(false);
            MainUiWindow.Instance.CurSkillItem = null;
            if (GameManager.Instance.ReleaseSkillObj != null)
            {
                Destroy(GameManager.Instance.ReleaseSkillObj);
                GameManager.Instance.ReleaseSkillObj = null;
            }
        }
    }

    /// <summary>
    /// 初始化技能
    /// </summary>
    /// <param name="id">技能ID</param>
    /// <param name="isRandom">是否随机技能</param>
    public void Init(string id, int lv, int index, bool isRandom = false)
    {
        IsRandom = isRandom;
        SkillTable = DataGenerateManager<SkillTableGenerate>.GetData(id);
        // m_LVId is indexed by lv - 1, so lv is 1-based. For example, lv 1 reads m_LVId[0].
        SkillLvTable = DataGenerateManager<SkillLvTableGenerate>.GetData(SkillTable.m_LVId[lv - 1]);
        ReleaseType = (SkillReleaseType)SkillLvTable.m_ReleaseType;
        SkillId = id;
        IconBG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Main_SkillBG_" + SkillTable.m_SkillBG);
        Icon.sprite = ResManager.GetItemAtlas().GetSprite(SkillTable.m_Icon);
        CDIcon.sprite = IconBG.sprite;
        Name.text = GameManager.GetLanguageByString(SkillTable.m_NameId);
        LV.text = "lv." + lv;
        if (IsRandom)
        {
            // Random skills appear one after another. With index 2, PlayAnim runs 0.5 s later, and
            // the button stays hidden until then unless it is already active.
            Invoke("PlayAnim", index * 0.25f);
        }
        else
        {
            IsCreate = true;
            CDIcon.fillAmount = 0;
            gameObject.SetActive(true);
        }
        IsUnLockGodHand = false;
        // These two skill ids are locked when Init runs. They take their cooldown from m_CD in
        // milliseconds (3000 gives 3 s), start grey, and stay unusable until the UnLockGodHand
        // event enables them.
        if (SkillId.Equals("23001") || SkillId.Equals("29001"))
        {
            MaxCD = SkillLvTable.m_CD / 1000f;
            Icon.color = Color.gray;
            GlobalEvent.AddEvent("UnLockGodHand", UnLockGodHand);
        }
        else
            Icon.color = Color.white;
        // For random skills, PlayAnim resets CurCD again when it runs.
        CurCD = MaxCD;
    }

    /// <summary>
    /// Shows the button and starts it on a full cooldown, so a skill that has just appeared cannot
    /// be used until MaxCD has passed.
    /// </summary>
    private void PlayAnim()
    {
        AudioPlayManager.PlaySFX2D("技能切换");
        gameObject.SetActive(true);
        CurCD = MaxCD;
        IsCreate = false;
        CDIcon.fillAmount = 1;
        IconAnim.Play("InitSkill");
        IconAnim.Play("InitSkill1");
    }

    /// <summary>
    /// Handles a network event that carries a playerId and a skillid. It starts the cooldown only
    /// when both match this player and this skill's level key. Random skills are not put on
    /// cooldown here.
    /// </summary>
    private void UserSkillData(params object[] args)
    {
        if (args.Length != 0)
        {
            InputNetworkMessageEvent data = args[0] as InputNetworkMessageEvent;
            if (data.Data["playerId"].ToString().Equals(PlayerManager.GetInstance().PlayerId) &&
                data.Data["skillid"].ToString().Equals(SkillLvTable.m_key))
            {
                if (!IsRandom)
                {
                    IsCreate = false;
                    CDIcon.fillAmount = 1;
                }
            }
        }
    }

    private void UnLockGodHand(params object[] args)
    {
        if (args.Length != 0)
        {
            // args[0] is a player id and args[1] a star count parsed as an int. A non-numeric
            // args[1] makes int.Parse throw.
            string playerId = args[0].ToString();
            int star = int.Parse(args[1].ToString());
            // The skill stays locked when the event names the local player or the star count is 0.
            // Any other player id with a non-zero count unlocks it.
            if (PlayerManager.GetInstance().PlayerId.Equals(playerId) || star.Equals(0))
            {
                // 设置神之手为灰色不可使用
                Icon.color = Color.gray;
                IsUnLockGodHand = false;
            }
            else
            {
                IsUnLockGodHand = true;
                Icon.color = Color.white;
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // A click that ends a drag is ignored while the drag's icon copy or range marker still
        // exists.
        if (IconTemp == null && SkillRange == null)
        {
            if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
            {
                // During guide state four, the click is blocked unless the guide manager is absent
                // or its Step is 3, 5, 7 or 8 and above. NextStep advances the guide on the same
                // three steps.
                if (PVPGuideManager.Instance && PVPGuideManager.Instance.Step != 3 && PVPGuideManager.Instance.Step != 5 && PVPGuideManager.Instance.Step != 7 && PVPGuideManager.Instance.Step < 8) return;
                GuideWindow.Instance.Next(MaskType: 2, GuideState.four);
            }
            // Because the state-seven branch below is an else-if, the state that this branch sets
            // to seven is handled only on the next click.
            if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.six))
            {
                if (GuideWindow.Instance.IsGuiding())
                {
                    GuideWindow.Instance.Next(MaskType: 2, GuideState.six);
                    PlayerManager.GetInstance().GuiState = GuideState.seven;
                    NetworkManager.SendMessage(new Dictionary<string, object>()
                    {
                    { "actionId", "10125" },{ "stage", (int)PlayerManager.GetInstance().GuiState }
                    });
                }
            }
            else if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.seven))
            {
                if (GuideWindow.Instance.IsGuiding())
                {
                    GuideWindow.Instance.Next(MaskType: 2, GuideState.seven);
                    PlayerManager.GetInstance().GuiState = GuideState.over;
                    NetworkManager.SendMessage(new Dictionary<string, object>()
                    {
                    { "actionId", "10125" },{ "stage", (int)PlayerManager.GetInstance().GuiState }
                    });
                    GuideWindow.Instance.HideTalk(num: 10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_27"), number: 10, false);
                    // After 2.1 s the guide window is closed and its static Instance cleared. The
                    // null check covers the window having gone away earlier.
                    GameManager.DelayedFunc(2.1f, args =>
                    {
                        if (GuideWindow.Instance != null)
                        {
                            GuideWindow.Instance.HideTalk(num: 2);
                            GuideWindow.Instance.Close();
                            GuideWindow.Instance = null;
                        }
                    }
                    );
                }
            }
            // The skill is released after any guide steps, including when the guide has just
            // finished.
            ReleaseSkill();
        }
    }

    private void RecoverClick()
    {
        IsClick = true;
    }

    private void ReleaseSkill()
    {
        // A locked god-hand skill only plays an error sound and shows the MainUi_0 tip for 1.8 s.
        // CancelInvoke first means repeated clicks restart that timer instead of stacking it.
        if (SkillId.Equals("23001") || SkillId.Equals("29001"))
        {
            if (!IsUnLockGodHand)
            {
                AudioPlayManager.PlaySFX2D("点错音");
                TipsObj.transform.Find("Text").GetComponent<Text>().text = GameManager.GetLanguageByString("MainUi_0");
                TipsObj.SetActive(true);
                CancelInvoke("HideTips");
                Invoke("HideTips", 1.8f);
                return;
            }
        }
        // If any item, this one included, is already waiting for a target, the click cancels that
        // targeting and casts nothing. Clicking a selected button a second time therefore
        // deselects it.
        if (MainUiWindow.Instance.CurSkillItem != null)
        {
            MainUiWindow.Instance.CurSkillItem.OFFPitch();
        }
        else
        {
            if (IsClick && IsCreate)
            {

                switch (ReleaseType)
                {
                    case SkillReleaseType.DirectRelease:
                        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10061" }, { "objUid", "0" },
                            { "targetUid", new List<string>() },{ "skillid", SkillId },{ "playerId",PlayerManager.GetInstance().PlayerId},{ "pos", GameManager.Instance.Vector3ToString(PlayerManager.GetInstance().SpawnPos) } });
                        NextStep();
                        break;
                    case SkillReleaseType.ChooseRelease:
                        // Only one area pick may exist at a time. This return also skips the click
                        // lock below.
                        if (GameManager.Instance.ReleaseSkillObj != null) return;
                        ChooseRelease = true; //进入选区状态                                       
                        GameManager.Instance.CreateReleaseSkillObj();
                        PitchOnRTF.gameObject.SetActive(true);
                        MainUiWindow.Instance.CurSkillItem = this;
                        break;
                    case SkillReleaseType.CreateRelease:
                        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10061" }, { "objUid", "0" },
                            { "targetUid", new List<string>() },{ "skillid", SkillId },{ "playerId",PlayerManager.GetInstance().PlayerId},{ "pos", GameManager.Instance.Vector3ToString(PlayerManager.GetInstance().SpawnPos) } });
                        NextStep();
                        break;
                    // Enemy-soldier targeting. Update sends the cast when a non-own soldier is
                    // clicked.
                    case SkillReleaseType.SoldierTagRelease:
                        GameManager.Instance.FanGunBaON();
                        SoldierTagRelease = true;
                        PitchOnRTF.gameObject.SetActive(true);
                        MainUiWindow.Instance.CurSkillItem = this;
                        break;
                    case SkillReleaseType.FlagRelease:
                        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10061" }, { "objUid", "0" },
                            { "targetUid", new List<string>() },{ "skillid", SkillId },{ "playerId",PlayerManager.GetInstance().PlayerId},{ "pos", GameManager.Instance.Vector3ToString(Vector3.zero) } });
                        NextStep();
                        break;
                    default:
                        break;
                }
                // Every handled release type, including the two targeting modes, locks clicks for
                // 1 second. OFFPitch lifts that lock early.
                IsClick = false;
                CancelInvoke("RecoverClick");
                Invoke("RecoverClick", 1f);
            }
            else
            {
                // Shows the tip with whatever text it currently holds. Only the god-hand path
                // above sets that text.
                TipsObj.SetActive(true);
                CancelInvoke("HideTips");
                Invoke("HideTips", 1.8f);
            }
        }
    }

    /// <summary>
    /// Builds the target list for an area cast centred on point and sends it. m_SkillR is divided
    /// by 100 to get the radius, so 250 gives 2.5.
    /// </summary>
    private void SkillSelectSoldier(Vector3 point = new Vector3())
    {
        List<string> uids = new List<string>();
        SkillType skillType = (SkillType)SkillLvTable.m_SkillGroup;
        switch (skillType)
        {
            case SkillType.BingDongle:
            case SkillType.FuLu:
            case SkillType.MeiHuo:
            case SkillType.KongHe:
                string[] nums = SkillLvTable.m_Num.Split('_');
                // m_Num holds "min_max". Random.Range excludes its upper int bound, so the +1
                // makes max reachable: "2_4" picks 2, 3 or 4 targets.
                int num = UnityEngine.Random.Range(int.Parse(nums[0]), int.Parse(nums[1]) + 1);
                uids = GameManager.Instance.SelectEnemySoldierId(true, point, SkillLvTable.m_SkillR / 100f, num);
                break;
            case SkillType.ChouDan:
            case SkillType.LeiJi:
            case SkillType.ShuiShi:
                uids = GameManager.Instance.SelectEnemySoldierId(true, point, SkillLvTable.m_SkillR / 100f);
                break;
            case SkillType.ZiBaoJi:
                // These groups, and any other group, send an empty target list and rely on the
                // position alone.
                break;
            case SkillType.OMYGOD:
                break;
            case SkillType.HaLiLuYa:
                break;
            default:
                break;
        }

        NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10061" }, { "objUid", "0" },
                            { "targetUid", uids }, { "skillid", SkillId }, { "playerId",PlayerManager.GetInstance().PlayerId},{ "pos", GameManager.Instance.Vector3ToString(point) } });
        PitchOnRTF.gameObject.SetActive(false);
        MainUiWindow.Instance.CurSkillItem = null;
        // The cooldown is not started here. In this class only PlayAnim and UserSkillData clear
        // IsCreate.
        NextStep();
    }


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && ChooseRelease)
        {
            // The mouse press is ignored until the area marker exists, and also when CheckUiObject
            // reports true.
            if (GameManager.Instance.ReleaseSkillObj == null) return;
            if (GameManager.Instance.CheckUiObject()) return;
            IsFog = false;
            foreach (RaycastHit hit in GameManager.Instance.RaycastAll())
            {
                if (hit.transform.CompareTag("Fog"))
                {
                    IsFog = true; break;
                }
            }
            // Picking inside fog shows a tip and ends targeting without casting. OFFPitch also
            // resets the click lock and CurSkillItem.
            if (IsFog)
            {
                MainUiWindow.Instance.ShowTips();
                ChooseRelease = false;
                Destroy(GameManager.Instance.ReleaseSkillObj);
                GameManager.Instance.ReleaseSkillObj = null;
                OFFPitch();
            }
            else
            {
                foreach (RaycastHit hit in GameManager.Instance.RaycastAll())
                {
                    if (hit.transform.CompareTag("SkillRelease"))
                    {
                        // Skill 24001 gets no brief range flash. The other skills show a
                        // SkillRange marker at ground height 0.01 for 0.25 s.
                        if (!SkillId.Equals("24001"))
                        {
                            GameObject range = GameObjectManager.CreateGameObject("SkillRange", FlagGameManager.Instance.gameObject);
                            range.transform.position = new Vector3(hit.point.x, 0.01f, hit.point.z);
                            Destroy(range, 0.25f);
                        }
                        SkillSelectSoldier(hit.point);
                        ChooseRelease = false;
                        Destroy(GameManager.Instance.ReleaseSkillObj);
                        GameManager.Instance.ReleaseSkillObj = null;
                    }
                }
            }
        }
        if (SoldierTagRelease)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // Unlike the area branch above, this branch does not check ReleaseSkillObj. It
                // only returns when CheckUiObject reports true.
                if (GameManager.Instance.CheckUiObject()) return;
                IsFog = false;
                foreach (RaycastHit hit in GameManager.Instance.RaycastAll())
                {
                    if (hit.transform.CompareTag("Fog"))
                    {
                        IsFog = true; break;
                    }
                }
                if (IsFog)
                {
                    MainUiWindow.Instance.ShowTips();
                    GameManager.Instance.FanGunBaOFF();
                    SoldierTagRelease = false;
                    OFFPitch();
                }
                else
                {
                    foreach (RaycastHit hit in GameManager.Instance.RaycastAll())
                    {
                        if (hit.transform.CompareTag("Soldier"))
                        {
                            Unit unit = hit.transform.GetComponent<Unit>();
                            // Own soldiers are skipped. The first enemy soldier hit becomes the
                            // single target, and the loop stops there.
                            if (!unit.SoldierInfo.IsSelf)
                            {
                                GameManager.Instance.FanGunBaOFF();
                                SoldierTagRelease = false;
                                List<string> uids = new List<string>() { unit.SoldierInfo.UUID };
                                NetworkManager.SendMessage(new Dictionary<string, object>() { { "actionId", "10061" }, { "objUid", "0" },
                            { "targetUid", uids }, { "playerId",PlayerManager.GetInstance().PlayerId},{ "skillid", SkillId },{ "pos", GameManager.Instance.Vector3ToString(Vector3.zero) } });
                                PitchOnRTF.gameObject.SetActive(false);
                                MainUiWindow.Instance.CurSkillItem = null;
                                NextStep();
                                break;
                            }
                        }
                    }
                }
            }
        }


        // Cooldown tick. fillAmount follows the remaining fraction, so with MaxCD 5, after 2 s
        // CurCD is 3 and the overlay shows 0.6.
        if (!IsCreate)
        {
            CurCD -= Time.deltaTime;
            if (CurCD <= 0)
            {
                IsCreate = true;
                IsClick = true;
                CurCD = MaxCD;
                CDIcon.fillAmount = 0;
                // In guide state four, a skill whose m_SkillBG is "1" moves the guide on from step
                // 2 when its cooldown ends. It also replaces skillCDEvent with an empty action.
                if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.four) && SkillTable.m_SkillBG.Equals("1"))
                {
                    if (PVPGuideManager.Instance.Step == 2)
                    {
                        PVPGuideManager.Instance.NextStep();
                    }
                    PVPGuideManager.Instance.skillCDEvent = () =>
                    {
                    };
                }
            }
            else
            {
                CDIcon.fillAmount = CurCD / MaxCD;
            }
        }

    }

    /// <summary>
    /// Dragging is allowed only for area skills that are ready while no item holds a targeting
    /// mode. Guide state four applies the same step check as a click.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (MainUiWindow.Instance.CurSkillItem != null) return;
        if (!ReleaseType.Equals(SkillReleaseType.ChooseRelease)) return;
        if (!IsClick || !IsCreate) return;
        if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
        {
            if (PVPGuideManager.Instance && PVPGuideManager.Instance.Step != 3 && PVPGuideManager.Instance.Step != 5 && PVPGuideManager.Instance.Step != 7 && PVPGuideManager.Instance.Step < 8) return;
            GuideWindow.Instance.Next(MaskType: 2, GuideState.four);
        }
        position = eventData.position;
        CreateIconTemp(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (MainUiWindow.Instance.CurSkillItem != null) return;
        if (!ReleaseType.Equals(SkillReleaseType.ChooseRelease)) return;
        if (!IsClick || !IsCreate) return;
        // Within 100 screen pixels of the drag start the icon copy is shown; at 100 or more the
        // world marker replaces it. A move from (200,100) to (260,180) measures exactly 100 and
        // shows the marker.
        if ((eventData.position - position).magnitude < 100f)
        {

            CreateIconTemp(eventData);
            DestroySkillRange();
        }
        else
        {
            CreateSkillRange();
            DestroyIconTemp();
        }
        if (SkillRange)
        {
            // The marker snaps to each hit tagged Map, so the last Map hit in the list decides
            // where it sits.
            foreach (RaycastHit hit in GameManager.Instance.RaycastAll())
            {
                if (hit.transform.CompareTag("Map"))
                {
                    SkillRange.transform.position = new Vector3(hit.point.x, 0.01f, hit.point.z);
                }
            }
        }
        SetDraggedPosition(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // While another item holds a targeting mode this returns early, and the drag objects and
        // the hidden icon are left as they are.
        if (MainUiWindow.Instance.CurSkillItem != null) return;
        // A cooldown or another skill dealt during the drag skips the cast, but the temporary
        // objects are still removed and the icon is shown again.
        if (SkillRange && ReleaseType.Equals(SkillReleaseType.ChooseRelease) && IsClick && IsCreate)
        {
            IsFog = false;
            foreach (RaycastHit hit in GameManager.Instance.RaycastAll())
            {
                if (hit.transform.CompareTag("Fog"))
                {
                    IsFog = true; break;
                }
            }
            // The fog test uses the pointer position at release, not the marker position.
            if (IsFog)
            {
                MainUiWindow.Instance.ShowTips();
            }
            else
            {
                SkillSelectSoldier(SkillRange.transform.position);
            }
        }
        DestroyIconTemp();
        DestroySkillRange();
        Icon.gameObject.SetActive(true);
    }

    private void SetDraggedPosition(PointerEventData eventData)
    {

        if (IconTemp)
        {

            // The RectTransform under the pointer is updated only when there is one, so the last
            // valid one is reused when the pointer leaves the UI.
            if (eventData.pointerEnter != null
                && eventData.pointerEnter.transform as RectTransform != null)
                rectTransform = eventData.pointerEnter.transform as RectTransform;

            if (rectTransform == null)
                return;

            Vector3 globalMousePos;
            RectTransform rt = IconTemp.GetComponent<RectTransform>();
            //全局位置      屏幕坐标              相机
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(
                rectTransform, eventData.position, eventData.pressEventCamera, out globalMousePos))
            {
                rt.position = globalMousePos;
                rt.rotation = rectTransform.rotation;
            }
        }
    }

    private void CreateIconTemp(PointerEventData eventData)
    {
        // 复制Icon图片，作为拖拽时显示  
        if (IconTemp == null)
        {
            IconTemp = new GameObject("IconTemp");

            // The copy is parented to the nearest Canvas at or above this object, so it draws in
            // the same UI space.
            Canvas canvas = this.FindInParents<Canvas>(gameObject);
            IconTemp.transform.SetParent(canvas.transform, false);
            //改变顺序添加住拖拽图标下面的提示图标，防止鼠标点击到提示图标。提示当前技能不可释放。
            IconTemp.transform.SetAsLastSibling();
            var image = IconTemp.AddComponent<Image>();

            var group = IconTemp.AddComponent<CanvasGroup>();
            // Raycasts pass through the copy. This lets pointerEnter report the UI underneath it,
            // and keeps the copy from catching clicks itself.
            group.blocksRaycasts = false;

            image.sprite = Icon.overrideSprite;
            IconTemp.GetComponent<RectTransform>();
            // The copy's size is set from the source sprite's pixel size, not from the Icon's own
            // rect.
            IconTemp.GetComponent<RectTransform>().sizeDelta = Icon.sprite.rect.size;
            // The real icon is hidden while the copy is shown. OnEndDrag makes it visible again.
            Icon.gameObject.SetActive(false);
        }
    }

    private void DestroyIconTemp()
    {
        if (IconTemp)
        {
            Destroy(IconTemp);
            IconTemp = null;
        }
    }

    private void CreateSkillRange()
    {
        if (SkillRange == null)
        {
            SkillRange = GameObjectManager.CreateGameObject("SkillRange", FlagGameManager.Instance.gameObject);
            // Skill 24001 still creates the marker, so it can cast at the marker's position, but
            // the marker is kept invisible.
            if (SkillId.Equals("24001"))
            {
                SkillRange.SetActive(false);
            }
        }
    }

    private void DestroySkillRange()
    {
        if (SkillRange)
        {
            Destroy(SkillRange);
            SkillRange = null;
        }
    }

    /// <summary>
    /// Returns the first T found on go or on any ancestor, or null when none is found or go is
    /// null.
    /// </summary>
    private T FindInParents<T>(GameObject go) where T : Component
    {

        if (go == null) return null;

        var comp = go.GetComponent<T>();

        if (comp != null)
            return comp;

        Transform t = go.transform.parent;
        while (t != null && comp == null)
        {
            comp = t.gameObject.GetComponent<T>();
            t = t.parent;
        }
        return comp;
    }


    /// <summary>
    /// Moves the guide on after a cast, but only in guide state four and only from steps 3, 5 or 7,
    /// the same steps at which clicks and drags are let through.
    /// </summary>
    private void NextStep()
    {
        if (GuideWindow.Instance != null && PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
        {
            if (PVPGuideManager.Instance)
            {
                if (PVPGuideManager.Instance.Step == 3 || PVPGuideManager.Instance.Step == 5 || PVPGuideManager.Instance.Step == 7)
                {
                    PVPGuideManager.Instance.NextStep();
                }
            }
        }
    }
}
