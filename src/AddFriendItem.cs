/*
 * A player row with add and refuse buttons. InitUI must run first: it stores the FriendItemData
 * and uuid, then fills the name, trophy count, level, head icon, frame, rank icon, rank title and
 * online time. Each button wired in Start sets FriendManager's current item to that data and sends
 * action 10017 for the uuid. The add button sends isAgree 0 and the refuse button sends isAgree 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AddFriendItem : MonoBehaviour 
{
	public Image headIcon;
	public Image headFrame;
	public Text nameText;
	public Text Num;
	public Image TitleIcon;
	public Text TitleName;
	public Text OnLineTimeText;
	public long uuid;
	public LoginWindow  loginWindow;

	public Button AddBtn;
	public Button RefuseBtn;

	public Text Lv_text;

	private FriendItemData data;
	void Start () 
	{
		AddBtn.onClick.AddListener(OnClickAddBtn);
		RefuseBtn.onClick.AddListener(OnClickRefuseBtn);
	}

	private void OnClickRefuseBtn()
	{
		FriendManager.GetInstance().curFriendItemData = data;
		Dictionary<string, object> dic = new Dictionary<string, object>
		{
			{"actionId", 10017},
			{"playerId", uuid},
			{"isAgree", 1}
		};
		NetworkManager.SendMessage(dic);
	}

	private void OnClickAddBtn()
	{
		FriendManager.GetInstance().curFriendItemData = data;
		Dictionary<string, object> dic = new Dictionary<string, object>
		{
			{"actionId", 10017},
			{"playerId", uuid},
			{"isAgree", 0}
		};
		NetworkManager.SendMessage(dic);
	}
	public void InitUI(FriendItemData data, LoginWindow loginWindow)
	{
		this.data = data;
		uuid = data.uuid;
		nameText.text = data.name;
		Num.text = data.trophyCount.ToString();
		TitleName.text = data.titleName;
		Lv_text.text = "Lv."+data.level;
		HeadTableGenerate headTable = DataGenerateManager<HeadTableGenerate>.GetData(data.headURL);
		this.headIcon.sprite = ResManager.GetHeadIconAtlas().GetSprite(headTable.m_Icon);
		ItemTableGenerate frameTable = DataGenerateManager<ItemTableGenerate>.GetData(data.headKuangID);
		this.headFrame.sprite = ResManager.GetSpecAtlas().GetSprite(frameTable.m_Icon);
		//段位
		int stage = int.Parse(data.stage);
		if (stage != 1)
		{
			stage = stage/2 + 1;
		}
		TitleIcon.sprite = ResManager.GetDanIconAtlas().GetSprite("Login_DanIcon_" + stage);
		// The key is the stage and sub-level joined by an underscore, e.g. "4_2". Its name
		// replaces the titleName set above.
		RankStageGenerate rankStage = DataGenerateManager<RankStageGenerate>.GetData(data.stage + "_" +data.stageLevel);
		TitleName.text = GameManager.GetLanguageByString(rankStage.m_NameID);
		// Zero or less shows a fixed online label; any other value is formatted by
		// Utils.GetStringByMinutes.
		if (data.onLineTime <= 0)
		{
			OnLineTimeText.text = "当前在线";
		}
		else
		{
			OnLineTimeText.text = Utils.GetStringByMinutes(data.onLineTime);
		}
		this.loginWindow = loginWindow;
	}
}
