// Stand-in for the framework's networking: NetworkManager over a JSON service on a TCP socket.
// The socket connects to the address of the GAME_SERVER setting (host:port, default
// 127.0.0.1:12001), never to the address the code names. Messages are one JSON object a line.
// Received messages and connect statuses are queued by the socket's thread and handed to
// InputManager by a hidden behaviour once a frame, so handlers run in the frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

public class HeartBeatBase
{
    public float m_interval = 15;
    float m_time;

    /// <summary>Sends the heartbeat when its interval has passed; the server answers 10088.</summary>
    public virtual void Update(float deltaTime)
    {
        m_time += deltaTime;
        if (m_time < m_interval) return;
        m_time = 0;
        SendHeartBeat();
    }

    public virtual void SendHeartBeat()
    {
        NetworkManager.SendMessage(new Dictionary<string, object> { { "actionId", 10087 } });
    }
}

public abstract class INetworkInterface
{
    public abstract bool IsConnect { get; }
    public abstract void Connect();
    public abstract void Send(string line);
    public abstract void Close();
    /// <summary>What arrived since the last frame: lines and status changes, in order.</summary>
    public readonly Queue<object> m_received = new Queue<object>();
}

public class SocketService : INetworkInterface
{
    TcpClient m_client;
    StreamWriter m_writer;
    volatile bool m_connected;
    volatile bool m_connecting;

    public override bool IsConnect => m_connected;

    static (string host, int port) Address()
    {
        string setting = Environment.GetEnvironmentVariable("GAME_SERVER");
        if (string.IsNullOrEmpty(setting)) setting = "127.0.0.1:12001";
        int colon = setting.LastIndexOf(':');
        return (setting.Substring(0, colon), int.Parse(setting.Substring(colon + 1)));
    }

    void Post(object item) { lock (m_received) m_received.Enqueue(item); }

    public override void Connect()
    {
        if (m_connecting || m_connected) return;
        m_connecting = true;
        // Connecting is told at once, on the caller's thread (the retry loop shows its prompt right
        // after); the outcome comes with the frames.
        InputManager.Dispatch(new InputNetworkConnectStatusEvent { m_status = NetworkState.Connecting });
        var (host, port) = Address();
        new Thread(() =>
        {
            var client = new TcpClient();
            try
            {
                client.Connect(host, port);
            }
            catch (Exception)
            {
                m_connecting = false;
                Post(NetworkState.FaildToConnect);
                return;
            }
            m_client = client;
            var stream = client.GetStream();
            m_writer = new StreamWriter(stream, new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
            m_connected = true;
            m_connecting = false;
            Post(NetworkState.Connected);
            try
            {
                var reader = new StreamReader(stream, Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                    if (line.Length > 0) Post(line);
            }
            catch (Exception) { }
            if (m_client == client && m_connected)
            {
                m_connected = false;
                Post(NetworkState.ConnectBreak);
            }
        }) { IsBackground = true }.Start();
    }

    public override void Send(string line)
    {
        if (!m_connected) return;
        try { lock (this) m_writer.WriteLine(line); }
        catch (Exception) { }
    }

    public override void Close()
    {
        m_connected = false;
        try { m_client?.Close(); } catch (Exception) { }
        m_client = null;
    }
}

public class JsonNetworkService
{
    public INetworkInterface m_socket;

    public void Send(Dictionary<string, object> data) => m_socket.Send(FrameWork.Json.Serialize(data));

    /// <summary>Hands what arrived to the listeners, in order.</summary>
    public void Update()
    {
        while (true)
        {
            object item;
            lock (m_socket.m_received)
            {
                if (m_socket.m_received.Count == 0) return;
                item = m_socket.m_received.Dequeue();
            }
            if (item is NetworkState status)
            {
                InputManager.Dispatch(new InputNetworkConnectStatusEvent { m_status = status });
                continue;
            }
            Dictionary<string, object> data;
            try { data = FrameWork.Json.Deserialize((string)item) as Dictionary<string, object>; }
            catch (Exception e) { Debug.LogError("bad message: " + e.Message); continue; }
            if (data == null || !data.ContainsKey("actionId")) continue;
            InputManager.Dispatch(new InputNetworkMessageEvent { m_MessgaeType = data["actionId"].ToString(), Data = data });
        }
    }
}

public static class NetworkManager
{
    static JsonNetworkService s_Service;
    static HeartBeatBase s_HeartBeat;

    sealed class Pump : MonoBehaviour
    {
        void Update()
        {
            s_Service?.Update();
            if (IsConnect) s_HeartBeat?.Update(Time.deltaTime);
        }
    }

    public static bool IsConnect => s_Service != null && s_Service.m_socket.IsConnect;

    public static void Init<TService, TSocket>(ProtocolType protocol = ProtocolType.Tcp)
        where TService : JsonNetworkService, new() where TSocket : INetworkInterface, new()
    {
        s_Service = new TService { m_socket = new TSocket() };
        var go = new GameObject("[NetworkManager]");
        UnityEngine.Object.DontDestroyOnLoad(go);
        go.AddComponent<Pump>();
    }

    /// <summary>The address the code names is kept for nothing: the GAME_SERVER setting decides.</summary>
    public static void SetServer(string ip, int port) { }

    public static void Connect() => s_Service.m_socket.Connect();

    public static void SendMessage(Dictionary<string, object> data) => s_Service?.Send(data);

    public static void SendMessage(string messageType, Dictionary<string, object> data)
    {
        data["actionId"] = messageType;
        SendMessage(data);
    }

    public static void InitHeartBeat<T>(float interval) where T : HeartBeatBase, new()
    {
        s_HeartBeat = new T { m_interval = interval };
    }
}
