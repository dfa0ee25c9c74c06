/*
 * Holds sign-in state as a lazily created singleton; every assignment to TodaySignIn, even of the
 * same value, fires RefreshSignInDot.
 */
using UnityEngine;

public class SignInManager
{
    public int signDay;

    private int todaySignin;

    public int TodaySignIn
    {
        get => todaySignin;
        set
        {
            todaySignin = value;

            GlobalEvent.DispatchEvent(UIEventType.RefreshSignInDot);
        }


    }

    private static SignInManager mInstance;

    public static SignInManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new SignInManager();
        }

        return mInstance;
    }
}
