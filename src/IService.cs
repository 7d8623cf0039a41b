/// <summary>
/// Base for the network message handlers. Each handler parses a reply from the ByteBuffer.
/// </summary>
public abstract class IService
{
    /// <summary>
    /// 构造函数
    /// </summary>
    protected IService()
    { }

    /// <summary>
    /// 消息处理
    /// </summary>
    /// <param name="conn"></param>
    /// <param name="data"></param>
    public abstract void ProcessMessage(ConnectBase conn, ByteBuffer data);

}
