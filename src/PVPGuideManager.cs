/*
 * Runs a numbered PvP tutorial as a state machine held in Step, with two scripts chosen by
 * PlayerManager's GuiState (two or four). Awake resets Step to 1 and publishes the instance.
 * Update turns a left click into a NextStep call only on steps 1, 2, 4, 6 and 8, so steps 3, 5 and
 * 7 wait until NextStep is called directly. Each NextStep case hides guide talk 10, may show a
 * localized line or a MainUiWindow highlight, and in script four may send requests with actionId
 * 10055 for the enemy player. Both Update and NextStep do nothing while a ClearingWindow exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pvp玩法引导管理
/// </summary>
public class PVPGuideManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; null until a PVPGuideManager has woken.
    /// </summary>
    public static PVPGuideManager Instance
    {
        get;
        private set;
    }

    void Awake()
    {
        // Step starts at 1 each time a PVPGuideManager wakes, so the tutorial starts from its
        // first line.
        Step = 1;
        Instance = this;
    }

    /// <summary>
    /// Current tutorial step: cases 1 to 8 act, case 8 leaves it at 9, and any value outside 1 to 8
    /// only increments in NextStep.
    /// </summary>
    public int Step;

    /// <summary>
    /// Callback type for skillCDEvent; the only use of that field in this class is its null check.
    /// </summary>
    public delegate void SkillCDEvent();
    /// <summary>
    /// When set, script four also lets a click advance from step 2, and step 1 passes true instead
    /// of false when it shows Guide_17.
    /// </summary>
    public SkillCDEvent skillCDEvent;

    /// <summary>
    /// 新手引导检测点击动作
    /// </summary>
    void Update()
    {
        // GetMouseButtonDown is true only on the frame of the press, so holding the button
        // advances at most one step.
        if (Input.GetMouseButtonDown(0))
        {
            // Clicks are ignored while the ClearingWindow is open, matching the same guard in
            // NextStep.
            if (ClearingWindow.Instance != null)
                return;
            if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
            {
                // Example in script two: a click at Step 1 shows Guide_16 and the arrow and sets
                // Step 2. The next click hides the arrow, calls GuideSoldier(0) and sets Step 3.
                // Clicks at Step 3 do nothing until NextStep is called directly.
                if (Step.Equals(1) || Step.Equals(2) ||
                    Step.Equals(4) || Step.Equals(6) ||
                    Step.Equals(8))
                {
                    NextStep();
                }
            }
            else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
            {
                // In script four, step 2 advances by click only when skillCDEvent is set;
                // otherwise only a direct NextStep call moves past it.
                if (Step.Equals(1) || (skillCDEvent != null &&
                    Step.Equals(2)) || Step.Equals(4) ||
                    Step.Equals(6) || Step.Equals(8))
                {
                    NextStep();
                }
            }
        }
    }


    /// <summary>
    /// 下一个步骤
    /// </summary>
    public void NextStep()
    {
        // Same guard as Update, so direct callers cannot advance the tutorial while clearing is
        // shown.
        if (ClearingWindow.Instance != null)
            return;
        // Every case checks GuiState itself; if it is neither two nor four, steps 1 to 8 stay
        // unchanged.
        switch (Step)
        {
            case 1:
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                {
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_16"), 10, true);
                    if (FlagManager.Instance)
                        FlagManager.Instance.ShowArrow();
                    Step = 2;
                }
                else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                {
                    // Script four sets Step before the talk and the requests, so Step is already 2
                    // while they run.
                    Step = 2;
                    GuideWindow.Instance.HideTalk(10);
                    //自动释放技能不屏蔽玩家点击释放技能
                    if (skillCDEvent != null)
                    {
                        GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_17"), 10, true);
                    }
                    else
                    {
                        GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_17"), 10, false);
                    }

                    // The same actionId 10055 request for soldier 10001 at level 1 against EnemyId
                    // is sent three times in a row; removing a copy changes how many requests the
                    // server receives.
                    NetworkManager.SendMessage(
                        new Dictionary<string, object>()
                        {
                        {"actionId", "10055"},
                        {"soldierId", 10001},
                        {"level", 1},
                        {"playerId", PlayerManager.GetInstance().EnemyId},
                        });
                    NetworkManager.SendMessage(
                        new Dictionary<string, object>()
                        {
                        {"actionId", "10055"},
                        {"soldierId", 10001},
                        {"level", 1},
                        {"playerId", PlayerManager.GetInstance().EnemyId},
                        });
                    NetworkManager.SendMessage(
                        new Dictionary<string, object>()
                        {
                        {"actionId", "10055"},
                        {"soldierId", 10001},
                        {"level", 1},
                        {"playerId", PlayerManager.GetInstance().EnemyId},
                        });

                }
                break;
            case 2:
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                {
                    GuideWindow.Instance.HideTalk(10);
                    if (FlagManager.Instance)
                        FlagManager.Instance.HideArrow();
                    if (MainUiWindow.Instance)
                        MainUiWindow.Instance.GuideSoldier(0);
                    Step = 3;
                }
                else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                {
                    Step = 3;
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_18"), 10, false);
                    if (MainUiWindow.Instance)
                        MainUiWindow.Instance.GuideSkill(0);
                }
                break;
            case 3:
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                {
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_19"), 10, true);
                    Step = 4;
                }
                else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                {
                    Step = 4;
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_20"), 10, true);
                    // One actionId 10055 request for soldier 15001 against EnemyId.
                    NetworkManager.SendMessage(
                        new Dictionary<string, object>()
                        {
                        {"actionId", "10055"},
                        {"soldierId", 15001},
                        {"level", 1},
                        {"playerId", PlayerManager.GetInstance().EnemyId},
                        });
                }
                break;
            case 4:
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                {
                    GuideWindow.Instance.HideTalk(10);
                    // Script two highlights soldier index 1 here, after index 0 at step 2.
                    if (MainUiWindow.Instance)
                        MainUiWindow.Instance.GuideSoldier(1);
                    Step = 5;
                }
                else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                {
                    Step = 5;
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_21"), 10, false);
                    if (MainUiWindow.Instance)
                        MainUiWindow.Instance.GuideSkill(1);
                }
                break;
            case 5:
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                {
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_22"), 10, true);
                    Step = 6;
                }
                else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                {
                    Step = 6;
                    GuideWindow.Instance.HideTalk(10);
                    // Script four reuses Guide_20 and the soldier 15001 request from step 3.
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_20"), 10, true);
                    NetworkManager.SendMessage(
                        new Dictionary<string, object>()
                        {
                        {"actionId", "10055"},
                        {"soldierId", 15001},
                        {"level", 1},
                        {"playerId", PlayerManager.GetInstance().EnemyId},
                        });
                }
                break;
            case 6:
                {
                    if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                    {
                        // With ResLv above 1 the resource hint is skipped. Step becomes 7 and the
                        // recursive NextStep runs case 7 at once, showing Guide_25 and leaving
                        // Step at 8 within a single click.
                        if (PlayerManager.GetInstance().ResLv > 1)
                        {
                            Step = 7;
                            NextStep();
                            // The return keeps the code below from showing Guide_23 and resetting
                            // Step to 7 after the recursive call has already moved it to 8.
                            return;
                        }
                        GuideWindow.Instance.HideTalk(10);
                        GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_23"), 10, false);
                        if (MainUiWindow.Instance)
                            MainUiWindow.Instance.GuideResources();
                        Step = 7;
                    }
                    else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                    {
                        Step = 7;
                        GuideWindow.Instance.HideTalk(10);
                        GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_24"), 10, false);
                        // GuideSkill index 2 follows indices 0 and 1 from steps 2 and 4.
                        if (MainUiWindow.Instance)
                            MainUiWindow.Instance.GuideSkill(2);
                    }
                }
                break;
            case 7:
                if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                {
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_25"), 10, false);
                    Step = 8;
                }
                else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                {
                    Step = 8;
                    GuideWindow.Instance.HideTalk(10);
                    GuideWindow.Instance.ShowTalk(GameManager.GetLanguageByString("Guide_26"), 10, false);
                    // Script four goes back to highlighting soldier index 0.
                    if (MainUiWindow.Instance)
                        MainUiWindow.Instance.GuideSoldier(0);
                }
                break;
            case 8:
                {
                    if (PlayerManager.GetInstance().GuiState.Equals(GuideState.two))
                    {
                        GuideWindow.Instance.HideTalk(10);
                        // Step 9 is not in Update's click list, so clicks stop advancing the
                        // tutorial here.
                        Step = 9;
                    }
                    else if (PlayerManager.GetInstance().GuiState.Equals(GuideState.four))
                    {

                        Step = 9;
                        GuideWindow.Instance.HideTalk(10);
                    }
                }
                break;
            default:
                // Values outside 1 to 8 only increment, so 9 becomes 10, with no UI or network
                // call.
                Step += 1;
                break;
        }
    }
}
