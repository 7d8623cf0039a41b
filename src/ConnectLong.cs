/*
 * Keeps one chat connection open on a background thread and retries it until it is closed.
 * Connect, Reconnect and Close run on the caller's thread and share host, port, login data, socket
 * and a session number with Run under m_Lock. Each Connect bumps the session, so a worker from an
 * earlier call sees IsCurrent turn false and exits instead of racing the new one. Received frames
 * and state callbacks are queued to ServiceManager, never invoked on the worker, while Send writes
 * straight to the published socket.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 长连接 (聊天): 连上所选服务器后先发长连接登陆 (C2S_LOGIN_LONG), 然后保持连接, 两个方向都是帧
/// 收到的帧经 ServiceManager.PostMessageLong 排队到主线程
/// 连接断开 (不是 Close 关闭的) 时: 主线程调用 ReconnectFunc, 稍后自动重连, 连上后调用 ConnectedFunc
/// </summary>
public class ConnectLong : ConnectBase
{
    /// <summary>
    /// 断线重连开始 (主线程调用)
    /// </summary>
    public Action ReconnectFunc;

    /// <summary>
    /// 连接 (重新) 建立 (主线程调用)
    /// </summary>
    public Action ConnectedFunc;

    /// <summary>
    /// 断线后再次连接前等待的秒数
    /// </summary>
    public static float reconnectDelay = 3f;

    /// <summary>
    /// Created lazily by GetInst; the private constructor makes it the only instance.
    /// </summary>
    private static ConnectLong f_instance;

    private readonly object m_Lock = new object();
    private Socket m_Socket;
    private Thread m_Thread;
    private string m_sHost;
    private int m_iPort;
    private ByteBuffer m_LoginData;
    private bool m_bRunning = false;
    /// <summary>
    /// Incremented by every Connect and Close; a worker keeps running only while it holds the
    /// latest value and m_bRunning is set.
    /// </summary>
    private int m_iSession = 0;

    public static ConnectLong GetInst()
    {
        if (f_instance == null)
        {
            f_instance = new ConnectLong();
        }
        return f_instance;
    }

    private ConnectLong()
    { }

    /// <summary>
    /// 连接 host:port, 每次连上后先发 loginData; 已有连接时先关闭
    /// </summary>
    public void Connect(string host, int port, ByteBuffer loginData)
    {
        // Close bumps the session and closes the old socket, which makes the old worker's blocking
        // Receive throw so it leaves its loop.
        Close();
        lock (m_Lock)
        {
            m_sHost = host;
            m_iPort = port;
            m_LoginData = loginData;
            m_bRunning = true;
            // Captured per thread. For example, Close then this increment take the session from 1
            // to 2 to 3, and only the worker started with 3 stays current.
            int session = ++m_iSession;
            m_Thread = new Thread(() => Run(session));
            m_Thread.IsBackground = true;
            m_Thread.Name = "ConnectLong";
            m_Thread.Start();
        }
    }

    /// <summary>
    /// 断开再连 (用新的登陆数据), 先通知 ReconnectFunc
    /// </summary>
    public void Reconnect(string host, int port, ByteBuffer loginData)
    {
        if (ReconnectFunc != null)
        {
            // Runs synchronously on the caller's thread, unlike the worker's posted call.
            ReconnectFunc();
        }
        Connect(host, port, loginData);
    }

    /// <summary>
    /// 关闭长连接, 不再重连
    /// </summary>
    public void Close()
    {
        lock (m_Lock)
        {
            m_bRunning = false;
            ++m_iSession;
            if (m_Socket != null)
            {
                m_Socket.Close();
                m_Socket = null;
            }
        }
    }

    /// <summary>
    /// 在长连接上发一帧; 未连上时丢弃 (返回 false)
    /// </summary>
    public bool Send(ByteBuffer data)
    {
        // Framing is done before taking the lock to keep the locked section short.
        byte[] frame = Frame(data);
        lock (m_Lock)
        {
            if (m_Socket == null)
            {
                Debug.LogWarning("ConnectLong: not connected, message dropped");
                return false;
            }
            try
            {
                // Sent under m_Lock, which Run also holds while it publishes the socket and sends
                // the login frame, so no caller frame can reach the server before the login.
                m_Socket.Send(frame);
                return true;
            }
            catch (Exception e)
            {
                // 读线程会发现断线并重连
                Debug.LogWarning("ConnectLong: send failed: " + e.Message);
                return false;
            }
        }
    }

    private bool IsCurrent(int session)
    {
        lock (m_Lock)
        {
            return m_bRunning && session == m_iSession;
        }
    }

    /// <summary>
    /// 后台线程: 连接, 登陆, 读帧; 断线后等待 reconnectDelay 秒再连, 直到 Close
    /// </summary>
    private void Run(int session)
    {
        bool first = true;
        while (IsCurrent(session))
        {
            // Every pass after the first is a retry: the listener is notified, then the worker
            // sleeps reconnectDelay seconds (3 gives 3000 ms) and checks the session again, since
            // Close may have come during the sleep.
            if (!first)
            {
                ServiceManager.PostAction(() =>
                {
                    if (ReconnectFunc != null)
                    {
                        ReconnectFunc();
                    }
                });
                Thread.Sleep((int)(reconnectDelay * 1000f));
                if (!IsCurrent(session))
                {
                    break;
                }
            }
            first = false;

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.NoDelay = true;
                // Connect blocks outside the lock, so Close cannot reach this socket yet; hence
                // the session check right after.
                socket.Connect(m_sHost, m_iPort);
                lock (m_Lock)
                {
                    // Same test as IsCurrent, written inline because m_Lock is already held.
                    if (!(m_bRunning && session == m_iSession))
                    {
                        socket.Close();
                        break;
                    }
                    m_Socket = socket;
                    socket.Send(Frame(m_LoginData));
                }
                ServiceManager.PostAction(() =>
                {
                    if (ConnectedFunc != null)
                    {
                        ConnectedFunc();
                    }
                });

                StateObject state = new StateObject();
                while (true)
                {
                    // Blocks until data arrives. Zero bytes means the server closed the
                    // connection, which ends this pass and leads to a retry.
                    int bytesRead = socket.Receive(state.buffer, 0, StateObject.bufferSize, SocketFlags.None);
                    if (bytesRead <= 0)
                    {
                        break;
                    }
                    foreach (byte[] frame in TakeFrames(state.byteList, state.buffer, bytesRead))
                    {
                        // Frames read after Close or a newer Connect are dropped instead of
                        // posted.
                        if (IsCurrent(session))
                        {
                            ServiceManager.PostMessageLong(this, new ByteBuffer(frame));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures caused by Close or a newer Connect are expected and not logged; a
                // failed connect just falls through to the next retry.
                if (IsCurrent(session))
                {
                    Debug.LogWarning("ConnectLong: " + e.Message);
                }
            }
            lock (m_Lock)
            {
                // The field is cleared only if it still holds this socket, so a socket published
                // by a newer session is left alone.
                if (m_Socket == socket)
                {
                    m_Socket = null;
                }
            }
            socket.Close();
        }
    }
}
