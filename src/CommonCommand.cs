using System;
using System.Collections;

/// <summary>
/// 按 Client2ServerList 的布局 {格式串, 类别, 命令} 编码并发送请求
/// 请求 payload: [byte 类别][byte 命令][UTF 设备id][按格式串的字段: I int, s UTF, b bool, c byte]
/// </summary>
public static class CommonCommand
{
    /// <summary>
    /// 短连接发送
    /// </summary>
    /// <param name="layout">Client2ServerList 的 C2S_* 布局</param>
    /// <param name="args">字段值, 顺序与格式串一致</param>
    /// <param name="showConnecting">等待回复时显示 Connecting</param>
    /// <param name="second">各调用处都为 false, 不改变发送</param>
    public static void ExecuteShort(ArrayList layout, ArrayList args, bool showConnecting = true, bool second = false)
    {
        SocketHandler.GetInst().ShortSend(Encode(layout, args), showConnecting, 0);
    }

    /// <summary>
    /// 长连接发送 (聊天)
    /// </summary>
    public static void ExecuteLong(ArrayList layout, ArrayList args)
    {
        SocketHandler.GetInst().LongSend(Encode(layout, args));
    }

    /// <summary>
    /// 多连接短发送: 同一请求可发多次, 以 code 标记; 只采用最先回复的一次 (见 MainThreadService.lstMultiRecord)
    /// </summary>
    public static void ExecuteMultiShort(ArrayList layout, ArrayList args, int code)
    {
        SocketHandler.GetInst().ShortSend(Encode(layout, args), true, code);
    }

    /// <summary>
    /// 编码一个请求
    /// </summary>
    public static ByteBuffer Encode(ArrayList layout, ArrayList args)
    {
        string format = (string)layout[0];
        ByteBuffer data = new ByteBuffer();
        data.writeByte(Convert.ToByte(layout[1]));
        data.writeByte(Convert.ToByte(layout[2]));
        data.writeUTF(Client2ServerList.DeviceIdentifier);
        for (int i = 0; i < format.Length; i++)
        {
            object arg = args[i];
            switch (format[i])
            {
                case 'I':
                    data.writeInt(Convert.ToInt32(arg));
                    break;
                case 's':
                    data.writeUTF(arg == null ? string.Empty : arg.ToString());
                    break;
                case 'b':
                    data.writeBoolean(Convert.ToBoolean(arg));
                    break;
                case 'c':
                    data.writeByte(Convert.ToByte(arg));
                    break;
                default:
                    throw new ArgumentException("CommonCommand: unknown field code '" + format[i] + "' in \"" + format + "\"");
            }
        }
        return data;
    }
}
