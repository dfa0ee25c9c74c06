/*
 * Shows a property tip after a press is held. Pressing sets a flag and starts a coroutine that
 * waits 0.25 seconds; if the flag is still set, it places the tip at the pointer's world position
 * on this item. Releasing clears the flag and hides the tip. Both assigned windows get the same
 * calls, and the tip text is looked up from this GameObject's name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
public class PropertiesItem : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [SerializeField]
    UpgradeSoldierSkillWindow upgradeWindow;
    [SerializeField]
    FormationTipsWindow formationTipsWindow;
    /// <summary>
    /// Set on press and cleared on release, so the coroutine can tell a held press from a short tap
    /// after its delay.
    /// </summary>
    bool isDown;
    public void OnPointerDown(PointerEventData eventData)
    {
        isDown = true;
        StartCoroutine(OnLongPress(eventData));
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        isDown = false;
        if (upgradeWindow)
        {
            upgradeWindow.HideTips();
        }
        if (formationTipsWindow)
        {
            formationTipsWindow.HideTips();
        }
    }
    public IEnumerator OnLongPress(PointerEventData eventData)
    {
        yield return new WaitForSeconds(0.25f);
        if (isDown)
        {
            Vector3 worldPoints;
            // The camera is found by the name UICamera on every long press, so a scene without
            // that object fails here.
            Camera camera = GameObject.Find("UICamera").GetComponent<Camera>();

            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform as RectTransform, Input.mousePosition,
                camera, out worldPoints))
            {
                if (upgradeWindow)
                {
                    upgradeWindow.ShowTips(worldPoints, GameManager.GetPropertiesName(this.gameObject.name));
                }
                if (formationTipsWindow)
                {
                    formationTipsWindow.ShowTips(worldPoints, GameManager.GetPropertiesName(this.gameObject.name));
                }
            }
        }
    }
}
