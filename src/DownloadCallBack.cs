/// <summary>
/// 下载完成的回调 (ApplicationEntry.MD5CheckFinish)
/// </summary>
public delegate void DownloadCallBack();
