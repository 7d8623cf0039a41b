/*
 * Runs one request/response exchange per instance through async socket callbacks on thread-pool
 * threads. The chain is: connect, send the framed request, half-close, then receive until the
 * server closes. A one-shot timer races that chain. Whichever comes first of the end of stream, an
 * exception or the timeout takes the m_bFinished latch under m_Lock in Finish or Fail, and the
 * later paths find it set and do nothing.
 */
using System;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// 短连接: 连上服务器, 写一帧请求, 关闭发送端, 然后读回复帧直到服务器关闭连接
/// 全部在后台 (异步 socket) 进行; 每个回复帧经 ServiceManager.PostMessageShort 排队到主线程,
/// 结束时 (正常关闭、出错或超时) 再排一条 buff 为 null 的结束标记
/// 出错或超时时排一条 [0][4][int 错误码]
/// </summary>
public class ConnectShort : ConnectBase
{
    protected Socket m_Connect;

    /// <summary>
    /// 连上后要发送的请求 (payload, 不含长度头)
    /// </summary>
    protected ByteBuffer m_SendData;

    /// <summary>
    /// 结束时 (正常关闭或出错) 调用一次: SocketHandler 由此连下一个排队的短连接
    /// </summary>
    public Action m_OnEnd;

    private Timer m_Timer;
    /// <summary>
    /// Set only once; after it is set, no further frames are posted.
    /// </summary>
    private bool m_bFinished = false;
    private readonly object m_Lock = new object();

    public ConnectShort()
    { }

    public ConnectShort(ByteBuffer sendData)
    {
        m_SendData = sendData;
    }

    /// <summary>
    /// 开始连接 host:port; 连上后调用 ConnectCallback
    /// 超过 SocketHandler.shortTimeout 秒还没结束的连接作超时处理
    /// </summary>
    public virtual void Connect(string host, int port)
    {
        m_Connect = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        m_Connect.NoDelay = true;
        // shortTimeout is in seconds, so 10 gives 10000 ms; zero or less creates no timer, and the
        // exchange then lasts until the server closes or an error occurs.
        int timeoutMs = (int)(SocketHandler.shortTimeout * 1000f);
        if (timeoutMs > 0)
        {
            // Fires once, because the period is Timeout.Infinite.
            m_Timer = new Timer(OnTimeout, null, timeoutMs, Timeout.Infinite);
        }
        try
        {
            m_Connect.BeginConnect(host, port, new AsyncCallback(OnConnect), m_Connect);
        }
        catch (Exception e)
        {
            Fail(ErrorCode(e));
        }
    }

    /// <summary>
    /// 包一层, 让连接失败 (EndConnect 抛出) 成为错误消息, 而不是线程池上的未处理异常
    /// </summary>
    private void OnConnect(IAsyncResult ar)
    {
        try
        {
            ConnectCallback(ar);
        }
        catch (Exception e)
        {
            Fail(ErrorCode(e));
        }
    }

    protected virtual void ConnectCallback(IAsyncResult ar)
    {
        Socket client = (Socket)ar.AsyncState;
        client.EndConnect(ar);
        // An exception thrown by BeginSend here is caught by OnConnect.
        Send(m_SendData);
    }

    public virtual void Send(ByteBuffer data)
    {
        byte[] frame = Frame(data);
        m_Connect.BeginSend(frame, 0, frame.Length, 0, new AsyncCallback(SendCallback), m_Connect);
    }

    protected virtual void SendCallback(IAsyncResult ar)
    {
        try
        {
            m_Connect.EndSend(ar);
            // 请求只有一帧: 关闭发送端, 服务器读到结束后回复并关闭
            m_Connect.Shutdown(SocketShutdown.Send);
            StateObject state = new StateObject();
            // One StateObject per exchange; it is passed again on every re-armed read, so its
            // byteList carries across reads.
            m_Connect.BeginReceive(state.buffer, 0, StateObject.bufferSize, 0, new AsyncCallback(ReceiveCallback), state);
        }
        catch (Exception e)
        {
            Fail(ErrorCode(e));
        }
    }

    private void ReceiveCallback(IAsyncResult ar)
    {
        try
        {
            StateObject state = (StateObject)ar.AsyncState;
            int bytesRead = m_Connect.EndReceive(ar);
            if (bytesRead > 0)
            {
                foreach (byte[] frame in TakeFrames(state.byteList, state.buffer, bytesRead))
                {
                    // Checked under the lock for each frame, so nothing is queued after Finish or
                    // Fail has posted the null end marker; the return also stops further receives.
                    lock (m_Lock)
                    {
                        if (m_bFinished)
                        {
                            return;
                        }
                        ServiceManager.PostMessageShort(this, new ByteBuffer(frame));
                    }
                }
                m_Connect.BeginReceive(state.buffer, 0, StateObject.bufferSize, 0, new AsyncCallback(ReceiveCallback), state);
            }
            else
            {
                // 服务器关闭了连接: 本次请求结束
                Finish();
            }
        }
        catch (Exception e)
        {
            // A read on a socket closed by the timeout also lands here, but Fail returns at once
            // because the latch is already set.
            Fail(ErrorCode(e));
        }
    }

    private void OnTimeout(object state)
    {
        // 已被子类自行关闭的连接 (如 ConnectLog 发完即关) 不算超时
        bool closed;
        try
        {
            // A disposed socket is treated as closed through the catch below.
            closed = m_Connect == null || m_Connect.SafeHandle.IsClosed;
        }
        catch (ObjectDisposedException)
        {
            closed = true;
        }
        if (closed)
        {
            lock (m_Lock)
            {
                // Marks the exchange finished without posting an end marker or calling m_OnEnd.
                m_bFinished = true;
            }
            return;
        }
        Fail((int)SocketError.TimedOut);
    }

    /// <summary>
    /// 正常结束: 关闭连接, 排结束标记
    /// </summary>
    private void Finish()
    {
        lock (m_Lock)
        {
            if (m_bFinished)
            {
                return;
            }
            m_bFinished = true;
            Close();
            ServiceManager.PostMessageShort(this, null);
        }
        // Outside the lock, so m_OnEnd, which may start the next connection, never runs while
        // m_Lock is held.
        Ended();
    }

    /// <summary>
    /// 出错结束: 关闭连接, 排错误消息和结束标记
    /// </summary>
    protected void Fail(int errorCode)
    {
        lock (m_Lock)
        {
            if (m_bFinished)
            {
                return;
            }
            m_bFinished = true;
            Close();
            // The error message is queued first so the main thread handles it before the end
            // marker.
            ServiceManager.PostMessageShort(this, ErrorMessage(errorCode));
            ServiceManager.PostMessageShort(this, null);
        }
        Ended();
    }

    private void Ended()
    {
        if (m_OnEnd != null)
        {
            m_OnEnd();
        }
    }

    private void Close()
    {
        if (m_Timer != null)
        {
            m_Timer.Dispose();
            m_Timer = null;
        }
        if (m_Connect != null)
        {
            m_Connect.Close();
        }
    }

    public static int ErrorCode(Exception e)
    {
        SocketException se = e as SocketException;
        if (se != null)
        {
            return se.ErrorCode;
        }
        // Anything other than a SocketException, such as ObjectDisposedException, maps to the
        // generic SocketError.SocketError code.
        return (int)SocketError.SocketError;
    }
}
