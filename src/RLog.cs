using UnityEngine;

/// <summary>
/// 日志上传: sends the game's error logs to a log server through ConnectLog.
/// LogSetting (the TextAsset given to ApplicationEntry): lines starting with '#' are comments,
/// the first other line is the log server's "host:port". Without one, uploading stays off.
/// GMCall {"22", "1"|"0", ...} switches uploading on or off (ApplicationEntry switches it on,
/// LoginPanel off again when InitValues_Common UPLOAD_LOG is "0").
/// Each upload is one frame: [UTF log type][UTF message][UTF stack trace].
/// </summary>
public static class RLog
{
    private const string CMD_UPLOAD = "22";

    private static string m_sHost;
    private static int m_iPort;
    private static bool m_bUpload;

    public static void Init(TextAsset logSetting)
    {
        m_sHost = null;
        m_iPort = 0;
        if (logSetting == null || logSetting.text == null)
        {
            return;
        }
        string[] lines = logSetting.text.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].Trim();
            if (line.Length == 0 || line[0] == '#')
            {
                continue;
            }
            int pos = line.LastIndexOf(':');
            if (pos > 0 && int.TryParse(line.Substring(pos + 1), out m_iPort))
            {
                m_sHost = line.Substring(0, pos);
            }
            break;
        }
    }

    /// <summary>
    /// GM 命令: args[0] the command; "22" sets uploading on ("1") or off
    /// </summary>
    public static void GMCall(string[] args)
    {
        if (args == null || args.Length < 2)
        {
            return;
        }
        if (args[0] == CMD_UPLOAD)
        {
            SetUpload(args[1] == "1");
        }
    }

    private static void SetUpload(bool bUpload)
    {
        bUpload = bUpload && m_sHost != null;
        if (bUpload == m_bUpload)
        {
            return;
        }
        m_bUpload = bUpload;
        if (m_bUpload)
        {
            Application.logMessageReceived += OnLogMessage;
        }
        else
        {
            Application.logMessageReceived -= OnLogMessage;
        }
    }

    private static void OnLogMessage(string condition, string stackTrace, LogType type)
    {
        if (type != LogType.Error && type != LogType.Exception)
        {
            return;
        }
        ByteBuffer buffer = new ByteBuffer();
        buffer.writeUTF(type.ToString());
        buffer.writeUTF(condition ?? string.Empty);
        buffer.writeUTF(stackTrace ?? string.Empty);
        ConnectLog conn = new ConnectLog(delegate(ConnectLog c)
        {
            c.Send(buffer);
        });
        conn.Connect(m_sHost, m_iPort);
    }
}
