using UnityEngine;

/// <summary>
/// 圆形遮罩: like the rectangle one, with a circle round the target's rectangle.
/// </summary>
public class CircleGuidance : RectGuidance
{
    protected override Vector2 GetSize(Vector2 target)
    {
        return Vector2.one * target.magnitude;
    }
}
