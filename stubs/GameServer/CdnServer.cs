// Stand-in for the game's CDN: a small HTTP/1.0 responder on 127.0.0.1 that serves the files of
// the data folder (the version file, ip.txt, cfg.sqr). A request path maps to the file named by
// its last path segments (the longest tail that exists, at least the last segment); the query is
// ignored.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace GameServer
{
    public class CdnServer
    {
        private string m_sFolder;
        private int m_iPort;
        private LoopbackListener m_Listener;

        public CdnServer(string folder, int port)
        {
            m_sFolder = folder;
            m_iPort = port;
        }

        public void Start()
        {
            m_Listener = new LoopbackListener(m_iPort, "CdnServer", Serve);
        }

        public void Stop()
        {
            if (m_Listener != null)
            {
                m_Listener.Stop();
                m_Listener = null;
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string requestLine = ReadLine(stream);
                    // Headers are read up to the blank line and not used.
                    while (true)
                    {
                        string header = ReadLine(stream);
                        if (header == null || header.Length == 0)
                        {
                            break;
                        }
                    }
                    string[] parts = (requestLine ?? string.Empty).Split(' ');
                    byte[] body = null;
                    if (parts.Length >= 2 && (parts[0] == "GET" || parts[0] == "HEAD"))
                    {
                        body = ReadFile(parts[1]);
                    }
                    string status = body != null ? "200 OK" : "404 Not Found";
                    if (body == null)
                    {
                        body = Encoding.UTF8.GetBytes("not found");
                    }
                    string head = "HTTP/1.0 " + status + "\r\n" +
                        "Content-Type: application/octet-stream\r\n" +
                        "Content-Length: " + body.Length + "\r\n" +
                        "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (parts[0] != "HEAD")
                    {
                        stream.Write(body, 0, body.Length);
                    }
                    stream.Flush();
                    Console.Error.WriteLine("[cdn] " + requestLine + " -> " + status);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("[cdn] " + e.Message);
                }
            }
        }

        /// <summary>
        /// The file of the data folder that the path names: the longest tail of the path's
        /// segments that is a file there, down to the last segment alone; null if none.
        /// </summary>
        private byte[] ReadFile(string target)
        {
            int query = target.IndexOf('?');
            string path = query >= 0 ? target.Substring(0, query) : target;
            string[] segments = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < segments.Length; i++)
            {
                segments[i] = Uri.UnescapeDataString(segments[i]);
                if (segments[i] == "." || segments[i] == ".." || segments[i].IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                {
                    return null;
                }
            }
            for (int start = 0; start < segments.Length; start++)
            {
                string file = Path.Combine(m_sFolder, string.Join(Path.DirectorySeparatorChar.ToString(), segments, start, segments.Length - start));
                if (File.Exists(file))
                {
                    return File.ReadAllBytes(file);
                }
            }
            return null;
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            while (true)
            {
                int c = stream.ReadByte();
                if (c < 0)
                {
                    return sb.Length > 0 ? sb.ToString() : null;
                }
                if (c == '\n')
                {
                    return sb.ToString().TrimEnd('\r');
                }
                sb.Append((char)c);
            }
        }
    }
}
