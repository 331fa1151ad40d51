using System.IO;
using System.Text;

namespace ConsoleApp
{
    /// <summary>
    /// Reads and writes the socket's packets: little-endian ints and UTF-8 strings on a MemoryStream.
    /// </summary>
    public class ByteBuffer
    {
        private readonly MemoryStream stream;
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;

        public ByteBuffer() : this(new byte[0])
        {
        }

        public ByteBuffer(byte[] data)
        {
            stream = new MemoryStream();
            stream.Write(data, 0, data.Length);
            stream.Position = 0;
            reader = new BinaryReader(stream);
            writer = new BinaryWriter(stream);
        }

        public int ReadInt()
        {
            return reader.ReadInt32();
        }

        /// <summary>
        /// Reads that many bytes as UTF-8.
        /// </summary>
        public string ReadString(int length)
        {
            return Encoding.UTF8.GetString(reader.ReadBytes(length));
        }

        public void WriteInt(int value)
        {
            writer.Write(value);
        }

        /// <summary>
        /// Writes the UTF-8 bytes with no length of their own: SendMsg writes the length first.
        /// </summary>
        public void WriteString(string value)
        {
            writer.Write(Encoding.UTF8.GetBytes(value));
        }

        public byte[] ToBytes()
        {
            writer.Flush();
            return stream.ToArray();
        }

        public void Close()
        {
            reader.Close();
            writer.Close();
        }
    }
}
