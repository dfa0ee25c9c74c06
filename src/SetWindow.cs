/*
 * Runs the settings window. OnOpen wires the buttons, fills in the localized texts, sets the sound
 * and music icons from the current volumes, and shows the account-binding button for tourists. The
 * sound and music buttons flip their volume between 0 and 1, save it, and pick the icon by using
 * the volume as an index into IconS. The producer button shows a close button and drops the
 * credits list to y = -1920. Update then scrolls the list up while that close button is active and
 * hides the button once the list reaches y = 0. Translation is public so other code can re-run it
 * after a language change.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class SetWindow : UIWindowBase
{

    public static SetWindow Instance;
    /// <summary>
    /// Indexed by the volume cast to int. Entry 0 is the silent icon and entry 1 the on icon; any
    /// volume below 1 truncates to entry 0.
    /// </summary>
    public Sprite[] IconS;
    public Image SoundIcon;
    public Image MusicIcon;
    public Language language;
    void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// Same close-and-destroy path as the close button, triggered by the global CloseWindow event.
    /// It is registered only while the window is enabled.
    /// </summary>
    private void Close2Window(params object[] args)
    {
        UIManager.CloseUIWindow(this, true, (ui, objs) =>
        {
            UIManager.DestroyUI(this);
        });
    }
    private void OnEnable()
    {
        GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
    }

    private void OnDisable()
    {
        GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
    }
    public override void OnOpen()
    {
        AddOnClickListener("CloseBtn", OnClickCloseBtn);
        AddOnClickListener("SoundBtn", OnClickSoundBtn);
        AddOnClickListener("MusicBtn", OnClickMusicBtn);
        AddOnClickListener("LanguageBtn", OnClickLanguageBtn);
        AddOnClickListener("HelpBtn", OnClickHelpBtn);
        AddOnClickListener("PrivacyBtn", OnClickPrivacyBtn);
        AddOnClickListener("ProducerBtn", OnClickProducerBtn);
        AddOnClickListener("CDKEYBtn", OnClickCDKEYBtn);
        AddOnClickListener("ProducerCloseBtn", OnClickProducerCloseBtn);
        AddOnClickListener("BindTouristBtn", OnClickBindTouristBtn);
        Translation();
        upSoundIcon();
        upMusicIcon();
        // The button is only switched on here; for non-tourists it keeps whatever active state it
        // already had.
        if (GameManager.Instance.isTourist)
        {
            GetGameObject("BindTouristBtn").SetActive(true);
        }
    }
    /// <summary>
    /// Re-reads every label from the language table using keys Set_0 to Set_10, so it reflects
    /// whatever language is currently saved.
    /// </summary>
    public void Translation()
    {
        GetText("SoundText").text = GameManager.GetLanguageByString("Set_0");
        GetText("MusicText").text = GameManager.GetLanguageByString("Set_1");
        GetText("LanguageText").text = GameManager.GetLanguageByString("Set_2");
        GetText("HelpText").text = GameManager.GetLanguageByString("Set_3");
        GetText("PrivacyText").text = GameManager.GetLanguageByString("Set_4");
        GetText("ProducerText").text = GameManager.GetLanguageByString("Set_5");
        GetText("CDKEYText").text = GameManager.GetLanguageByString("Set_6");
        GetText("Title").text = GameManager.GetLanguageByString("Set_7");
        GetText("MailText").text = GameManager.GetLanguageByString("Set_8");

        GetText("BindTourist").text = GameManager.GetLanguageByString("Set_9");
        GetText("Language").text = GameManager.GetLanguageByString("Set_10");
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The active state of ProducerCloseBtn doubles as the "credits are scrolling" flag.
        if (!GetGameObject("ProducerCloseBtn").active)
        {
            return;
        }
        var script = GetRectTransform("ProducerListText");
        // Moves 2 units per frame, so speed depends on frame count. Starting from -1920, the list
        // reaches 0 after 960 frames.
        script.localPosition = new Vector3(0, script.localPosition.y + 2, 0);

        if (script.localPosition.y >= 0)
        {
            GetGameObject("ProducerCloseBtn").SetActive(false);
        }
    }
    void OnClickBindTouristBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.OpenUIWindow<BindTouristAccountWindow>();
        // The settings window closes itself once the binding window is opened.
        OnClickCloseBtn(null);
    }
    void OnClickProducerCloseBtn(InputUIOnClickEvent inputEvent)
    {
        GetGameObject("ProducerCloseBtn").SetActive(false);
    }

    void OnClickProducerBtn(InputUIOnClickEvent inputEvent)
    {
        GetGameObject("ProducerCloseBtn").SetActive(true);
        var script = GetRectTransform("ProducerListText");
        DG.Tweening.Sequence ss = DOTween.Sequence();
        // Resets the credits to their start position each time, so a second press restarts the
        // scroll.
        script.localPosition = new Vector3(0, -1920, 0);
    }
    void OnClickSoundBtn(InputUIOnClickEvent inputEvent)
    {
        // 0 becomes 1, and any other value becomes 0.
        if (AudioPlayManager.SFXVolume == 0)
        {
            AudioPlayManager.SFXVolume = 1;
        }
        else
        {
            AudioPlayManager.SFXVolume = 0;
        }
        // The volume is saved before the icon refresh, so the icon reflects the saved value.
        AudioPlayManager.SaveVolume();
        upSoundIcon();
    }
    void upMusicIcon()
    {
        MusicIcon.sprite = IconS[(int)AudioPlayManager.MusicVolume];
    }
    void OnClickMusicBtn(InputUIOnClickEvent inputEvent)
    {

        if (AudioPlayManager.MusicVolume == 0)
        {
            AudioPlayManager.MusicVolume = 1;
        }
        else
        {
            AudioPlayManager.MusicVolume = 0;
        }
        AudioPlayManager.SaveVolume();

        upMusicIcon();
    }
    void upSoundIcon()
    {
        SoundIcon.sprite = IconS[(int)AudioPlayManager.SFXVolume];
    }
    void OnClickLanguageBtn(InputUIOnClickEvent inputEvent)
    {
        // Only shows a message box; its callback does nothing and the language does not change
        // here.
        MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_18"), a =>
        {

        }, null, null, null);
    }
    void OnClickHelpBtn(InputUIOnClickEvent inputEvent)
    {
    }
    void OnClickPrivacyBtn(InputUIOnClickEvent inputEvent)
    {
        // Opens the privacy page through the system's URL handler.
        Application.OpenURL("http://www.studio.example/col.jsp?id=130");
    }
    void OnClickCDKEYBtn(InputUIOnClickEvent inputEvent)
    {

    }
    void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
    {
        UIManager.CloseUIWindow(this, true, (ui, objs) =>
        {
            UIManager.DestroyUI(this);
        });

    }
}
