using UnityEngine;

/// <summary>
/// 扩展方法
/// </summary>
public static class ExpandMethod
{
    /// <summary>
    /// Sets the local scale, and with isChildren that of every descendant too.
    /// </summary>
    public static void SetScale(this Transform transform, Vector3 scale, bool isChildren = false)
    {
        transform.localScale = scale;
        if (isChildren)
        {
            foreach (Transform child in transform.GetComponentsInChildren<Transform>(true))
            {
                child.localScale = scale;
            }
        }
    }
}
