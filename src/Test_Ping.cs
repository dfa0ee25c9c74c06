/*
 * Pings the host in IP repeatedly and draws the last round-trip time in red with OnGUI. OnGUI
 * polls the pending Ping; once it is done, it stores the time, releases the Ping and schedules
 * SendPing one second later.
 */
using UnityEngine;

//一直ping
public class Test_Ping : MonoBehaviour
{
    Ping ping;
    GUIStyle fontStyle;
    int pingTime;

    public string IP = "203.0.113.10";
    // Use this for initialization
    private void Start()
    {
        fontStyle = new GUIStyle();
        fontStyle.normal.background = null;//设置背景填充 
        fontStyle.normal.textColor = new Color(1, 0, 0);
        fontStyle.fontSize = 40;
        SendPing();
    }
    private void OnGUI()
    {
        GUI.color = Color.red;
        GUI.Label(new Rect(20, 160, 150, 50), "ping: " + pingTime + "ms", fontStyle);
        if (ping != null && ping.isDone)
        {
            pingTime = ping.time;
            ping.DestroyPing();
            ping = null;
            Invoke("SendPing", 1);
        }
    }
    private void SendPing()
    {
        ping = new Ping(IP);
    }
}
