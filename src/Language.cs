using UnityEngine;
using UnityEngine.UI;
public class Language : MonoBehaviour
{
    public Image[] imageS;
    // Use this for initialization
    void Start()
    {
        // Restores the saved choice. PlayerPrefs.GetInt returns 0 when the key is absent, so the
        // first language is the default.
        onClickLanguage(PlayerPrefs.GetInt("LanguageType"));
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// languageType indexes imageS; the chosen entry is tinted light blue. The choice is saved,
    /// then open windows re-translate. Only BoxAnimWindow is null-checked; the other three
    /// Instances must exist.
    /// </summary>
    public void onClickLanguage(int languageType)
    {
        for (int i = 0; i < imageS.Length; i++)
        {
            if (languageType == i)
            {
                imageS[i].color = new Color(161 / 255.0f, 198 / 255.0f, 245 / 255.0f, 1);
            }
            else
            {
                imageS[i].color = new Color(1, 1, 1, 1);
            }
        }
        PlayerPrefs.SetInt("LanguageType", languageType);

        if (BoxAnimWindow.Instance != null)
        {
            BoxAnimWindow.Instance.Translation();
        }
        HomeWindow.Instance.Translation();
        HomeWindow.Instance.TranslateBoxesAndDan();
        SetWindow.Instance.Translation();
        LoginWindow.Instance.Translation();
    }
    public void onCloseBtn()
    {
        this.gameObject.SetActive(false);
    }
}
