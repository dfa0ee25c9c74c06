/*
 * Controls one soldier button in battle: it shows the soldier's icon, cost, name, level and trait
 * icons, and a click sends a spawn request. A click is accepted only when no request is pending
 * (IsClick) and the cooldown has finished (IsCreate). MainUiWindow passes the server's reply to
 * every button: CreateSoldierData starts the cooldown on the matching one, and CreateSoldierError
 * allows clicking again. Update drains the cooldown fill and a separate timed OMyGad fill, and
 * during the PVP guide the click also checks and advances the guide steps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SoldierItem : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image Icon;
    [SerializeField]
    private Image CDIcon;
    [SerializeField]
    private Image OMyGadIcon;
    [SerializeField]
    private Text Consume;
    [SerializeField]
    private Text Name;
    [SerializeField]
    private Text LV;
    [SerializeField]
    private GameObject Original;
    [SerializeField]
    private Transform Parent;


    /// <summary>
    /// Cooldown in seconds; Init sets both values to the soldier's m_BornCD.
    /// </summary>
    private float CurCD = 5;
    private float MaxCD = 5;
    [HideInInspector]
    public bool RunOMyGad = false;
    private float CurRunOMyGadTime = 0;
    private float MaxRunOMyGadTime = 0;
    /// <summary>
    /// False while cooling down after a spawn; IsClick is false while a spawn request waits for a
    /// reply.
    /// </summary>
    private bool IsCreate = true;
    private bool IsClick = true;
    [HideInInspector]
    public string soldierId = "10001";
    private string level;

    private SoldierTableGenerate SoldierTable;
    private SoldierPropertyTableGenerate SoldierLvTable;

    private void Awake()
    {
    }

    /// <summary>
    /// lv counts from 1: level 1 reads m_LvId[0], and the id string found there selects the
    /// property row and is sent with clicks.
    /// </summary>
    public void Init(string id, int lv)
    {
        SoldierTable = DataGenerateManager<SoldierTableGenerate>.GetData(id);
        level = SoldierTable.m_LvId[lv - 1];
        SoldierLvTable = DataGenerateManager<SoldierPropertyTableGenerate>.GetData(level);

        soldierId = id;

        Icon.sprite = ResManager.GetItemAtlas().GetSprite(SoldierTable.m_Icon);
        MaxCD = SoldierTable.m_BornCD;
        // The cooldown length is reset here, but a running cooldown is not cancelled because
        // IsCreate stays unchanged.
        CurCD = MaxCD;

        Consume.text = SoldierLvTable.m_Consume.ToString();
        Name.text = GameManager.GetLanguageByString(SoldierTable.m_NameId);
        LV.text = "LV." + lv;
        foreach (Transform child in Parent)
        {
            Destroy(child.gameObject);
        }

        // Trait icons are rebuilt from the Original template, and each clone's name is also the
        // sprite name it loads.
        for (int i = 0; i < SoldierTable.m_PropertiesIcon.Length; i++)
        {
            GameObject obj = Instantiate(Original, Parent);
            obj.name = SoldierTable.m_PropertiesIcon[i];
            obj.GetComponent<RectTransform>().localScale = Vector3.one;
            obj.GetComponent<Image>().sprite = ResManager.GetHeadIconAtlas().GetSprite(obj.name);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {

        if (IsClick && IsCreate)
        {
            // Stage two with a guide manager: step 5 moves the guide on, other steps up to 8 block
            // the click unless they are step 3, and steps above 8 let it through. Stage four
            // blocks at step 2 and otherwise moves the guide on.
            if (GuideWindow.Instance != null)
            {
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                {
                    if (PVPGuideManager.Instance)
                    {
                        if (PVPGuideManager.Instance.Step == 5)
                        {
                            PVPGuideManager.Instance.NextStep();
                        }
                        else if (PVPGuideManager.Instance.Step <= 8)
                        {
                            if (PVPGuideManager.Instance.Step != 3)
                                return;
                        }
                    }

                    GuideWindow.Instance.Next(2, GuideState.two);
                }
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                {
                    if(PVPGuideManager.Instance.Step == 2)
                    {
                        return;
                    }
                    GuideWindow.Instance.Next(2, GuideState.four);
                    PVPGuideManager.Instance.NextStep();
                }
            }
            // Blocks repeated clicks until CreateSoldierData or CreateSoldierError arrives.
            IsClick = false;
            Dictionary<string, object> soldierMessage = new Dictionary<string, object>();
            soldierMessage.Add("actionId", "10055");
            soldierMessage.Add("soldierId", soldierId);
            soldierMessage.Add("level", level);
            soldierMessage.Add("playerId", PlayerManager.GetInstance().PlayerId);
            NetworkManager.SendMessage(soldierMessage);
        }
    }

    /// <summary>
    /// Only the button whose id matches starts its cooldown with a full fill and hides every OMyGad
    /// indicator; every button accepts clicks again.
    /// </summary>
    public void CreateSoldierData(string id)
    {
        if (id.Equals(soldierId))
        {
            IsCreate = false;
            CDIcon.fillAmount = 1;
            if (MainUiWindow.Instance != null)
            {
                MainUiWindow.Instance.HideOMyGad();
            }
        }
        IsClick = true;
    }

    public void CreateSoldierError()
    {
        if (!IsClick)
            IsClick = true;
    }

    public void ShowOMyGad(float time)
    {
        CurRunOMyGadTime = time;
        MaxRunOMyGadTime = time;

        RunOMyGad = true;
        OMyGadIcon.fillAmount = 1;
    }

    public void HideOMyGad()
    {
        RunOMyGad = false;
        OMyGadIcon.fillAmount = 0;
    }

    /// <summary>
    /// Example: with MaxCD 5, two seconds after a spawn the fill is 3 / 5 = 0.6, and when it
    /// reaches zero the button becomes usable and the timer refills for the next use.
    /// </summary>
    private void Update()
    {
        if (!IsCreate)
        {
            CurCD -= Time.deltaTime;
            if (CurCD <= 0)
            {
                IsCreate = true;
                CurCD = MaxCD;
                CDIcon.fillAmount = 0;
            }
            else
            {
                CDIcon.fillAmount = CurCD / MaxCD;
            }
        }

        // The OMyGad fill drains from 1 to 0 over the time that ShowOMyGad gave, then switches
        // itself off.
        if (RunOMyGad)
        {
            CurRunOMyGadTime -= Time.deltaTime;
            if (CurRunOMyGadTime <= 0)
            {
                RunOMyGad = false;
                OMyGadIcon.fillAmount = 0;
            }
            else
            {
                OMyGadIcon.fillAmount = CurRunOMyGadTime / MaxRunOMyGadTime;
            }
        }
    }
}
