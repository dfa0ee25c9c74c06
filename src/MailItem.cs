/*
 * Renders one row of the mail list: its name, its date and whether it has been read. A click shows
 * the mail in MailWindow, marks the row as read and asks the server to mark it read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
public class MailItem : MonoBehaviour
{
    public MailItemData mailItemData;

    [SerializeField] private Text Name;

    [SerializeField] private Text Time;

    [SerializeField] private Image Icon;

    [SerializeField] private GameObject ReadObj;

    public void Init(MailItemData data)
    {
        mailItemData = data;
        Name.text = data.emailName;
        // Only the first ten characters are read as seconds since 1970, so a value of
        // 1700000000123 becomes 1700000000.
        DateTime time = GetDateTime(data.time.ToString());
        Time.text = "(" + time.Year + "-" + time.Month + "-" + time.Day + ")";
        // Rows start in the unread look and switch to the read look in every other case.
        if (mailItemData.readStatus.Equals(MailStatus.UnRead))
        {
            SetOFF();
        }
        else
        {
            SetON();
        }
    }

    private DateTime GetDateTime(string time)
    {
        // Substring throws if the text is shorter than ten characters.
        time = time.Substring(0, 10);
        double timestamp = Convert.ToInt64(time);
        DateTime dtStart = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        dtStart = dtStart.AddSeconds(timestamp).ToLocalTime();
        return dtStart;
    }

    public void OnClick()
    {
        // MailWindow.Instance must be set, so the window has to be open before a row is clicked.
        MailWindow.Instance.ShowMailInfo(mailItemData, this);

        SetON();
        // Only the look changes here; readStatus is left as it was, and the server request goes
        // out only for unread mail.
        if (mailItemData.readStatus.Equals(MailStatus.UnRead))
        {
            NetworkManager.SendMessage(new Dictionary<string, object>()
            {
                { "actionId", 10097 },
                { "emailId", mailItemData.emailId }
            });
        }
    }

    /// <summary>
    /// The ON sprite together with an active ReadObj is the read look.
    /// </summary>
    public void SetON()
    {
        Icon.sprite = ResManager.GetBtnBGAtlas().GetSprite("Mail_ON");
        ReadObj.SetActive(true);
    }

    public void SetOFF()
    {
        Icon.sprite = ResManager.GetBtnBGAtlas().GetSprite("Mail_OFF");
        ReadObj.SetActive(false);
    }
}
