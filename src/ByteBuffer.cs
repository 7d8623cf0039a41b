/*
 * Serializes and parses message payloads as big-endian primitives and length-prefixed UTF-8
 * strings over one MemoryStream. Writes append at the stream's end. Reads copy from the stream's
 * underlying buffer at a separate read cursor, so reading never moves the stream position and
 * reads and writes on one instance don't disturb each other. A buffer built from received bytes is
 * read front to back; an empty one is filled with writes and then taken out through data.
 */
using System;
using System.IO;
using System.Text;

/// <summary>
/// 网络消息的读写缓冲 (Java DataInput/DataOutput 格式)
/// int/long 为大端; bool 为 1 字节 0/1; byte 为 1 字节;
/// UTF 字符串为 u16 大端字节长度 + UTF-8 字节
/// </summary>
public class ByteBuffer
{
    /// <summary>
    /// The stream is never seeked, so its position stays at the end and every write appends.
    /// </summary>
    private MemoryStream m_Stream;      // 写入总在末尾
    /// <summary>
    /// Index of the next unread byte; only ReadRaw advances it.
    /// </summary>
    private int m_ReadPos;              // 读取位置

    /// <summary>
    /// 写用的空缓冲
    /// </summary>
    public ByteBuffer()
    {
        m_Stream = new MemoryStream();
    }

    /// <summary>
    /// 读用的缓冲, 从 bytes 的开头读起
    /// </summary>
    public ByteBuffer(byte[] bytes)
    {
        m_Stream = new MemoryStream();
        if (bytes != null)
        {
            // This leaves the stream position after the copied bytes, so later writes go behind
            // them while reads still start at 0.
            m_Stream.Write(bytes, 0, bytes.Length);
        }
        m_ReadPos = 0;
    }

    /// <summary>
    /// 缓冲中全部的字节 (已写入的数据)
    /// </summary>
    public byte[] data
    {
        get { return m_Stream.ToArray(); }
    }

    private byte[] ReadRaw(int count)
    {
        // The check is against written Length, not capacity, so reading past the end throws; any
        // read on an empty or null-built buffer throws too.
        if (count < 0 || count > m_Stream.Length - m_ReadPos)
        {
            throw new EndOfStreamException("ByteBuffer: read past end");
        }
        byte[] bytes = new byte[count];
        // GetBuffer avoids ToArray's full copy, and the check above keeps the copy below Length.
        Buffer.BlockCopy(m_Stream.GetBuffer(), m_ReadPos, bytes, 0, count);
        m_ReadPos += count;
        return bytes;
    }

    public byte readByte()
    {
        return ReadRaw(1)[0];
    }

    public bool readBoolean()
    {
        return readByte() != 0;
    }

    public short readShort()
    {
        byte[] b = ReadRaw(2);
        return (short)((b[0] << 8) | b[1]);
    }

    public int readInt()
    {
        byte[] b = ReadRaw(4);
        return (b[0] << 24) | (b[1] << 16) | (b[2] << 8) | b[3];
    }

    public long readLong()
    {
        byte[] b = ReadRaw(8);
        long v = 0;
        for (int i = 0; i < 8; i++)
        {
            v = (v << 8) | b[i];
        }
        return v;
    }

    public string readUTF()
    {
        // The ushort cast undoes the sign. A 40000-byte string has header bytes 0x9C 0x40, which
        // readShort returns as -25536 and this turns back into 40000.
        int len = (ushort)readShort();
        return Encoding.UTF8.GetString(ReadRaw(len));
    }

    public void writeByte(byte v)
    {
        m_Stream.WriteByte(v);
    }

    public void writeBoolean(bool v)
    {
        m_Stream.WriteByte(v ? (byte)1 : (byte)0);
    }

    public void writeShort(short v)
    {
        m_Stream.WriteByte((byte)(v >> 8));
        m_Stream.WriteByte((byte)v);
    }

    public void writeInt(int v)
    {
        m_Stream.WriteByte((byte)(v >> 24));
        m_Stream.WriteByte((byte)(v >> 16));
        m_Stream.WriteByte((byte)(v >> 8));
        m_Stream.WriteByte((byte)v);
    }

    public void writeLong(long v)
    {
        for (int i = 7; i >= 0; i--)
        {
            m_Stream.WriteByte((byte)(v >> (i * 8)));
        }
    }

    public void writeUTF(string v)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(v ?? "");
        if (bytes.Length > ushort.MaxValue)
        {
            throw new ArgumentException("ByteBuffer: string too long for writeUTF");
        }
        // Lengths above 32767 wrap to a negative short but keep the same two bytes, which readUTF
        // reads back as unsigned.
        writeShort((short)bytes.Length);
        m_Stream.Write(bytes, 0, bytes.Length);
    }

    public void writeBytes(byte[] bytes)
    {
        if (bytes != null)
        {
            m_Stream.Write(bytes, 0, bytes.Length);
        }
    }
}
