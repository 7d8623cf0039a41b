/*
 * Drains the ServiceManager queues on the Unity main thread every frame. Posted actions run first;
 * each message is then routed by its leading module byte either to local error handling or to
 * ServiceManager.Dispatch. For requests sent over several connections with one multi code, it
 * decides which connection's replies are kept. Every handler runs in its own try/catch, so one
 * failure is logged and the rest of the queue still runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 主线程的消息泵: 每帧 (Update) 取出 ServiceManager 排队的网络消息, 交给模块对应的 IService
/// 由 SocketHandler.GetInst() 在第一次用到网络时创建 (挂在一个 DontDestroyOnLoad 的 GameObject 上)
/// </summary>
public class MainThreadService : MonoBehaviour
{
    /// <summary>
    /// 多连接发送的记录 (键为 SocketHandler.GetMultiCode 的标记码)
    /// 同一标记码的几条连接中, 只采用最先回复的那条; m_rCount 记录已回复的连接数
    /// </summary>
    public static Dictionary<int, CMultiDataRecoder> lstMultiRecord = new Dictionary<int, CMultiDataRecoder>();

    private static MainThreadService f_instance;

    public static MainThreadService GetInst()
    {
        if (f_instance == null)
        {
            GameObject go = new GameObject("MainThreadService");
            DontDestroyOnLoad(go);
            f_instance = go.AddComponent<MainThreadService>();
        }
        return f_instance;
    }

    void Awake()
    {
        f_instance = this;
        // Registers the module services before the first Update can dispatch anything.
        ServiceManager.Init();
    }

    void OnDestroy()
    {
        if (f_instance == this)
        {
            f_instance = null;
        }
    }

    void Update()
    {
        Action action;
        // All actions queued so far run before any message in the same frame, whatever order they
        // were posted in.
        while ((action = ServiceManager.TryGetAction()) != null)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError("MainThreadService: " + e);
            }
        }

        ServerData data;
        while (ServiceManager.TryGetMessage(out data))
        {
            try
            {
                Process(data);
            }
            catch (Exception e)
            {
                Debug.LogError("MainThreadService: " + e);
            }
        }
    }

    private void Process(ServerData data)
    {
        if (data.buff == null)
        {
            // 短连接结束
            if (data.conn != null && data.conn.m_bShowConnecting)
            {
                Connecting.GetInst().Hide();
            }
            return;
        }

        // End markers return above and never reach AcceptMulti, so the Connecting count is
        // released for every connection of a multi send.
        int module = data.buff.readByte();
        if (!AcceptMulti(data.conn, module))
        {
            return;
        }
        if (module == ConnectBase.MODULE_LOCAL)
        {
            ProcessLocal(data.conn, data.buff);
        }
        else
        {
            ServiceManager.Dispatch(data.conn, module, data.buff);
        }
    }

    /// <summary>
    /// 多连接发送: 只采用最先回复的连接, 其它连接的回复丢弃;
    /// 错误只在还没有任何连接回复时报告
    /// </summary>
    private bool AcceptMulti(ConnectBase conn, int module)
    {
        if (conn == null || conn.m_iMultiCode == 0)
        {
            return true;
        }
        CMultiDataRecoder record;
        if (!lstMultiRecord.TryGetValue(conn.m_iMultiCode, out record))
        {
            // 记录已清除 (重新进入登陆界面): 过期的回复
            return false;
        }
        // State 0 means undecided. With three connections, the first non-local reply sets m_rCount
        // to 1 and marks its connection 1 (kept); the next sets it to 2 and marks -1 (dropped). A
        // later error from the third is dropped because m_rCount is no longer 0, and an error
        // never counts as a reply.
        if (conn.m_iMultiState == 0)
        {
            if (module == ConnectBase.MODULE_LOCAL)
            {
                return record.m_rCount == 0;
            }
            record.m_rCount++;
            conn.m_iMultiState = record.m_rCount == 1 ? 1 : -1;
        }
        return conn.m_iMultiState == 1;
    }

    /// <summary>
    /// 本地消息 (模块 0): [4][int 错误码] 网络错误或超时, 提示玩家
    /// </summary>
    private void ProcessLocal(ConnectBase conn, ByteBuffer data)
    {
        int type = data.readByte();
        if (type == ConnectBase.NET_ERROR)
        {
            int errorCode = data.readInt();
            Debug.LogWarning("Network error " + errorCode);
            // Clears every pending Show at once, not just this request's.
            Connecting.GetInst().ForceHide();
            if (MsgBoxPanel.GetInst() != null)
            {
                MsgBoxPanel.GetInst().ShowInfo("请保持网络通畅后重试");
            }
        }
    }
}
