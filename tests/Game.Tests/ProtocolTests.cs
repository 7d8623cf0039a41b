/*
 * Pins the byte layout both ways. The first test builds the expected request by hand from the
 * HERO_INFO layout and compares it byte for byte with CommonCommand.Encode. The second writes
 * fields with ByteBuffer and reads them back in the same order.
 */
using System.Collections;
using System.IO;
using System.Text;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The wire format both ways: what CommonCommand writes for a layout, and what ByteBuffer reads back.
    /// </summary>
    [Collection("Engine")]
    public class ProtocolTests
    {
        [Fact]
        public void RequestIsCategoryCommandDeviceIdAndFieldsInFormatOrder()
        {
            ArrayList layout = Client2ServerList.GetInst().C2S_HERO_INFO;
            Assert.Equal("IcI", (string)layout[0]);

            byte[] bytes = CommonCommand.Encode(layout, new ArrayList { 258, (byte)4, -1 }).data;

            string id = Client2ServerList.DeviceIdentifier;
            byte[] idBytes = Encoding.UTF8.GetBytes(id);
            MemoryStream expected = new MemoryStream();
            expected.WriteByte(4);
            expected.WriteByte(System.Convert.ToByte(layout[2]));
            // The device id goes after a two-byte UTF-8 length, high byte first.
            expected.WriteByte((byte)(idBytes.Length >> 8));
            expected.WriteByte((byte)idBytes.Length);
            expected.Write(idBytes, 0, idBytes.Length);
            // Layout IcI gives 258 as a four-byte big-endian int (0, 0, 1, 2), the byte 4 as one
            // byte, and -1 as four 0xFF bytes.
            expected.Write(new byte[] { 0, 0, 1, 2, 4, 0xFF, 0xFF, 0xFF, 0xFF }, 0, 9);
            Assert.Equal(expected.ToArray(), bytes);
        }

        [Fact]
        public void ReplyFieldsReadBackInOrderAndReadingPastTheEndFails()
        {
            ByteBuffer reply = new ByteBuffer();
            reply.writeByte(6);
            reply.writeInt(-5);
            reply.writeUTF("名字 name");
            reply.writeBoolean(true);
            reply.writeLong(1L << 40);

            ByteBuffer read = new ByteBuffer(reply.data);
            Assert.Equal(6, read.readByte());
            Assert.Equal(-5, read.readInt());
            Assert.Equal("名字 name", read.readUTF());
            Assert.True(read.readBoolean());
            Assert.Equal(1L << 40, read.readLong());
            // Every written byte has been read by now, so one more int throws instead of returning
            // a value.
            Assert.Throws<EndOfStreamException>(() => read.readInt());
        }
    }
}
