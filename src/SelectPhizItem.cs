/*
 * Represents one selectable expression entry in the head window. Clicking a locked entry asks for
 * confirmation and then sends a request carrying its table key. Clicking an unlocked entry moves
 * the check mark from the head window's current selection to this one, makes it current, and has
 * the head window refresh its body data.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;


public class SelectPhizItem : MonoBehaviour
{
    public HeadWindow HeadWindow;
    [SerializeField] public Image Icon;
    public GameObject Check;
    [HideInInspector]
    public bool IsUnlock;
    public PhizGroupTableGenerate PhizTable;

    private void Awake()
    {
        // The button is looked up by the child name "Button", and its listener is added once when
        // the component wakes.
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Init(PhizGroupTableGenerate phizTable)
    {
        PhizTable = phizTable;
    }

    private void OnClick()
    {
        if (IsUnlock == false)
        {
            MessageBoxWindow.ShowMessagePage(GameManager.GetLanguageByString("MessageBox_15"),
                delegate (object[] a) {
                    Dictionary<string, object> send = new Dictionary<string, object>();
                    send.Add("actionId", "10025");
                    send.Add("phizId", PhizTable.m_key);
                    NetworkManager.SendMessage(send);
                },
            null, null);
            return;
        }

        // Clicking the already selected entry skips the check-mark swap but still refreshes the
        // head window.
        if (this != HeadWindow.CurSelectPhizItem)
        {
            if (HeadWindow.CurSelectPhizItem != null)
            {
                HeadWindow.CurSelectPhizItem.Check.SetActive(false);
            }
            Check.SetActive(true);
            HeadWindow.CurSelectPhizItem = this;
        }
        HeadWindow.UpdatePhizBodyData();
    }
}
