using System;

namespace SyvaRel
{
    /// <summary>
    /// Byte helpers for packets: lengths are two bytes, big-endian.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// The payload length a packet holds in its bytes 2 and 3.
        /// </summary>
        public static int getLength(byte[] p)
        {
            return (p[2] << 8) | p[3];
        }

        public static void setLengthAtPos(byte[] b, int pos, int len)
        {
            b[pos] = (byte)(len >> 8);
            b[pos + 1] = (byte)len;
        }

        public static void copyByteVector(ref byte[] dest, byte[] src, int length, int destPos, int srcPos)
        {
            Array.Copy(src, srcPos, dest, destPos, length);
        }
    }
}
