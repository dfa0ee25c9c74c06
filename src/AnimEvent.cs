/*
 * Deactivates this component's own GameObject when Hide is called.
 */
using UnityEngine;

public class AnimEvent : MonoBehaviour
{
    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
