/*
 * Holds an RGB lookup table of size cubed entries, three bytes each; the default size 3 gives 81
 * bytes.
 */
namespace PJService.Data
{
    public class RGBLookupTable
    {
        public RGBLookupTable() : this(3) { }

        public RGBLookupTable(int size)
        {
            Size = size;
            Bytes = new byte[(size * size * size )* 3];
        }

        public void setBytes(byte[] inBytes)
        {
            // Longer input throws IndexOutOfRangeException; shorter input leaves the remaining
            // bytes unchanged.
            for(int i =0; i < inBytes.Length; i++)
            {
                Bytes[i] = inBytes[i];
            }
        }
        
        public int Size { get; internal set; }

        public byte[] Bytes { get; internal set; }
    }
}
