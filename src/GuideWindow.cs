/*
 * Runs a step-by-step tutorial overlay: each step is a delegate in GuideEventArray that can show a
 * talking character and must register one target GameObject through AddGuide. Next runs the step
 * at currentIndex, then fits a circular or rectangular mask over that target and places an arrow
 * above it. When a step registers no target, Next hides the overlay and may advance the player's
 * guide state. Callers must call Restore and then one init method before the first Next. ShowTalk,
 * shuohua and SetTalk then type out the hint one character at a time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 新手引导
/// </summary>
public class GuideWindow : UIWindowBase
{
    /// <summary>
    /// Targets in step order. Entry i must be added by the step at index i, because Next reads
    /// guideList[currentIndex] straight after running that step.
    /// </summary>
    [HideInInspector]
    public List<GuideUIList> guideList = new List<GuideUIList>();
    /// <summary>
    /// Index of the next step to run. It also indexes guideList, and it only rises after a target
    /// has been masked.
    /// </summary>
    private int currentIndex = 0;//当前需要遮罩的索引
    /// <summary>
    /// Once set, every later Next call takes the hide-and-return path until Restore clears it.
    /// </summary>
    private bool isFinish;//是否已经完成

    public delegate void GuideEvent();
    /// <summary>
    /// Steps run by Next. Nothing here checks the count, so a list shorter than the calls to Next
    /// simply stops adding targets, and the guide ends.
    /// </summary>
    public List<GuideEvent> GuideEventArray = new List<GuideEvent>();//引导事件

    public CircleGuidance CircleGuidanceMaskPrefabs;//圆形遮罩
    public RectGuidance RectGuidanceMaskPrefabs;//矩形遮罩

    public Image InitImage; //初始化遮罩位置用

    /// <summary>
    /// Set in Awake, so it points at the most recently awakened window. The step lambdas and the
    /// delayed callback reach the window through it.
    /// </summary>
    public static GuideWindow Instance; //实例

    public Canvas UIcanvas; //Canvas

    #region 新手介绍

    public Animator Character;//角色骨骼动画
    public Animator CharacterTalk;
    public Animator TextTalk;
    public Text Talk;

    /// <summary>
    /// Characters of the current hint, filled by ShowTalk and consumed by SetTalk.
    /// </summary>
    [HideInInspector]
    public char[] talk;
    /// <summary>
    /// Read position in talk. It is reset by shuohua and can jump by two when a colour marker is
    /// met.
    /// </summary>
    [HideInInspector]
    public int talkIndex;

    /// <summary>
    /// The callback given to CloseUIWindow destroys the window, so a closed guide is rebuilt rather
    /// than reused.
    /// </summary>
    public void Close()
    {
        UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }

    #endregion 新手介绍




    [SerializeField]
    private RectTransform CharacterRTF;
    [SerializeField]
    private RectTransform TalkRTF;
    private void Awake()
    {
        // No guard against a second window, so opening another copy silently replaces the static
        // reference.
        Instance = this;
    }

    public override void OnOpen()
    {
        // Requires a GameObject named DefaultUI with a Canvas. Otherwise GetComponent throws here
        // and the arrow can never be positioned.
        UIcanvas = GameObject.Find("DefaultUI").GetComponent<Canvas>();
        //初始化遮罩数据
        CircleGuidanceMaskPrefabs.shrinkTime = 0;
        RectGuidanceMaskPrefabs.shrinkTime = 0;
        CircleGuidanceMaskPrefabs.Init(InitImage);
        RectGuidanceMaskPrefabs.Init(InitImage);
        // Invoke finds the method by its string name, so renaming initGuidanceTime silently stops
        // the timing change.
        Invoke("initGuidanceTime", 0.1f);
        GetText("NextText").text = GameManager.GetLanguageByString("Guide_0");
    }
    private void initGuidanceTime()
    {
        CircleGuidanceMaskPrefabs.shrinkTime = 0.5f;
        RectGuidanceMaskPrefabs.shrinkTime = 0.5f;
    }

    /// <summary>
    /// Each entry is one step, and its position must equal the currentIndex callers pass. HideTalk
    /// runs before ShowTalk so the character is laid out while hidden. Steps without a hint keep
    /// the previous bubble.
    /// </summary>
    public void initGuideEventArray()
    {
        GuideEventArray.Add(() =>
        {
            HideTalk(2);
            ShowTalk(GameManager.GetLanguageByString("Guide_1"), 2);
            var obj = HomeWindow.Instance.GetGameObject("PVPBtn");
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            HideTalk(3);
            ShowTalk(GameManager.GetLanguageByString("Guide_2"), 3);
            var obj = MessageBoxWindow.Instance.GetGameObject("SureBtn");
            Instance.AddGuide(obj);
        });


        GuideEventArray.Add(() =>
        {
            // This step and the ones every three steps after it use FormationSoldierGroups[0] to
            // [4]. Each is followed by a ChooseFormationWindow entry and a SoldierBattleBtn step,
            // so the list needs at least five groups.
            var obj = LoginWindow.Instance.FormationSoldierGroups[0].gameObject;
            Instance.AddGuide(obj);
        });
        GuideEventArray.Add(() =>
        {
            HideTalk(4);
            ShowTalk(GameManager.GetLanguageByString("Guide_3"), 4);
            var obj = ChooseFormationWindow.Instance.GetRectTransform("Content").GetChild(0).Find("SoldierInfo").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            HideTalk(25);
            ShowTalk(GameManager.GetLanguageByString("Guide_4"), 25);
            var obj = FormationTipsWindow.Instance.GetRectTransform("SoldierBattleBtn").gameObject;
            Instance.AddGuide(obj);
        });


        GuideEventArray.Add(() =>
        {
            HideTalk(26);
            ShowTalk(GameManager.GetLanguageByString("Guide_5"), 26);
            var obj = LoginWindow.Instance.FormationSoldierGroups[1].gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            HideTalk(27);
            ShowTalk(GameManager.GetLanguageByString("Guide_6"), 27);
            var obj = ChooseFormationWindow.Instance.GetRectTransform("Content").GetChild(0).Find("SoldierInfo").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = FormationTipsWindow.Instance.GetRectTransform("SoldierBattleBtn").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = LoginWindow.Instance.FormationSoldierGroups[2].gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = ChooseFormationWindow.Instance.GetRectTransform("Content").GetChild(0).Find("SoldierInfo").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = FormationTipsWindow.Instance.GetRectTransform("SoldierBattleBtn").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = LoginWindow.Instance.FormationSoldierGroups[3].gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = ChooseFormationWindow.Instance.GetRectTransform("Content").GetChild(0).Find("SoldierInfo").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = FormationTipsWindow.Instance.GetRectTransform("SoldierBattleBtn").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = LoginWindow.Instance.FormationSoldierGroups[4].gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = ChooseFormationWindow.Instance.GetRectTransform("Content").GetChild(0).Find("SoldierInfo").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = FormationTipsWindow.Instance.GetRectTransform("SoldierBattleBtn").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            HideTalk(5);
            ShowTalk(GameManager.GetLanguageByString("Guide_7"), 5);
            var obj = LoginWindow.Instance.GetGameObject("FormationSaveBtn");
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            HideTalk(6);
            ShowTalk(GameManager.GetLanguageByString("Guide_8"), 6);
            var obj = LoginWindow.Instance.GetGameObject("FormationUseBtn");
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            HideTalk(7);
            ShowTalk(GameManager.GetLanguageByString("Guide_9"), 7);

            var obj = LoginWindow.Instance.GetRectTransform("MainToggle").Find("OFF").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            // Instance is this window, as set in Awake, so this is the same call the other steps
            // make without the prefix.
            Instance.HideTalk(8);
            Instance.ShowTalk(GameManager.GetLanguageByString("Guide_10"), 8);

            var obj = HomeWindow.Instance.GetGameObject("PVPBtn");
            Instance.AddGuide(obj);
        });

    }

    /// <summary>
    /// Appends six steps for the soldier-upgrade tutorial; two show a hint, the last two only hide
    /// the character. These steps index from zero only if Restore ran first.
    /// </summary>
    public void initUpgradeSoldierGuideEventArray()
    {
        GuideEventArray.Add(() =>
        {
            HideTalk(21);
            ShowTalk(GameManager.GetLanguageByString("Guide_11"), 21);

            var obj = LoginWindow.Instance.GetRectTransform("SkillToggle").Find("OFF").gameObject;
            Instance.AddGuide(obj);
        });
        GuideEventArray.Add(() =>
        {
            HideTalk(22);
            ShowTalk(GameManager.GetLanguageByString("Guide_12"), 22);
            var obj = LoginWindow.Instance.GetGameObject("SkillContent").transform.GetChild(0).Find("BG").gameObject;
            Instance.AddGuide(obj);
        });
        GuideEventArray.Add(() =>
        {
            var obj = UpgradeSoldierSkillWindow.Instance.GetGameObject("UpgradeBtn");
            Instance.AddGuide(obj);
        });
        GuideEventArray.Add(() =>
        {
            var obj = UpgradeSoldierSkillWindow.Instance.GetGameObject("CloseBtn");
            Instance.AddGuide(obj);
        });
        // HideTalk with no ShowTalk after it leaves the character and bubble hidden, so this step
        // and the next show only the mask and arrow.
        GuideEventArray.Add(() =>
        {
            HideTalk(22);
            var obj = LoginWindow.Instance.GetRectTransform("MainToggle").Find("OFF").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            Instance.HideTalk(8);
            var obj = HomeWindow.Instance.GetGameObject("PVPBtn");
            Instance.AddGuide(obj);
        });
    }

    /// <summary>
    /// Appends five steps for the skill-upgrade tutorial. Only the first four register targets, so
    /// the Next call that runs the fifth step takes the end-of-guide path.
    /// </summary>
    public void initUpgradeSkillGuideEventArray()
    {
        GuideEventArray.Add(() =>
        {
            var obj = LoginWindow.Instance.GetRectTransform("SkillToggle").Find("OFF").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            // No HideTalk first, so the character keeps whatever layout the last HideTalk set.
            ShowTalk(GameManager.GetLanguageByString("Guide_13"), 23);
            var obj = LoginWindow.Instance.GetGameObject("SkillBtn");
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            var obj = LoginWindow.Instance.GetGameObject("SkillContent").transform.GetChild(0).Find("BG").gameObject;
            Instance.AddGuide(obj);
        });

        GuideEventArray.Add(() =>
        {
            HideTalk(23);
            var obj = UpgradeSoldierSkillWindow.Instance.GetGameObject("UpgradeBtn");
            Instance.AddGuide(obj);
        });
        // Registers no target. If the Next call that runs this step was made in state five, it
        // already moves the state to six, and the delayed Next below then returns at its state
        // check.
        GuideEventArray.Add(() =>
        {
            ShowTalk(GameManager.GetLanguageByString("Guide_14"), 24);
            GameManager.DelayedFunc(2, (_o) =>
            {
                // The window may be destroyed during the 2-second delay, so Instance is checked
                // before use.
                if (Instance != null)
                {
                    Instance.HideTalk(24);
                    Instance.Next(2, GuideState.five);
                }
            });

        });

    }
    /// <summary>
    /// 添加引导事件
    /// </summary>
    /// <param name="guideEvent"></param>
    public void AddGuideEvent(GuideEvent guideEvent)
    {
        // Lets other code append steps after an init method. The step's position becomes the
        // currentIndex at which Next will run it.
        GuideEventArray.Add(guideEvent);
    }


    /// <summary>
    /// 添加辅助挂点
    /// </summary>
    public void AddGuide(GameObject obj)
    {
        // Targets without an Image are skipped with a log. The step then adds nothing, so Next
        // sees currentIndex >= guideList.Count and ends the whole guide.
        if (obj.GetComponent<Image>() == null)
        {
            Debug.Log(obj.name + "Image=Null,新手引导执行失败!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
            return;
        }
        guideList.Add(new GuideUIList(obj));
    }

    /// <summary>
    /// 重置
    /// </summary>
    public void Restore()
    {
        // Shows the arrow again, so IsGuiding returns true until the next guide finishes.
        currentIndex = 0;
        isFinish = false;
        GetRectTransform("Arrow").gameObject.SetActive(true);
        GuideEventArray.Clear();
        guideList.Clear();
    }
    /// <summary>
    /// 下一个
    /// </summary>
    /// <param name="MaskType">辅助挂点类型 1为圆形 2为矩形</param>
    /// <param name="state">当前新手阶段</param>
    /// <param name="atCurrentIndex">当前引导进度</param>
    public void Next(int MaskType, GuideState state, int atCurrentIndex = -1)
    {

        // Calls made for a different tutorial stage than the player's current GuiState are
        // ignored.
        if (state != PlayerManager.GetInstance().GuiState)
        {
            return;
        }
        // Lets a caller say which step it expects. Example: a button wired for step 3 calls
        // Next(2, state, 3); if currentIndex is 4 the call is dropped, so a double click cannot
        // skip a step.
        if (atCurrentIndex != -1 && atCurrentIndex != currentIndex)
        {
            Debug.Log("currentIndex:" + currentIndex);
            return;
        }

        // The step runs before the target is read, because it is the step that appends
        // guideList[currentIndex].
        if (GuideEventArray.Count > currentIndex)
        {
            GuideEventArray[currentIndex]?.Invoke();
        }
        // Moves the window to last among its siblings so it draws above them.
        transform.SetSiblingIndex(transform.parent.childCount - 1);
        // Reached when the step added no target. Example: with four targets and currentIndex 4,
        // the guide hides its mask and arrow and stops.
        if (isFinish || currentIndex >= guideList.Count)
        {
            // Only stage five advances, to six, and the new stage is sent to the server with
            // action id 10125.
            if (PlayerManager.GetInstance().GuiState == GuideState.five)
            {
                PlayerManager.GetInstance().GuiState = GuideState.six;
                NetworkManager.SendMessage(new Dictionary<string, object>()
                { { "actionId", "10125" },  { "stage", (int)PlayerManager.GetInstance().GuiState }});
            }
            RectGuidanceMaskPrefabs.gameObject.SetActive(false);
            CircleGuidanceMaskPrefabs.gameObject.SetActive(false);
            GetRectTransform("Arrow").gameObject.SetActive(false);
            isFinish = true;
            return;
        }

        var image = guideList[currentIndex].go.GetComponent<Image>();
        // MaskType 1 selects the circle mask and any other value the rectangle. Exactly one of the
        // two stays active.
        if (MaskType == 1)
        {
            CircleGuidanceMaskPrefabs.Init(image);
            RectGuidanceMaskPrefabs.gameObject.SetActive(false);
            CircleGuidanceMaskPrefabs.gameObject.SetActive(true);
        }
        else
        {
            RectGuidanceMaskPrefabs.Init(image);
            RectGuidanceMaskPrefabs.gameObject.SetActive(true);
            CircleGuidanceMaskPrefabs.gameObject.SetActive(false);
        }

        Vector2 pos = WorldToCanvasPos(UIcanvas, image.transform.position);
        // Raises the arrow by half the target's sizeDelta height. Example: converted position (0,
        // -200) with height 80 gives (0, -160).
        pos.y = pos.y + image.rectTransform.sizeDelta.y * 0.5f;


        GetRectTransform("Arrow").anchoredPosition3D = pos;

        if (currentIndex >= guideList.Count)
        {
            RectGuidanceMaskPrefabs.gameObject.SetActive(false);
            CircleGuidanceMaskPrefabs.gameObject.SetActive(false);
            GetRectTransform("Arrow").gameObject.SetActive(false);
            isFinish = true;
        }

        // Advances only after a target was masked, so the finish path leaves currentIndex where it
        // was.
        currentIndex++;
    }

    public bool IsGuiding()
    {

        // Uses the arrow's own active flag as the guide state. Next hides it on finish and Restore
        // shows it.
        return GetRectTransform("Arrow").gameObject.activeSelf;
    }


    /// <summary>
    /// 世界坐标转Canvas坐标
    /// </summary>
    /// <param name="canvas"></param>
    /// <param name="world"></param>
    /// <returns></returns>
    Vector2 WorldToCanvasPos(Canvas canvas, Vector3 world)
    {
        // Converts the point into the canvas RectTransform's local space. It passes the world
        // position as the screen point and uses a Camera component on the canvas object, or null
        // if that object has none.
        Vector2 position;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, world,
        canvas.GetComponent<Camera>(), out position);
        return position;
    }

    /// <summary>
    /// Records the layout number of the last ShowTalk call.
    /// </summary>
    int curNumber = 0;
    /// <summary>
    /// Only loads the text and shows the character; typing starts when shuohua is called. isNext
    /// only ever turns NextText on; HideTalk turns it off.
    /// </summary>
    public void ShowTalk(string msg, int number, bool isNext = false)
    {
        curNumber = number;
        Talk.text = "";
        talk = msg.ToCharArray();
        if (isNext)
        {
            GetGameObject("NextText").SetActive(true);
        }
        // If the character is already visible, the bubble is switched off and on so it is enabled
        // afresh; otherwise showing the character brings it back.
        if (Character.gameObject.activeSelf)
        {
            TextTalk.gameObject.SetActive(false);
            TextTalk.gameObject.SetActive(true);
        }
        else
        {
            Character.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// num picks a fixed layout for the character. 0 or any number not listed only hides and
    /// un-rotates, leaving the previous layout in place.
    /// </summary>
    public void HideTalk(int num = 0)
    {
        TextTalk.gameObject.SetActive(false);
        Character.gameObject.SetActive(false);
        GetGameObject("NextText").SetActive(false);
        // Rotations are cleared on every call, so the mirroring set by layout 6 does not leak into
        // other layouts.
        CharacterRTF.eulerAngles = new Vector3(0, 0, 0);
        TalkRTF.eulerAngles = new Vector3(0, 0, 0);
        switch (num)
        {
            case 1:
            case 2:
            case 3:
            case 12:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
                // Docks the character at the parent's right edge with width 100, then overwrites
                // anchoredPosition to move it 133 units left.
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 100);
                CharacterRTF.anchoredPosition3D = new Vector3(-133, 0, 0);
                break;
            case 4:
            case 5:
            case 7:
            case 9:
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 100);
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 100);
                CharacterRTF.anchoredPosition3D = new Vector3(-140, 0, 0);
                break;
            case 6:
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, 100);
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 100);
                CharacterRTF.anchoredPosition3D = new Vector3(140, 0, 0);
                // Layout 6 docks at the bottom-left and turns the character 180 degrees around Y.
                // TalkRTF gets the same local turn.
                CharacterRTF.eulerAngles = new Vector3(0, 180, 0);
                TalkRTF.localEulerAngles = new Vector3(0, 180, 0);
                break;
            case 8:
            case 13:
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 100);
                // The anchors are reset after docking, so the character is centred vertically on
                // the right edge rather than held at an edge.
                CharacterRTF.anchorMin = new Vector2(1, 0.5f);
                CharacterRTF.anchorMax = new Vector2(1, 0.5f);
                CharacterRTF.anchoredPosition3D = new Vector3(-133, 0, 0);
                break;
            case 10:
            case 11:
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 100);
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Bottom, 0, 100);
                CharacterRTF.anchoredPosition3D = new Vector3(-140, 371, 0);
                break;
            case 21:
            case 22:
            case 23:
            case 24:
                // The centre anchors set here are changed on X by the right-edge docking that
                // follows. The result is anchors at (1, 0.5), then a shift of 133 left and 350
                // down.
                CharacterRTF.anchorMin = new Vector2(0.5f, 0.5f);
                CharacterRTF.anchorMax = new Vector2(0.5f, 0.5f);
                CharacterRTF.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, 100);
                CharacterRTF.anchoredPosition3D = new Vector3(-133, -350, 0);
                break;
        }
    }
    public void shuohua()
    {
        talkIndex = 0;
        Talk.text = "";
        // Cancelling first stops two typing loops from running on the same text when this is
        // called again mid-hint.
        CancelInvoke("SetTalk");
        InvokeRepeating("SetTalk", 0, 0.05f);
        CharacterTalk.SetInteger("Start", 1);
    }
    /// <summary>
    /// Appends one hint character per 0.05 s tick. The markers '|' and '*' are not shown; the
    /// character after them is wrapped in a red or green colour tag.
    /// </summary>
    private void SetTalk()
    {
        if (talkIndex < talk.Length)
        {
            // Example: "a|bc" types "a", then "<color=#FF0000>b</color>" in one tick, then "c". A
            // marker and its character take one tick together.
            if (talk[talkIndex].Equals('|'))
            {
                Talk.text += string.Format("<color=#FF0000>{0}</color>", talk[++talkIndex]);
            }
            else if (talk[talkIndex].Equals('*'))
            {
                Talk.text += string.Format("<color=#31C169>{0}</color>", talk[++talkIndex]);
            }
            else
            {
                Talk.text += talk[talkIndex].ToString();
            }

            talkIndex++;
        }
        else
        {
            CancelInvoke("SetTalk");
            // The talk animation stops one second after the last character, through the "Start"
            // integer going from 1 to 0.
            GameManager.DelayedFunc(1, (_o) =>
            {
                CharacterTalk.SetInteger("Start", 0);
            });
        }
    }
}


/// <summary>
/// 遮罩列表
/// </summary>
[Serializable]
public class GuideUIList
{
    /// <summary>
    /// Target GameObject for one step. Next requires it to have an Image, which is what the mask is
    /// fitted to.
    /// </summary>
    public GameObject go;//遮罩位置
    public GuideUIList(GameObject go)
    {
        this.go = go;
    }
}
