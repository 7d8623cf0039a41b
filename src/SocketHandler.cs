using System;
using System.Collections.Generic;
using System.Threading;

/// <summary>
/// 网络入口: 短连接发送 (每个请求一条连接)、聊天用的长连接、多连接标记码
/// 服务器地址取自玩家选择的服务器记录 (IpData.GetCurServerData(): [3] 地址, [4] 端口)
/// 第一次 GetInst() 时创建主线程消息泵 MainThreadService 并注册各模块服务
/// </summary>
public class SocketHandler
{
    /// <summary>
    /// 短连接超时秒数 (LoginPanel 读配置后设为 20 + SHOT_TIMEOUT)
    /// </summary>
    public static float shortTimeout = 20f;

    private static SocketHandler f_instance;
    private static int m_iMultiCode = 0;

    /// <summary>
    /// 短连接按发送的顺序一个一个连: 队头是正在进行的那个, 它结束 (服务器已回复并关闭) 后才连下一个,
    /// 所以服务器按客户端发送的顺序处理请求
    /// </summary>
    private readonly Queue<Action> m_ShortQueue = new Queue<Action>();

    public static SocketHandler GetInst()
    {
        if (f_instance == null)
        {
            f_instance = new SocketHandler();
        }
        // 消息泵随场景对象一起可能被销毁, 每次确认它在
        MainThreadService.GetInst();
        return f_instance;
    }

    private SocketHandler()
    { }

    /// <summary>
    /// 新的多连接标记码 (ExecuteMultiShort 与 MainThreadService.lstMultiRecord 使用)
    /// </summary>
    public static int GetMultiCode()
    {
        return Interlocked.Increment(ref m_iMultiCode);
    }

    /// <summary>
    /// 用一条短连接发送一个请求 (payload: [类别][命令][设备id][字段]), 等待期间显示 Connecting
    /// </summary>
    public void ShortSend(ByteBuffer data)
    {
        ShortSend(data, true, 0);
    }

    public void ShortSend(ByteBuffer data, bool showConnecting, int multiCode)
    {
        string host;
        int port;
        GetServerAddress(out host, out port);
        ConnectShort conn = new ConnectShort(data);
        conn.m_iMultiCode = multiCode;
        conn.m_bShowConnecting = showConnecting;
        conn.m_OnEnd = ShortEnded;
        if (showConnecting)
        {
            Connecting.GetInst().Show();
        }
        Action connect = () => conn.Connect(host, port);
        lock (m_ShortQueue)
        {
            m_ShortQueue.Enqueue(connect);
            if (m_ShortQueue.Count > 1)
            {
                return;
            }
        }
        connect();
    }

    /// <summary>
    /// 一个短连接结束了 (后台线程): 连排在它后面的下一个
    /// </summary>
    private void ShortEnded()
    {
        Action next;
        lock (m_ShortQueue)
        {
            m_ShortQueue.Dequeue();
            if (m_ShortQueue.Count == 0)
            {
                return;
            }
            next = m_ShortQueue.Peek();
        }
        next();
    }

    /// <summary>
    /// 在长连接上发送一个请求 (聊天)
    /// </summary>
    public void LongSend(ByteBuffer data)
    {
        ConnectLong.GetInst().Send(data);
    }

    /// <summary>
    /// 建立长连接 (登陆成功且服务器开启长连接时)
    /// </summary>
    public void LongConnect()
    {
        string host;
        int port;
        GetServerAddress(out host, out port);
        ConnectLong.GetInst().Connect(host, port, LongLoginData());
    }

    /// <summary>
    /// 关闭长连接
    /// </summary>
    public void LongClose()
    {
        ConnectLong.GetInst().Close();
    }

    /// <summary>
    /// 重建长连接 (改名、加入军团之后, 让服务器按新的角色信息登记)
    /// </summary>
    public void Reconnect()
    {
        string host;
        int port;
        GetServerAddress(out host, out port);
        ConnectLong.GetInst().Reconnect(host, port, LongLoginData());
    }

    /// <summary>
    /// 长连接登陆 C2S_LOGIN_LONG "IsI": 角色id, 服务器id (登陆回复中的), 平台
    /// </summary>
    private static ByteBuffer LongLoginData()
    {
        System.Collections.ArrayList args = new System.Collections.ArrayList
        {
            RoleData.m_iRoleId,
            ApplicationEntry.sServerId,
            (int)PlatformBase.ePlatform
        };
        return CommonCommand.Encode(Client2ServerList.GetInst().C2S_LOGIN_LONG, args);
    }

    private static void GetServerAddress(out string host, out int port)
    {
        string[] server = IpData.GetInst().GetCurServerData();
        host = server[3].Trim();
        port = int.Parse(server[4].Trim());
    }
}
