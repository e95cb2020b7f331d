using System;
using System.Collections.Generic;
using System.Text;

namespace Eldeto.Common
{
    /// <summary>
    /// Base of every packet: a body is its fields in the order packMsgBody/unpackMsgBody name them,
    /// little-endian, strings as fixed-size UTF-8 byte arrays.
    /// </summary>
    public class BasePacker
    {
        private byte[] m_body;
        private int m_pos;
        private List<byte> m_out;

        protected virtual void unpackMsgBody()
        {
        }

        protected virtual void packMsgBody()
        {
        }

        /// <summary>Fills the packet's fields from a message body.</summary>
        public void Unpack(byte[] body)
        {
            m_body = body;
            m_pos = 0;
            unpackMsgBody();
        }

        /// <summary>Writes the packet's fields as a message body.</summary>
        public byte[] Pack()
        {
            m_out = new List<byte>();
            packMsgBody();
            return m_out.ToArray();
        }

        private byte[] Take(int count)
        {
            if (m_pos + count > m_body.Length)
            {
                throw new FormatException(string.Format("{0}: body of {1} bytes ends before field at {2}", GetType().Name, m_body.Length, m_pos));
            }
            byte[] bytes = new byte[count];
            Array.Copy(m_body, m_pos, bytes, 0, count);
            m_pos += count;
            return bytes;
        }

        /// <summary>Bytes of the body not read yet.</summary>
        protected int RemainingBytes { get { return m_body.Length - m_pos; } }

        protected void unpackField(byte[] field) { Array.Copy(Take(field.Length), field, field.Length); }
        protected void unpackField(ref byte v) { v = Take(1)[0]; }
        protected void unpackField(ref bool v) { v = Take(1)[0] != 0; }
        protected void unpackField(ref UInt16 v) { v = BitConverter.ToUInt16(Take(2), 0); }
        protected void unpackField(ref Int32 v) { v = BitConverter.ToInt32(Take(4), 0); }
        protected void unpackField(ref UInt32 v) { v = BitConverter.ToUInt32(Take(4), 0); }
        protected void unpackField(ref Int64 v) { v = BitConverter.ToInt64(Take(8), 0); }

        /// <summary>Reads a fixed-size UTF-8 string field.</summary>
        protected void unpackField(ref string v, int size) { v = Utils.Utf8BytesToUtf8String(Take(size)); }

        protected void packField(byte[] v) { m_out.AddRange(v); }
        protected void packField(byte v) { m_out.Add(v); }
        protected void packField(bool v) { m_out.Add(v ? (byte)1 : (byte)0); }
        protected void packField(UInt16 v) { m_out.AddRange(BitConverter.GetBytes(v)); }
        protected void packField(Int32 v) { m_out.AddRange(BitConverter.GetBytes(v)); }
        protected void packField(UInt32 v) { m_out.AddRange(BitConverter.GetBytes(v)); }

        /// <summary>Writes a string as a fixed-size UTF-8 field, cut to size and padded with 0.</summary>
        protected void packField(string v, int size)
        {
            byte[] field = new byte[size];
            byte[] text = Encoding.UTF8.GetBytes(v ?? string.Empty);
            Array.Copy(text, field, Math.Min(text.Length, size - 1));
            m_out.AddRange(field);
        }

        public virtual string GetBuryingPointResult()
        {
            return string.Empty;
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
