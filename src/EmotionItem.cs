/*
 * Shows one emotion icon and, when it is clicked, closes the emotion panel and sends the chosen
 * emotion to the server.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class EmotionItem : MonoBehaviour, IPointerClickHandler
{
    public Image EmotionIcon;

    string phizID;

    public void InitEmotion(string phizID)
    {
        this.phizID = phizID;
        // The id selects a table row whose m_Icon names the sprite in the emotion atlas.
        PhizTableGenerate phizTable = DataGenerateManager<PhizTableGenerate>.GetData(phizID);
        EmotionIcon.sprite = ResManager.GetEmotionAtlas().GetSprite(phizTable.m_Icon);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (MainUiWindow.Instance)
        {
            // The panel is hidden only when a main window instance exists, but the message is sent
            // either way.
            MainUiWindow.Instance.GetGameObject("Emotion").SetActive(false);
        }
        // Request 10023 carries the player's current emotion group and this item's id as the
        // index.
        NetworkManager.SendMessage(new Dictionary<string, object>()
             {
                { "actionId", "10023" },
                {"phizId",PlayerManager.GetInstance().PhizGroupId },
                {"index",phizID }
             });
        }
}
