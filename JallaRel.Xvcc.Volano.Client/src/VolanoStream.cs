/*
 * Encodes and decodes packet fields on a byte stream, always big-endian. WritePacket builds a
 * whole packet in a MemoryStream through a second VolanoStream, then copies it to the socket under
 * a lock. This way ping responses from the read thread and requests from caller threads never
 * interleave. The read methods take no lock and suit a single reading thread. Every read blocks
 * until its byte count has arrived or throws EndOfStreamException when the stream ends.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace JallaRel.Xvcc.Volano.Client
{
    /// <summary>
    /// Reads and writes VolanoChat packets: big-endian fields, strings in Java's modified UTF-8.
    /// </summary>
    internal class VolanoStream
    {
        Stream _stream;

        public VolanoStream(Stream stream)
        {
            _stream = stream;
        }

        /// <summary>
        /// Writes a whole packet at once; a field is a string (null is ""), int, bool, byte array,
        /// string list, or an object array whose items are written in turn.
        /// </summary>
        public void WritePacket(int id, int type, params object[] fields)
        {
            // The packet is built in memory first, so the locked section only copies finished
            // bytes.
            MemoryStream packet = new MemoryStream();
            VolanoStream writer = new VolanoStream(packet);
            writer.WriteInt16(id);
            writer.Write(type);
            writer.Write(fields);
            lock (this)
            {
                packet.WriteTo(_stream);
            }
        }

        void Write(object field)
        {
            if (field == null || field is string)
            {
                WriteUtf((string)field ?? "");
            }
            else if (field is int)
            {
                // An int is written as two 16-bit halves, high half first. For example, 203
                // becomes 00 00 00 CB.
                int value = (int)field;
                WriteInt16(value >> 16);
                WriteInt16(value);
            }
            else if (field is bool)
            {
                _stream.WriteByte((bool)field ? (byte)1 : (byte)0);
            }
            else if (field is byte[])
            {
                byte[] bytes = (byte[])field;
                // The length is a single byte, so only arrays of up to 255 bytes keep their true
                // length.
                _stream.WriteByte((byte)bytes.Length);
                _stream.Write(bytes, 0, bytes.Length);
            }
            else if (field is ICollection<string>)
            {
                ICollection<string> strings = (ICollection<string>)field;
                // A collection is written as a 32-bit count followed by each string.
                Write(strings.Count);
                foreach (string s in strings)
                {
                    WriteUtf(s);
                }
            }
            else
            {
                // Any other value is cast to object[] and its items are written in turn, which
                // flattens nested params arrays. Other types throw InvalidCastException.
                foreach (object item in (object[])field)
                {
                    Write(item);
                }
            }
        }

        void WriteInt16(int value)
        {
            _stream.WriteByte((byte)(value >> 8));
            _stream.WriteByte((byte)value);
        }

        void WriteUtf(string s)
        {
            MemoryStream bytes = new MemoryStream();
            foreach (char c in s)
            {
                // Char 0 fails this test and takes the two-byte form C0 80. For example, 'é'
                // (0xE9) becomes C3 A9. Each half of a surrogate pair is encoded separately in
                // three bytes.
                if (c > 0 && c < 0x80)
                {
                    bytes.WriteByte((byte)c);
                }
                else if (c < 0x800)
                {
                    bytes.WriteByte((byte)(0xC0 | c >> 6));
                    bytes.WriteByte((byte)(0x80 | c & 0x3F));
                }
                else
                {
                    bytes.WriteByte((byte)(0xE0 | c >> 12));
                    bytes.WriteByte((byte)(0x80 | c >> 6 & 0x3F));
                    bytes.WriteByte((byte)(0x80 | c & 0x3F));
                }
            }
            // The byte length is written as 16 bits, so only encodings of up to 65535 bytes keep
            // their true length.
            WriteInt16((int)bytes.Length);
            bytes.WriteTo(_stream);
        }

        public int ReadUInt16()
        {
            byte[] bytes = ReadBytes(2);
            // The two bytes are read high byte first, giving 0 to 65535. For example, 00 CB gives
            // 203.
            return bytes[0] << 8 | bytes[1];
        }

        public int ReadInt32()
        {
            // The two unsigned halves are combined. For example, 00 00 00 01 gives 1, and FF FF FF
            // FF gives -1.
            return ReadUInt16() << 16 | ReadUInt16();
        }

        public bool ReadBoolean()
        {
            return ReadBytes(1)[0] != 0;
        }

        public string ReadUtf()
        {
            byte[] bytes = ReadBytes(ReadUInt16());
            StringBuilder s = new StringBuilder();
            for (int i = 0; i < bytes.Length; i++)
            {
                // The lead byte selects the form. E0 and above takes two continuation bytes, C0
                // and above takes one, and anything lower is one char. For example, C3 A9 gives (3
                // << 6) | 0x29 = 0xE9.
                if (bytes[i] >= 0xE0)
                {
                    s.Append((char)((bytes[i] & 0x0F) << 12 | (bytes[++i] & 0x3F) << 6 | bytes[++i] & 0x3F));
                }
                else if (bytes[i] >= 0xC0)
                {
                    s.Append((char)((bytes[i] & 0x1F) << 6 | bytes[++i] & 0x3F));
                }
                else
                {
                    s.Append((char)bytes[i]);
                }
            }
            return s.ToString();
        }

        public string[] ReadStrings()
        {
            string[] strings = new string[ReadInt32()];
            for (int i = 0; i < strings.Length; i++)
            {
                strings[i] = ReadUtf();
            }
            return strings;
        }

        public byte[] ReadBytes()
        {
            // This reads a one-byte length, from 0 to 255, and then that many bytes.
            return ReadBytes(ReadBytes(1)[0]);
        }

        byte[] ReadBytes(int count)
        {
            byte[] bytes = new byte[count];
            // Stream.Read may return fewer bytes than asked for, so the loop keeps reading until
            // all have arrived. A return of 0 means the stream has ended.
            for (int read = 0; read < count; )
            {
                int n = _stream.Read(bytes, read, count - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return bytes;
        }
    }
}
