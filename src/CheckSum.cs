/*
 * Sums frame bytes from startIndex to the end and keeps the low 8 bits as the checksum.
 */
namespace PrivaTor
{
    public class CheckSum
    {
        public static byte CalculateChecksum(int startIndex, byte[] frame)
        {
            int sum = 0;
            for (int i = startIndex; i < frame.Length; i++)
            {
                sum += frame[i];
            }
            return (byte)(sum & 0xFF); // 返回低8位
        }
    }
}
