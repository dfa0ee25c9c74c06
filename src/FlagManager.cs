/*
 * Drives the on-screen flag for a contested point, along with its overlay UI. ChangeFlagColor is
 * the entry point. It may fire guide skill prompts, then calls SetFlag to swap the rising-flag
 * materials on FlagGameManager, writes the "val/100" text and sets a target share for the shader.
 * Each frame, Update tweens the material's _Center toward that target and runs the separate GanShe
 * countdown, which drains Icon's fill. Awake stores the component in a static field, so the last
 * instance to wake is the one Instance returns. Start relies on PlayerManager and Camera.main
 * already existing.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlagManager : MonoBehaviour
{

    /// <summary>
    /// Set in Awake and read through Instance; any later FlagManager overwrites it.
    /// </summary>
    static FlagManager m_Instance;
    [SerializeField]
    Material myMaterial;
    [SerializeField]
    TextMesh m_TextMesh;
    [SerializeField]
    GameObject UIRoot;
    [SerializeField]
    Image Icon;
    /// <summary>
    /// Seconds left on the GanShe countdown. maxTime keeps the starting value so that fillAmount
    /// runs from 1 down toward 0.
    /// </summary>
    float time;
    readonly float progressTime = 2f;                     
    float maxTime = 1f;                     
    bool isrun;
    [SerializeField]
    GameObject Arrow;
    /// <summary>
    /// six and seven stay true until GuideFixedSkill returns false, so the matching guide prompt is
    /// retried on every qualifying ChangeFlagColor call until then.
    /// </summary>
    bool six = true;                        
    bool seven = true;

    public static FlagManager Instance
    {
        get
        {
            return m_Instance;
        }
    }

    void Awake()
    {
        m_Instance = this;
    }
    Color oldTo = Color.white;          // 旧的颜色

    /// <summary> /// 开始
    void Start()
    {
        // Turns the flag 180 degrees about Y for group-one players.
        if (PlayerManager.GetInstance().IsGroupOne)                     
            transform.localEulerAngles = new Vector3(0, 180, 0);
        // Starts at share 0, white against green, which matches curPer's default of 0.
        myMaterial.SetFloat("_Center", 0f);
        myMaterial.SetColor("_MainColor", Color.white);
        myMaterial.SetColor("_SecondColor", Color.green);
        UIRoot.transform.LookAt(Camera.main.transform);                 
    }

    /// <summary>
    /// Restarts the countdown at t seconds. If t is zero or negative, the next Update hides the
    /// icon before any division by maxTime happens.
    /// </summary>
    public void GanShe(float t)
    {
        maxTime = time = t;
        UIRoot.transform.LookAt(Camera.main.transform);
        Icon.transform.parent.gameObject.SetActive(true);
        isrun = true;
    }

    public void ShowArrow()
    {
        Arrow.SetActive(true);
    }

    public void HideArrow()
    {
        Arrow.SetActive(false);
    }


    void Update()
    {
        UpdateChangeFlagProgress();
        if (isrun)
        {
            // Tested before subtracting, so the frame that reaches zero sets the fill to 0, hides
            // the icon and stops.
            if (time <= 0)
            {
                Icon.fillAmount = 0;
                Icon.transform.parent.gameObject.SetActive(false);
                isrun = false;
                return;
            }
            time -= Time.deltaTime;
            Icon.fillAmount = time / maxTime;
        }
    }

    void UpdateChangeFlagProgress()
    {
        if (!runProgress)
        {
            return;
        }
        // The step is (perTo - perFrom) / progressTime per second, so any change of share takes
        // about progressTime = 2 seconds whatever its size; e.g. 0.2 to 0.5 moves 0.15 per second.
        curPer += (perTo - perFrom) / progressTime * Time.deltaTime;
                        
        // The direction comes from the sign of perTo minus perFrom. An overshoot is clamped so
        // curPer ends exactly on perTo; for example, going from 0.5 to 0.2 stops once curPer is at
        // or below 0.2.
        if (perTo > perFrom)
        {
            if (curPer >= perTo)
            {
                curPer = perTo;
                runProgress = false;
            }
        }
        else
        {
            if (curPer <= perTo)
            {
                curPer = perTo;
                runProgress = false;
            }
        }


        myMaterial.SetFloat("_Center", curPer);
    }

    /// <summary>
    /// curPer is the share the shader shows now; perFrom and perTo are the start and target of the
    /// current tween.
    /// </summary>
    float curPer;
    float perFrom;
    float perTo;
    bool runProgress;
    /// <summary>
    /// val is on a 0 to 100 scale: val 35 gives the text "35/100" and a target of 0.35. perFrom is
    /// taken from curPer, so a call made mid-tween continues from the current position and
    /// recomputes the step from the new gap.
    /// </summary>
    public void ChangeFlagColor(Color from, Color to, float val)
    {
        if (PlayerManager.GetInstance().GuiState.Equals(GuideState.six))
        {
            // The prompt fires only toward red, above 10 in guide state six or above 20 in state
            // seven.
            if (to.Equals(Color.red) && val > 10 && six)
                six = MainUiWindow.Instance.GuideFixedSkill(1);
        }
        else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.seven))
        {
            if (to.Equals(Color.red) && val > 20 && seven)
                seven = MainUiWindow.Instance.GuideFixedSkill(0);
        }

        SetFlag(to, val);               
        m_TextMesh.text = string.Format("{0}/{1}", val, 100);
        perFrom = curPer;
        float per = val / 100f;
        myMaterial.SetColor("_MainColor", from);
        myMaterial.SetColor("_SecondColor", to);
        perTo = per;
        // If the share is unchanged, no new tween starts.
        if (!perTo.Equals(perFrom))                 
            runProgress = true;
    }





    /// <summary>
    /// The last val SetFlag acted on, starting at 0.
    /// </summary>
    float oldVal = 0;
    /// <summary>
    /// Red rising or green falling shows red; red falling or green rising shows green. A repeated
    /// val hides the up flags and shows "qizi_none". Nothing happens, and oldVal stays put, while
    /// FlagGameManager.Instance is null.
    /// </summary>
    void SetFlag(Color to, float val)
    {
        if (FlagGameManager.Instance != null)
        {
            if (oldVal != val)
            {
                if (!FlagGameManager.Instance.UpFlag.gameObject.activeSelf)// 如果上飞旗没有显示，就让它显示出来
                {
                    FlagGameManager.Instance.UpFlag.gameObject.SetActive(true);
                    FlagGameManager.Instance.UpFlag1.gameObject.SetActive(true);
                }

                if (to == Color.red)
                {
                    if (oldVal < val)
                    {
                        FlagGameManager.Instance.UpFlag.material = ResourceManager.Load<Material>("UpFlag_Red");
                        FlagGameManager.Instance.UpFlag1.material = ResourceManager.Load<Material>("UpFlag_Red");
                        FlagGameManager.Instance.Flag.material.mainTexture = ResourceManager.Load<Texture>("qizi_red");
                    }
                    else if (oldVal > val)// 绿色进入 红色流失
                    {
                        FlagGameManager.Instance.UpFlag.material = ResourceManager.Load<Material>("UpFlag_Green");
                        FlagGameManager.Instance.UpFlag1.material = ResourceManager.Load<Material>("UpFlag_Green");
                        FlagGameManager.Instance.Flag.material.mainTexture = ResourceManager.Load<Texture>("qizi_green");
                    }
                }
                else if (to == Color.green)
                {
                    if (oldVal < val)// 红色流失
                    {
                        FlagGameManager.Instance.UpFlag.material = ResourceManager.Load<Material>("UpFlag_Green");
                        FlagGameManager.Instance.UpFlag1.material = ResourceManager.Load<Material>("UpFlag_Green");
                        FlagGameManager.Instance.Flag.material.mainTexture = ResourceManager.Load<Texture>("qizi_green");
                    }
                    else if (oldVal > val)
                    {
                        FlagGameManager.Instance.UpFlag.material = ResourceManager.Load<Material>("UpFlag_Red");
                        FlagGameManager.Instance.UpFlag1.material = ResourceManager.Load<Material>("UpFlag_Red");
                        FlagGameManager.Instance.Flag.material.mainTexture = ResourceManager.Load<Texture>("qizi_red");
                    }
                }
                // Updated only when val changed, including for colors other than red and green.
                oldVal = val;
            }
            else
            {
                if (FlagGameManager.Instance.UpFlag.gameObject.activeSelf)// 如果上飞旗正在显示，就把它隐藏
                {
                    FlagGameManager.Instance.UpFlag.gameObject.SetActive(false);
                    FlagGameManager.Instance.UpFlag1.gameObject.SetActive(false);
                    FlagGameManager.Instance.Flag.material.mainTexture = ResourceManager.Load<Texture>("qizi_none");
                }
            }
        }
    }
}
