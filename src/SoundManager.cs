/*
 * Plays the 2D button sound through AudioPlayManager.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static void BtnClickSFX()
    {
        AudioPlayManager.PlaySFX2D("按钮音", 1.0f);
    }
}
