/*
 * A friend-list row. InitUI fills the name, trophies, level, head icon, frame, online time, rank
 * icon and rank title from a FriendItemData, like AddFriendItem but with no buttons. Clicking the
 * row asks loginWindow.SearchFriendInfo about the uuid and shows the friend info panel only when
 * that returns true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class FriendItem : MonoBehaviour, IPointerClickHandler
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
	public Text Lv_text;

	// Use this for initialization
	void Start () 
	{
		
	}

	public void InitUI(FriendItemData data, LoginWindow loginWindow)
	{
		uuid = data.uuid;
		nameText.text = data.name;
		Num.text = data.trophyCount.ToString();
		TitleName.text = data.titleName;
		Lv_text.text = "Lv."+data.level;
		HeadTableGenerate headTable = DataGenerateManager<HeadTableGenerate>.GetData(data.headURL);
		this.headIcon.sprite = ResManager.GetHeadIconAtlas().GetSprite(headTable.m_Icon);
		ItemTableGenerate frameTable = DataGenerateManager<ItemTableGenerate>.GetData(data.headKuangID);
		this.headFrame.sprite = ResManager.GetSpecAtlas().GetSprite(frameTable.m_Icon);
		if (data.onLineTime <= 0)
		{
			OnLineTimeText.text = "当前在线";
		}
		else
		{
			OnLineTimeText.text = Utils.GetStringByMinutes(data.onLineTime);
		}

		
		//段位
		int stage = int.Parse(data.stage);
		if (stage != 1)
		{
			stage = stage/2 + 1;
		}
		TitleIcon.sprite = ResManager.GetDanIconAtlas().GetSprite("Login_DanIcon_" + stage);
		RankStageGenerate rankStage = DataGenerateManager<RankStageGenerate>.GetData(data.stage + "_" +data.stageLevel);
		// The rank title from the table replaces the data.titleName set earlier.
		TitleName.text = GameManager.GetLanguageByString(rankStage.m_NameID);
		this.loginWindow = loginWindow;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (loginWindow.SearchFriendInfo(uuid))
		{
			loginWindow.ShowFriendInfo(true);
		}
	}
}
