/*
 * Displays one achievement slot. Init stores the data record, looks up its table row by tableKey,
 * sets the icon, and shows psObj when the record's time is at or before the server timestamp. A
 * record flagged isUp first shows the uPpsObj effect, and SetSprite sets the icon one second
 * later. OnClick takes one of three paths: for a record whose time has been reached it sends a
 * network request, for a record not yet reached it opens the detail window, and for a record with
 * no tableKey it finds a table row by type and shows that row's unlock hint.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Achievement : MonoBehaviour
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private GameObject psObj;
    [SerializeField]
    private GameObject uPpsObj;

    public int id;
    private AchievementData data;
    private AchieveTableGenerate achieveTable;

    public void Init(AchievementData data)
    {
        if (data != null)
        {
            this.data = data;
            if (data.tableKey != null)
            {
                // The table row is cached here and reused by SetSprite and OnClick, so later code
                // assumes it was found for this key.
                achieveTable = DataGenerateManager<AchieveTableGenerate>.GetData(data.tableKey);
                if (data.isUp)
                {
                    uPpsObj.SetActive(true);
                    // Invoke calls by method name, so SetSprite must keep exactly this name or the
                    // delayed icon update silently never happens.
                    Invoke("SetSprite", 1.0f);
                }
                else
                {
                    icon.sprite = ResManager.GetAchievementAtlas().GetSprite(achieveTable.m_Icon);
                }
                // A time equal to the current server timestamp already counts as reached.
                if (data.time <= GameManager.GetServerTimeStamp())
                {
                    psObj.SetActive(true);
                }
                else
                {
                    psObj.SetActive(false);
                }
            }
        }
    }

    private void SetSprite()
    {
        uPpsObj.SetActive(false);
        // Clearing the flag on the shared data object means a later Init with the same record sets
        // the icon at once, without the effect.
        data.isUp = false;
        icon.sprite = ResManager.GetAchievementAtlas().GetSprite(achieveTable.m_Icon);
    }

    public void OnClick()
    {
        SoundManager.BtnClickSFX();
        // Init must have run with non-null data before a click; both reached and unreached
        // branches return, so the code below only runs for records without a tableKey.
        if (data.tableKey != null)
        {
            if (data.time <= GameManager.GetServerTimeStamp())
            {
                Dictionary<string, object> send = new Dictionary<string, object>();
                send.Add("actionId", "10171");
                send.Add("achieveid", data.achieveid);
                NetworkManager.SendMessage(send);
                return;
            }
            else
            {
                AchieveWindow.ShowAchieve(data, achieveTable);
                return;
            }
        }
        else if (achieveTable == null)
        {
            // First row whose m_Type equals the achieveid wins and is cached, so later clicks skip
            // this scan.
            foreach (var item in DataGenerateManager<AchieveTableGenerate>.GetAllData())
            {
                if (item.Value.m_Type.Equals(data.achieveid))
                {
                    achieveTable = item.Value;
                    break;
                }
            }
        }

        if (achieveTable != null)
        {
            MessageHintWindow.ShowMessagePage(GameManager.GetLanguageByString(achieveTable.m_NameId)+GameManager.GetLanguageByString("MessageHint_0"), GameManager.GetLanguageByString(achieveTable.m_UnlockId), 
                delegate (object[] a) { }, null, null, null);
        }
    }
}
