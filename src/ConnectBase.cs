using System;
using System.Collections.Generic;

/// <summary>
/// 与服务器的一条连接 (短连接 ConnectShort / 长连接 ConnectLong)
/// 每条消息在 socket 上是一帧: int32 大端长度 N, 然后 N 个字节
/// 收到的回复经 ServiceManager 排队, 在主线程交给模块对应的 IService
/// </summary>
public abstract class ConnectBase
{
    /// <summary>
    /// 错误消息的模块号: 本地产生的 [0][NET_ERROR][int 错误码]
    /// </summary>
    public const byte MODULE_LOCAL = 0;
    public const byte NET_ERROR = 4;

    /// <summary>
    /// 多连接发送的标记码 (SocketHandler.GetMultiCode), 0 表示普通发送
    /// </summary>
    public int m_iMultiCode = 0;

    /// <summary>
    /// 等待回复期间是否显示 Connecting
    /// </summary>
    public bool m_bShowConnecting = false;

    /// <summary>
    /// 多连接发送时, 这条连接的回复是否被采用 (0 未定, 1 采用, -1 丢弃); 只在主线程读写
    /// </summary>
    public int m_iMultiState = 0;

    protected ConnectBase()
    { }

    /// <summary>
    /// 给一段 payload 加上 int32 长度头
    /// </summary>
    public static byte[] Frame(ByteBuffer data)
    {
        byte[] payload = data.data;
        ByteBuffer send = new ByteBuffer();
        send.writeInt(payload.Length);
        send.writeBytes(payload);
        return send.data;
    }

    /// <summary>
    /// 把新收到的 count 个字节接到 byteList 后, 取出其中完整的帧 (取出的部分从 byteList 中移除)
    /// </summary>
    public static List<byte[]> TakeFrames(List<byte> byteList, byte[] received, int count)
    {
        for (int i = 0; i < count; i++)
        {
            byteList.Add(received[i]);
        }
        List<byte[]> frames = new List<byte[]>();
        while (byteList.Count >= 4)
        {
            int len = (byteList[0] << 24) | (byteList[1] << 16) | (byteList[2] << 8) | byteList[3];
            if (len < 0)
            {
                throw new InvalidOperationException("ConnectBase: bad frame length " + len);
            }
            if (byteList.Count < 4 + len)
            {
                break;
            }
            byte[] frame = byteList.GetRange(4, len).ToArray();
            byteList.RemoveRange(0, 4 + len);
            frames.Add(frame);
        }
        return frames;
    }

    /// <summary>
    /// 本地错误消息 [0][4][int 错误码], 与 ConnectLog 发出的格式相同
    /// </summary>
    public static ByteBuffer ErrorMessage(int errorCode)
    {
        ByteBuffer buffer = new ByteBuffer();
        buffer.writeByte(MODULE_LOCAL);
        buffer.writeByte(NET_ERROR);
        buffer.writeInt(errorCode);
        return buffer;
    }
}
