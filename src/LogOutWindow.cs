/*
 * Shows a logout dialog with a cancel button and two logout choices. Both choices clear the login
 * flags, send the same network request and close the window: one also opens the user login window,
 * and the other quits the application. The window listens for the global CloseWindow event only
 * while it is enabled, so any sender of that event closes and destroys it the same way the buttons
 * do.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogOutWindow : UIWindowBase
{

	/// <summary>
	/// Handles the global CloseWindow event and ignores its arguments. The window is destroyed only
	/// inside the close callback, after UIManager has finished closing it.
	/// </summary>
	private void Close2Window(params object[] args)
	{
		UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) =>
		{
			UIManager.DestroyUI(this);
		});
	}

	/// <summary>
	/// Registering here and removing in OnDisable keep the handler tied to the enabled state, so a
	/// hidden or destroyed window receives no events.
	/// </summary>
	private void OnEnable()
	{
		GlobalEvent.AddEvent(UIEventType.CloseWindow, Close2Window);
	}

	private void OnDisable()
	{
		GlobalEvent.RemoveEvent(UIEventType.CloseWindow, Close2Window);
	}

	void Start()
	{
		AddOnClickListener("LogOutLoginBtn", OnLogOutLoginBtn);
		AddOnClickListener("LogOutGameBtn", OnLogOutGameBtn);
		AddOnClickListener("CancelBtn", OnClickCancelBtn);

		GetText("ContentText").text = GameManager.GetLanguageByString("LogOut_0");
		GetText("LogOutLoginText").text = GameManager.GetLanguageByString("LogOut_1");
		GetText("LogOutGameText").text = GameManager.GetLanguageByString("LogOut_2");

	}

	void OnClickCancelBtn(InputUIOnClickEvent inputEvent)
	{
		OnClickCloseBtn(new InputUIOnClickEvent());
	}

	void OnLogOutLoginBtn(InputUIOnClickEvent inputEvent)
	{
		GameManager.Instance.IsLogin = false;
		GameManager.IsLogoutLogin = true;

		if (!GameManager.Instance.IsLogin)
		{
			// User data is cleared first, and the login window is opened only when no instance of
			// it exists, which prevents a second copy.
			GameManager.ClearUserData();
			if (UserLoginWindow.m_Instance == null)
			{
				UIManager.OpenUIWindow<UserLoginWindow>();
			}
		}

		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("actionId", "10083");
		NetworkManager.SendMessage(dic);

		OnClickCloseBtn(new InputUIOnClickEvent());

	}

	void OnLogOutGameBtn(InputUIOnClickEvent inputEvent)
	{
		GameManager.Instance.IsLogin = false;
		GameManager.IsLogoutLogin = true;

		Dictionary<string, object> dic = new Dictionary<string, object>();
		dic.Add("actionId", "10083");
		NetworkManager.SendMessage(dic);


		OnClickCloseBtn(new InputUIOnClickEvent());

		// The close request is issued before Quit, so UIManager gets its close call even when the
		// application exits right away.
		Application.Quit();
	}

	void OnClickCloseBtn(InputUIOnClickEvent inputEvent)
	{
		UIManager.CloseUIWindow(this, true, (UIWindowBase UI, object[] objs) =>
		{
			UIManager.DestroyUI(this);
		});
	}

	// Update is called once per frame
	void Update()
	{

	}
}
