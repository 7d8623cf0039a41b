/// <summary>
/// ConnectLog 连上服务器后的回调, 参数是这条连接 (回调里调用它的 Send)
/// </summary>
public delegate void LogCallback(ConnectLog conn);
