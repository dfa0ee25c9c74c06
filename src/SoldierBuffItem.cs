/*
 * Shows one buff on a unit as an icon whose fill drains with the remaining time. InitTime sets the
 * sprite, the unit and the duration, and AddTime extends the remaining time. Update subtracts the
 * frame time and sets the fill to the remaining time over the initial duration.
 */
using UnityEngine;
using UnityEngine.UI;
public class SoldierBuffItem : MonoBehaviour
{
    [HideInInspector]
    public string buffId;
    [SerializeField]
    private Image Icon;
    public Text TimeText;
    public Text NameText;
    private float time;
    private float maxTime = 1f;
    private Unit soldierUnit;
    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="duration">持续时间</param>
    /// <param name="unit">所在的单元</param>
    public void InitTime(float duration, Unit unit, BuffTableGenerate buffTable)
    {
        Icon.sprite = ResManager.GetItemAtlas().GetSprite(buffTable.m_Icon);
        this.GetComponent<UnityEngine.UI.Image>().sprite = Icon.sprite;
        soldierUnit = unit;
        time = duration;
        maxTime = duration;
    }
    /// <summary>
    /// 增加持续时间
    /// </summary>
    public void AddTime(float duration)
    {
        time += duration;
    }
    /// <summary>
    /// 每0.1秒刷新
    /// </summary>
    private void CountDown()
    {
        if (time <= 0)
        {
            if (soldierUnit != null)
                soldierUnit.RemoveBuff(buffId);
            return;
        }
        TimeText.text = time.ToString("N1");
        time -= 0.1f;
    }
    private void Update()
    {
        if (time <= 0)
        {
            Icon.fillAmount = 0;
            return;
        }
        time -= Time.deltaTime;
        // With a duration of 4, after 1 second time is 3 and the fill is 0.75.
        Icon.fillAmount = time / maxTime;
    }
}
