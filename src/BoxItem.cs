/*
 * A reward box slot with a millisecond countdown. With time left, InitBox renders it with upTime
 * and schedules upm_OpenTiem once a second. With none, it shows the box ready at once. Both paths
 * reach the same ready state: the waiting animation, the ready text, noNode shown and the slot
 * moved to first sibling. Clicks do nothing before that. The first ready click swaps to the
 * opening animator and sends action 10119 with the item uid. AniSca shrinks the slot to nothing
 * and destroys it.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BoxItem : MonoBehaviour
{
    public string m_itemUid;
    public string m_boxUId;
    public float m_OpenTiem;
    public GameObject noNode;
    public Animator Box_Anim;
    public Animator Box_Open;
    public GameObject Box_OpenPraent;
    public Text TimeText;

    /// <summary>
    /// openTime is in milliseconds. A positive value starts a once-a-second countdown. Zero or less
    /// shows the box as ready to open.
    /// </summary>
    public void InitBox(string itemUid, float openTime)
    {
        m_itemUid = itemUid;
        m_OpenTiem = openTime;

        //开启箱子
        if (m_OpenTiem > 0)
        {
            // This raw number is overwritten at once by upTime below.
            TimeText.text = openTime.ToString();
            noNode.SetActive(false);
            Box_Anim.gameObject.SetActive(true);
            Box_OpenPraent.gameObject.SetActive(false);
            upTime(m_OpenTiem);
            // Invoke finds the tick by its string name, so renaming upm_OpenTiem stops the
            // countdown without an error.
            Invoke("upm_OpenTiem",1f);
        }
        else
        {
            Box_Anim.gameObject.SetActive(true);
            Box_OpenPraent.gameObject.SetActive(false);
            //开启动画
            Box_Anim.Play("Box_WaitOpen");
            noNode.SetActive(true);
            TimeText.text = GameManager.GetLanguageByString("BoxItem_0");
            // Index 0 puts ready boxes first among their siblings.
            transform.SetSiblingIndex(0);
        }
        
    }

    public void UpdateItemBox()
    {
        if (m_OpenTiem <= 0)
        {
            TimeText.text = GameManager.GetLanguageByString("BoxItem_0");
        }
    }

    public void AniSca()
    {
        
        transform.Find("BG").gameObject.SetActive(false);
        transform.Find("Unlock").gameObject.SetActive(false);
        var sca = transform.GetComponent<RectTransform>();
        Sequence sc = DOTween.Sequence();
        // DOSizeDelta takes a Vector2, so the 0.5 z is dropped. The slot shrinks to 0 by 0 over
        // 0.25 s, then on_tween_end destroys it.
        sc.Append(sca.DOSizeDelta(new Vector3(0, 0, 0.5f), 0.25f).OnComplete(on_tween_end));
    }

    public void on_tween_end()
    {
        Destroy(transform.gameObject);
    }

  

    public void upTime(float time) 
    {
        string str = "";
        //获取小时
        float totalHours = time / (1000f * 3600f);
        int hour = (int)totalHours; 
        int min = (int)((totalHours - hour)*60);
        // A whole-minute value of 0 is shown as 1. Less than a minute left reads as one minute,
        // and exactly 2 hours reads as 2 hours 1 minute.
        if (min == 0)
        {
            min = 1;
        }

        if (hour > 0)
        {
            str = hour + GameManager.GetLanguageByString("BoxItem_1") + min + GameManager.GetLanguageByString("BoxItem_2");
        }
        else
        {
            str = min + GameManager.GetLanguageByString("BoxItem_2");
        }

        TimeText.text = str;
    }

    public void formatTime(long ms)
    {
        int ss = 1000;
        int mi = ss * 60;
        int hh = mi * 60;
        int dd = hh * 24;

        // ms is split by repeated subtraction. Example: 3,723,000 ms gives 0 days, 1 hour, 2
        // minutes and 3 seconds, shown as 01:02:03.
        long day = ms / dd;
        long hour = (ms - day * dd) / hh;
        long minute = (ms - day * dd - hour * hh) / mi;
        long second = (ms - day * dd - hour * hh - minute * mi) / ss;
        long milliSecond = ms - day * dd - hour * hh - minute * mi - second * ss;

        string sDay = day < 10 ? "0" + day : "" + day; //天
        string sHour = (hour < 10) ? "0" + hour : "" + hour;//小时
        string sMinute = (minute < 10) ? "0" + minute : "" + minute;//分钟
        string sSecond = (second < 10) ? "0" + second : "" + second;//秒
        string sMilliSecond = (milliSecond < 10) ? "0" + milliSecond : "" + milliSecond;//毫秒

        if (milliSecond >= 100)
        {
            sMilliSecond = "" + sMilliSecond;
        }
        else
        {
            sMilliSecond = "0" + sMilliSecond;
        }
        // Only the hour, minute and second strings reach the label, each padded to two digits when
        // below 10.
        TimeText.text = sHour + ":" + sMinute + ":" + sSecond;
    }

    void Start () 
    {
        gameObject.GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        // Clicks are ignored while the countdown is still running, and once the box is opening.
        if (m_OpenTiem > 0 || Box_OpenPraent.activeSelf)
        {
            //正在开启的
            return;
        }
        Box_Anim.gameObject.SetActive(false);
        Box_OpenPraent.SetActive(true);
        Box_Open.Play("Box_Open");
        NetworkManager.SendMessage(new Dictionary<string, object>{{"actionId", 10119}, {"itemUid", m_itemUid}});
    }

    void upm_OpenTiem()
    {
        if (m_OpenTiem > 0)
        {
            // Each tick removes 1000 ms. The next tick is scheduled only while time remains, so
            // the chain ends on reaching zero.
            m_OpenTiem = m_OpenTiem - 1 * 1000;
            upTime(m_OpenTiem);
            if (m_OpenTiem <= 0)
            {
                noNode.SetActive(true);
                //开启动画
                Box_Anim.Play("Box_WaitOpen");
                TimeText.text = GameManager.GetLanguageByString("BoxItem_0");
                transform.SetSiblingIndex(0);
            }
            else
            {
                noNode.SetActive(false);
                Invoke("upm_OpenTiem",1f);
            }
        }
    }

}
