/*
 * Fills one leaderboard row either from a RankItemData or, for the player's own row, from
 * RankManager and PlayerManager. Ranks 1 to 3 get their own background color and a medal sprite.
 * Clicking a row that is not the player's stores its uuid in RankManager.clickUUid and asks the
 * owning RankingWindow to show its tip panel at the pointer. The add-friend button in that panel
 * later reads the stored uuid.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class RankItem : MonoBehaviour, IPointerClickHandler
{
    public Image rankBg;

    public Image rankImg;

    public Text rankText;

    public Text nameText;

    public Text numText;

    [SerializeField] private GameObject SelfObj;

    bool isMe = false;

    public RankingWindow rankingWindow;
    
    public RankItemData data;
    
    public void InitRankItem(RankItemData data,bool isSelf = false)
    {
        this.data = data;
        // SelfObj is optional. When it is assigned, it marks a list row whose rank equals the
        // player's own rank, and it stays hidden on the dedicated self row (isSelf).
        if (SelfObj != null)
        {
            if (data.rankOrder == RankManager.GetInstance().selfRankOrder && !isSelf)
            {
                // isMe blocks OnPointerClick, so the player cannot open the tip panel from their
                // own list row.
                isMe = true;
                SelfObj.SetActive(true);
            }
            else
            {
                isMe = false;
                SelfObj.SetActive(false);
            }
        }
        
        
        // Ranks 1, 2 and 3 each get a distinct color. Every other value, including 0 and
        // negatives, falls to the last branch.
        if (data.rankOrder.Equals(1))
        {
            rankBg.color = Utils.GetColorByString("[F2A22DFF]");
        }
        else if (data.rankOrder.Equals(2))
        {
            rankBg.color = Utils.GetColorByString("[6033EBFF]");
        }
        else if (data.rankOrder.Equals(3))
        {
            rankBg.color = Utils.GetColorByString("[2D73D2FF]");
        }
        else
        {
            rankBg.color = Utils.GetColorByString("[9C9790FF]");
        }
        // Only ranks 1 to 3 have a sprite, and it is looked up by name: rank 2 looks up "Rank_2"
        // in the rank atlas. Outside that range the icon is hidden and only the number text shows.
        if (data.rankOrder < 4 && data.rankOrder > 0)
        {
            string name = string.Format("Rank_{0}", data.rankOrder);
            rankImg.sprite = ResManager.GetRankAtlas().GetSprite(name);
            rankImg.gameObject.SetActive(true);
        }
        else
        {
            rankImg.gameObject.SetActive(false);
        }
        rankText.text = data.rankOrder.ToString();
        nameText.text = data.name;
        numText.text = data.trophyNum.ToString();
        // On the self row a rank of 0 means the player is not ranked, so a fixed label replaces
        // the "0". isMe is set here because the SelfObj branch leaves it false whenever isSelf is
        // true.
        if (isSelf)
        {
            isMe = true;
            if(rankText.text.Equals("0"))
            {
                rankText.text = "未上榜";
            }
        }
    }

    /// <summary>
    /// Follows the same color and sprite rules as InitRankItem, but the rank comes from RankManager
    /// and the name and trophies from PlayerManager. data is never assigned here, and isMe keeps
    /// OnPointerClick from reading it.
    /// </summary>
    public void InitSelfRankItem()
    {
        isMe = true;
        int selfRankOrder = RankManager.GetInstance().selfRankOrder;
        if (selfRankOrder.Equals(1))
        {
            rankBg.color = Utils.GetColorByString("[F2A22DFF]");
        }
        else if (selfRankOrder.Equals(2))
        {
            rankBg.color = Utils.GetColorByString("[6033EBFF]");
        }
        else if (selfRankOrder.Equals(3))
        {
            rankBg.color = Utils.GetColorByString("[2D73D2FF]");
        }
        else
        {
            rankBg.color = Utils.GetColorByString("[9C9790FF]");
        }

        if (selfRankOrder < 4 && selfRankOrder > 0)
        {
            string name = string.Format("Rank_{0}", selfRankOrder);
            rankImg.sprite = ResManager.GetRankAtlas().GetSprite(name);
            rankImg.gameObject.SetActive(true);
        }
        else
        {
            rankImg.gameObject.SetActive(false);
        }

        rankText.text = RankManager.GetInstance().selfRankOrder.ToString();
        nameText.text = PlayerManager.GetInstance().Name;
        numText.text = PlayerManager.GetInstance().trophy.ToString();
        if (RankManager.GetInstance().selfRankOrder.Equals(0))
        {
            rankText.text = "未上榜";
        }
    }

    /// <summary>
    /// eventData.pointerEnter is the object under the pointer, which may be a child of this row.
    /// Its world position anchors the tip panel.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if(!isMe)
        {
            RankManager.GetInstance().clickUUid = data.uuid;
            rankingWindow.ShowRankTips(eventData.pointerEnter.transform.position);
        }
    }
}
