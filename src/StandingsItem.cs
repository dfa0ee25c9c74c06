/*
 * Fills one match-record row from a dictionary. The winner id picks a win or loss background and
 * label, and the time value becomes a days/hours-ago string. Each entry under "players" fills
 * either the local player's side or the opponent's side with trophies, name, level, head icon and
 * frame, rank icon and soldier icons, looked up through data tables and sprite atlases. Disabling
 * a row returns it to MyStandingsWindow's queue, so that window must exist whenever a row is
 * disabled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StandingsItem : MonoBehaviour
{
    public Sprite[] bgS;
    public Image bg;
    public Text IsWin_text;
    public Text AddTrophyNum_Text;
    public Text Time_Text;
    public StandingsItemUIList myItem;
    public StandingsItemUIList otherItem;


    public void initItem(IDictionary data)
    {
        string winner_id = data["winner"].ToString();
        long time = long.Parse(data["time"].ToString());
        // bgS needs at least two sprites: index 1 for a win and index 0 for a loss; each label is
        // wrapped in a rich-text color tag.
        if (winner_id == (PlayerManager.GetInstance().PlayerId))
        {
            bg.sprite = bgS[1];
            IsWin_text.text = string.Format("<color=#FFE357>{0}</color>","胜利");
        }
        else
        {
            bg.sprite = bgS[0];
            IsWin_text.text = string.Format("<color=#EC3929>{0}</color>","失败");
        }
        formatTime(time);
        IList allPlayers = (IList)data["players"];
       
        // Every entry whose playerId differs from the local id is written to otherItem, so with
        // more than two players only the last such entry stays visible.
        for (int i = 0; i < allPlayers.Count; i++)
        {
            IDictionary item = (IDictionary)allPlayers[i];
            if (item["playerId"].ToString() == PlayerManager.GetInstance().PlayerId)
            {
                
                // The trophy change is shown only for the local player.
                AddTrophyNum_Text.text = item["winTrophy"].ToString();
                myItem.TrophyNum.text = item["trophy"].ToString();
                myItem.winnerName_Text.text = item["name"].ToString();
                myItem.Level_Text.text = "Lv."+ item["level"].ToString();
                HeadTableGenerate headData =DataGenerateManager<HeadTableGenerate>.GetData(item["headId"].ToString());
                myItem.S_HeadIcon.sprite = ResManager.GetHeadIconAtlas().GetSprite(headData.m_Icon);
                myItem.HeadPraent.transform.SetScale(new Vector3(0.55f,0.55f, 1),false);
                ItemTableGenerate headKuang = DataGenerateManager<ItemTableGenerate>.GetData(item["headFrame"].ToString());
                myItem.S_HeadKuang.sprite = ResManager.GetSpecAtlas().GetSprite(headKuang.m_Icon);
                // Turns the stage value into an icon number: 1 stays 1, and any other value
                // becomes stage/2 + 1 with integer division, so 2 and 3 both give 2, and 4 and 5
                // give 3.
                int stage = int.Parse(item["stage"].ToString());
                if (stage!=1)
                {
                    stage = stage/2 + 1;
                }
                myItem.StateImage.sprite = ResManager.GetDanIconAtlas().GetSprite("Login_DanIcon_" + stage);
                IList soldiers = (IList)item["soldiers"];
                // Each soldier id fills the image at the same index; more soldiers than SkilImage
                // entries throws, and fewer leave the remaining images unchanged.
                for (int j = 0; j < soldiers.Count; j++)
                {
                    SoldierTableGenerate soldierData = DataGenerateManager<SoldierTableGenerate>.GetData(soldiers[j].ToString());
                    myItem.SkilImage[j].sprite = ResManager.GetItemAtlas().GetSprite(soldierData.m_Icon);
                
                }


            }
            else
            {
                otherItem.TrophyNum.text = item["trophy"].ToString();
                otherItem.winnerName_Text.text = item["name"].ToString();
                otherItem.Level_Text.text = "Lv." + item["level"].ToString();
                otherItem.HeadPraent.transform.SetScale(new Vector3(0.55f, 0.55f, 1), false);
                HeadTableGenerate headData = DataGenerateManager<HeadTableGenerate>.GetData(item["headId"].ToString());
                otherItem.S_HeadIcon.sprite = ResManager.GetHeadIconAtlas().GetSprite(headData.m_Icon);
                ItemTableGenerate headKuang = DataGenerateManager<ItemTableGenerate>.GetData(item["headFrame"].ToString());
                otherItem.S_HeadKuang.sprite = ResManager.GetSpecAtlas().GetSprite(headKuang.m_Icon);
                int stage = int.Parse(item["stage"].ToString()) ;
                if (stage != 1)
                {
                    stage = stage / 2 + 1;
                }
                otherItem.StateImage.sprite = ResManager.GetDanIconAtlas().GetSprite("Login_DanIcon_" + stage);
                IList soldiers = (IList)item["soldiers"];
                for (int j = 0; j < soldiers.Count; j++)
                {
                    SoldierTableGenerate soldierData = DataGenerateManager<SoldierTableGenerate>.GetData(soldiers[j].ToString());
                    otherItem.SkilImage[j].sprite = ResManager.GetItemAtlas().GetSprite(soldierData.m_Icon);
                
                }
            }

        }


    }

    

    /// <summary>
    /// Treats ms as an elapsed duration and drops minutes and seconds. For example, 90,000,000
    /// gives day 1 and hour 1, shown as "01天01时前", while 3,000,000 gives 0 and 0, shown as
    /// "&lt;1小时前". Days of 10 or more are not padded.
    /// </summary>
    public void formatTime(long ms)
    {
        int ss = 1000;
        int mi = ss * 60;
        int hh = mi * 60;
        int dd = hh * 24;

        long day = ms / dd;
        long hour = (ms - day * dd) / hh;

        string sDay = day < 10 ? "0" + day : "" + day; //天
        string sHour = hour < 10 ? "0" + hour : "" + hour;//小时

        if (sDay.Equals("00"))
        {
            if (sHour.Equals("00"))
            {
                Time_Text.text = "<1小时前";
            }
            else {
                Time_Text.text = sHour + "时前";
            }
        }
        else 
        {
            Time_Text.text = sDay + "天" + sHour + "时前";
        }
      
    }


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnDisable()
    {
        // Relies on MyStandingsWindow.Instance being set and hands this row back to that window's
        // pool.
        MyStandingsWindow.Instance.pushPoolLand(this);
    }

}

/// <summary>
/// Groups one side's widget references so myItem and otherItem can be wired in the Inspector as
/// nested fields.
/// </summary>
[Serializable]
public class StandingsItemUIList
{
    public Image StateImage;
    public Text winnerName_Text;
    public Text TrophyNum;
    public Image[] SkilImage;
    public Image S_HeadIcon;
    public Image S_HeadKuang;
    public Text Level_Text;
    public GameObject HeadPraent;
}
