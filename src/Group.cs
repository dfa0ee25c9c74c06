/*
 * A numbered group button on LoginWindow. Clicking an unlocked group calls UpdateGroup with its
 * number, sets the previous current group back to the off look, records itself as current and
 * switches to the on look. A locked group shows MessageBox_10 instead. Unlock sets IsUnlock,
 * reveals the number, hides the lock overlay and applies the off look.
 */
using UnityEngine;
using UnityEngine.UI;

public class Group : MonoBehaviour
{
    public LoginWindow LoginWindow;
    [HideInInspector]
    public int GroupNumber = 1;
    [HideInInspector]
    public bool IsUnlock;

    [SerializeField]
    private Text NumText;
    [SerializeField]
    private GameObject unlcok;
    [SerializeField]
    private Image BG;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        if (IsUnlock)
        {
            if (LoginWindow != null)
            {
                LoginWindow.UpdateGroup(GroupNumber);
            
                // The old group is set back before being replaced, so only one group stays
                // highlighted. Clicking the current group again resets it and then highlights it
                // again.
                if (LoginWindow.CurGroup != null)
                {
                    LoginWindow.CurGroup.Recover();
                }

                LoginWindow.CurGroup = this;
                PitchOn();
            }
            
        }
        else
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_10"), (objects) =>
            {

            }, null);
        }
    }

    public void Unlock()
    {
        IsUnlock = true;
        NumText.gameObject.SetActive(true);
        unlcok.SetActive(false);
        Recover();
    }

    public void Recover()
    {
        BG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Group_OFF"); 
        NumText.color = Utils.GetColorByString("[10C0FAFF]");
    }

    public void PitchOn()
    {
        BG.sprite = ResManager.GetBtnBGAtlas().GetSprite("Login_Group_ON"); 
        NumText.color = Utils.GetColorByString("[FFFFFFFF]");
    }
}
