/*
 * Sets up a JSON-over-TCP connection on Awake and reacts to connection status events: on connect
 * it logs in or reconnects, and on a break or failure it starts a retry loop. Each incoming
 * message goes by reflection to a method named "Data_" plus the event type on a
 * NetworkDataMsg.NetworkData instance, and is then logged. The retry loop runs Connect every five
 * seconds through InvokeRepeating while ConnectNum counts down. ConnectNum is shared by
 * ContinueConnect, Connect and the Connected case, which resets it.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using FrameWork;



public class NetworkDataManager : MonoBehaviour
{
	private delegate void NetworkMessageDelegate(InputNetworkMessageEvent data);

	Dictionary<string, NetworkMessageDelegate> NetworkMsgDic = new Dictionary<string, NetworkMessageDelegate>();
	private static NetworkDataManager m_Instance;
	/// <summary>
	/// Set in Awake, so it is null before this component has awoken.
	/// </summary>
	public static NetworkDataManager Instance
	{
		get
		{
			return m_Instance;
		}
	}
	//网络状态
	[HideInInspector]
	public NetworkState networkState = NetworkState.FaildToConnect;
	private void OnApplicationFocus(bool focus)
	{
		// On regaining focus, sends two messages when connected, or else starts the retry loop.
		if (focus)
		{
            if (NetworkManager.IsConnect)
            {
                NetworkManager.SendMessage("10087", new Dictionary<string, object>());

                NetworkManager.SendMessage(new Dictionary<string, object>()
                {
                    { "actionId",10123}
                });
            }
            else
            {
                ContinueConnect();
            }
        }
	}
	// 预加载
	void Awake()
	{
		// Keeps the screen from dimming or sleeping while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		m_Instance = this;
		//服务器ip
       const string serverIp = "203.0.113.10";//正式服
		// Listeners are added before Init and Connect, so events from the first attempt reach the
		// handlers.
		InputManager.AddAllEventListener("InputNetworkConnectStatusEvent", NetworkConnectStatus);
		InputManager.AddAllEventListener("InputNetworkMessageEvent", NetworkData);
		NetworkManager.Init<JsonNetworkService, SocketService>(System.Net.Sockets.ProtocolType.Tcp);
		NetworkManager.SetServer(serverIp, 12001);
		
		NetworkManager.Connect();
		// Type.GetType returns null if the name is not found, and CreateInstance then throws.
		messageHandlers = System.Activator.CreateInstance(System.Type.GetType("NetworkDataMsg.NetworkData"));
	}
    private object messageHandlers;
    /// <summary>
    /// Holds the handler found for the current message and is cleared after each call.
    /// </summary>
    private System.Reflection.MethodInfo info = null;
    [SerializeField]
    private bool useMethod;
	
	private void AddMsgDelegate()
	{
	}

	//网络连接状状态
	private void NetworkConnectStatus(string eventType, IInputEventBase inputEvent)
	{
		InputNetworkConnectStatusEvent statusEvent = inputEvent as InputNetworkConnectStatusEvent;
		switch (statusEvent.m_status)
		{
			case NetworkState.Connected:
				// Starts a heartbeat with HeartNetwork and an interval of 15.
				NetworkManager.InitHeartBeat<HeartNetwork>(15);
				if (!GameManager.Instance.IsLogin)
				{
					if (UserLoginWindow.m_Instance)
					{
						UserLoginWindow.m_Instance.AutomaticLogin();
					}
					else
					{
						UIManager.OpenUIWindow<UserLoginWindow>();
						// Called right after opening, so OpenUIWindow must have set m_Instance by
						// then.
						UserLoginWindow.m_Instance.AutomaticLogin();
					}
				}
				else
				{
					Reconnection();
				}
				NetworkManager.SendMessage(new Dictionary<string, object>()
				{
					{ "actionId",10123}
				});
				// Zero lets a later ContinueConnect start a new loop, since it returns while
				// ConnectNum is above zero.
				ConnectNum = 0;
                CancelInvoke("Connect");

                if (DisconnectWindow.Instance != null)
                {
                    DisconnectWindow.Instance.HideDisconnect();
                }
				
				// Adds Test_Ping only once, however many times the connection comes back.
				if (transform.GetComponent<Test_Ping>() == null)
					{
						transform.gameObject.AddComponent<Test_Ping>();
					}
				break;
			case NetworkState.Connecting:
				DisconnectWindow.ShowDisconnect();
				
				break;
			case NetworkState.ConnectBreak:
				ContinueConnect();
				break;
			case NetworkState.FaildToConnect:
				ContinueConnect();
				break;
		}
		// Stored after the switch, so Connect sees the latest status.
		this.networkState = statusEvent.m_status;
	}
    //网络数据接收回调
    private void NetworkData(string eventType, IInputEventBase inputEvent)
    {
		// Message "10088" is dropped: no handler runs and nothing is logged.
		if (eventType.Equals("10088"))
			return;
		// Looked up per message among public instance methods; if none matches, the message is
		// still logged below.
		info = messageHandlers.GetType().GetMethod("Data_" + eventType);
		if (info != null)
		{
			info.Invoke(messageHandlers, new System.Object[] { inputEvent as InputNetworkMessageEvent });
			info = null;
		}
		InputNetworkMessageEvent networkData = inputEvent as InputNetworkMessageEvent;
		// Each message other than "10088" is serialized back to JSON and passed to GameManager.
		GameManager.Instance.AddTxtTextByFileInfo_S(FrameWork.Json.Serialize(networkData.Data));
		
	}
   
    public void ContinueConnect()
    {
        // Returns when connected or when a loop is already counting down, so focus and status
        // events cannot stack loops.
        if (NetworkManager.IsConnect//当前网络已连接
		  || ConnectNum > 0)//在正在重连中
            return;
		LogingWindow.HideLoging();
        DisconnectWindow.ShowDisconnect();//显示连网界面
        // Example: from 10, Connect runs at 0, 5, 10 … seconds, counting down to 1 on its ninth
        // call at 40 seconds, when it shows ShowContinueDisconnect and stops.
        ConnectNum = 10;
        CancelInvoke("Connect");
        InvokeRepeating("Connect", 0, 5);
       
    }

	/// <summary>
	/// Restarts the loop with num calls' budget whatever the connection state; num of 2 or less
	/// gives a single call.
	/// </summary>
	public void ContinueConnect(int num)
	{
		LogingWindow.HideLoging();
		DisconnectWindow.ShowDisconnect();
		ConnectNum = num ;
		CancelInvoke("Connect");
		InvokeRepeating("Connect", 0, 5);
	}


	/// <summary>
	/// Attempts left in the retry loop; 0 means no loop is running.
	/// </summary>
	private int ConnectNum;
	private void Connect()
	{
		ConnectNum--;
		// Skips a new attempt while one is in progress or already connected, but still counts
		// down.
		if (!networkState.Equals(NetworkState.Connecting)
			&& !networkState.Equals(NetworkState.Connected))
			NetworkManager.Connect();
		if (ConnectNum <= 1)
		{
			DisconnectWindow.ShowContinueDisconnect();
			CancelInvoke("Connect");
		}
	}

    //断线重连
    public void Reconnection()
    {
        // Sends the stored PlayerId so the session can resume; called from the Connected case when
        // already logged in.
        NetworkManager.SendMessage(new Dictionary<string, object>()
        {
            { "actionId", "10077"},
            { "playerId", PlayerManager.GetInstance().PlayerId}
        });
    }
}
