/*
 * Shows a rank ladder that pages through rank stages, with each stage's name, trophy count and
 * season reward items. On open it builds stage-ordered rank and season-reward lists, makes four
 * reusable reward boxes, sets upRadder as the page view's change handler and pages to the player's
 * own stage. upRadder then keeps pageToIndex, the arrow buttons and the boxes in step with the
 * shown page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadderWindow : UIWindowBase
{
    public PageView pageView;

    public RectTransform RectContent;
    public GameObject SeasonItemBoxPrefab;

    /// <summary>
    /// Both lists are indexed by stage minus one, so index i holds the row for stage i+1.
    /// </summary>
    public ArrayList seasonRewardsGenerateArray = new ArrayList();
    public ArrayList RankStageGenerateArray=new ArrayList();

    /// <summary>
    /// Fixed pool of four reward boxes, reused for every page by switching them on and off.
    /// </summary>
    private List<SeasonItemBox> PoolLandList = new List<SeasonItemBox>();
    public int pageToIndex = 0;

    /// <summary>
    /// Handler for the global close event; the window is destroyed only once the close callback
    /// runs.
    /// </summary>
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (ui, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }
        
    /// <summary>
    /// Subscribing here and removing in OnDisable ties the global close event to the time this
    /// window is enabled.
    /// </summary>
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
        
        initRadderWindow();
        
        GetText("FirstDan_Text").text = GameManager.GetLanguageByString("Radder_0");
        GetText("Title").text = GameManager.GetLanguageByString("Radder_1");
        GetText("TishiText").text = GameManager.GetLanguageByString("Radder_2");
    }
    
    void Start()
    {
    }
 
    void initRadderWindow()
    {
        // A row is taken only when its stage equals the next expected number, so a stage-3 row
        // enumerated before stage 2 is skipped and the list stays a gap-free run from stage 1.
        int nextStage=1;
        foreach(var v in DataGenerateManager<SeasonRewardsGenerate>.GetAllData())
        {
            if(v.Value.m_SeasonID.Equals(PlayerManager.GetInstance().seasonID) && v.Value.m_Stage.Equals(nextStage))
            {
                seasonRewardsGenerateArray.Add(v.Value);
                nextStage++;
            }
        }

        nextStage = 1;
        foreach(var v in DataGenerateManager<RankStageGenerate>.GetAllData())
        {
            if(v.Value.m_stage.Equals(nextStage))
            {
                RankStageGenerateArray.Add(v.Value);
                nextStage++;
            }
        }
        
        // Player stage 1 maps to page 0.
        pageToIndex = PlayerManager.GetInstance().stage-1;
        for(int i = 0; i < 4; ++i)
        {
            SeasonItemBox newbox = null;
            GameObject newBtnObj = GameObject.Instantiate(SeasonItemBoxPrefab);
            newBtnObj.transform.parent = GetGameObject("AwardBG").transform;
            newbox = newBtnObj.GetComponent<SeasonItemBox>();
            newBtnObj.GetComponent<RectTransform>().SetScale(new Vector3(1,1,1));
            PoolLandList.Add(newbox);
        }
        // The handler is assigned before the first pageTo call, which requests the player's own
        // stage page.
        pageView.OnPageChanged = upRadder;
        pageView.pageTo(pageToIndex);
    }

    public void upRadder(int index)
    {
        pageToIndex = index;
        
        // Both lists share the page index, so the season reward list needs at least as many stages
        // as the rank list.
        RankStageGenerate rankdata = RankStageGenerateArray[pageToIndex] as RankStageGenerate;
        SeasonRewardsGenerate data = seasonRewardsGenerateArray[pageToIndex] as SeasonRewardsGenerate;
        
        GetText("DanText").text = GameManager.GetLanguageByString(rankdata.m_NameID);
        GetText("TrophyNumText").text = rankdata.m_Integral.ToString();
      
        
        if (pageToIndex == 0)//第一段
        {
        //第一页
            GetGameObject("LeftBtn").SetActive(false);
            GetGameObject("RightBtn").SetActive(true);
        }
        else if (pageToIndex == RankStageGenerateArray.Count - 1)//最后段
        {
        //最后一页
            GetGameObject("RightBtn").SetActive(false);
            GetGameObject("LeftBtn").SetActive(true);
        }
        else
        {
        //中间页
            if (!GetGameObject("LeftBtn").active) { GetGameObject("LeftBtn").SetActive(true); }
            if (!GetGameObject("RightBtn").active) { GetGameObject("RightBtn").SetActive(true); }
        }
        
        
        // The reward item's use value is the key of a drop table row, looked up by its string
        // form.
        int dropKey=DataGenerateManager<ItemTableGenerate>.GetData(data.m_RewardID).m_UseValue;
        
        DropTableGenerate dropData=DataGenerateManager<DropTableGenerate>.GetData(dropKey.ToString());
        
        // Hide every box first so boxes left over from a page with more drops do not stay visible.
        for(int i=0;i<PoolLandList.Count;i++)
        {
            PoolLandList[i].gameObject.SetActive(false);
        }
        for(int i=0;i<dropData.m_DropItem.Length;i++)
        {
            PoolLandList[i].gameObject.SetActive(true);
            PoolLandList[i].upitemBox(DataGenerateManager<ItemTableGenerate>.GetData(dropData.m_DropItem[i]).m_Icon,dropData.m_DropNum[i]);
        }
        
     }

    private void OnClickLeftBtn(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("段位徽章切换",1f);
        // pageToIndex itself is updated in upRadder, not here.
        pageView.pageTo(pageToIndex - 1);
    }

    private void OnClickRightBtn(InputUIOnClickEvent inputEvent)
    {
        AudioPlayManager.PlaySFX2D("段位徽章切换",1f);
        pageView.pageTo(pageToIndex + 1);
    }
    
    private void Update()
    {
    }


    void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true, (ui, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }
}
