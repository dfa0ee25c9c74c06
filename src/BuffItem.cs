/*
 * Shows a buff icon as a radial timer that drains from full to empty over a set time, then hides
 * itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuffItem : MonoBehaviour
{
    [SerializeField]
    Image buffIcon;
    
    private float tMax = 1.0f;
    private float tCur = 0.0f;
    public void Init(float t)
    {
        // Both values start equal, so the fill begins at 1; with t = 5, the fill is 0.6 after 2
        // seconds.
        tCur = tMax = t;
        buffIcon.fillAmount = tCur / tMax;
        gameObject.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        // Once tCur reaches zero or below, the next Update deactivates the item.
        if (tCur > 0)
        {
            tCur -= Time.deltaTime;
            buffIcon.fillAmount = tCur / tMax;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
