using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 矩形遮罩: the tutorial's highlight. Init moves it onto the target, shrinking from where it is
/// to the target's rectangle in shrinkTime seconds (at once when shrinkTime is 0).
/// </summary>
public class RectGuidance : MonoBehaviour
{
    public float shrinkTime = 0.5f;
    private Vector3 fromPos, toPos;
    private Vector2 fromSize, toSize;
    private float time;

    public void Init(Image target)
    {
        RectTransform rtf = (RectTransform)transform;
        fromPos = rtf.position;
        fromSize = rtf.sizeDelta;
        toPos = target.rectTransform.position;
        toSize = GetSize(target.rectTransform.rect.size);
        if (shrinkTime <= 0)
        {
            fromPos = toPos;
            fromSize = toSize;
        }
        time = 0;
        Shrink(0);
    }

    /// <summary>
    /// The size that shows the whole target.
    /// </summary>
    protected virtual Vector2 GetSize(Vector2 target)
    {
        return target;
    }

    private void Shrink(float t)
    {
        RectTransform rtf = (RectTransform)transform;
        rtf.position = Vector3.Lerp(fromPos, toPos, t);
        rtf.sizeDelta = Vector3.Lerp(fromSize, toSize, t);
    }

    private void Update()
    {
        if (time < shrinkTime)
        {
            time += Time.deltaTime;
            Shrink(Mathf.Clamp01(time / shrinkTime));
        }
    }
}
