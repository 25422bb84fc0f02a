/*
 * Declares the delegate type for handlers taking a byte array and start offset.
 */
namespace BaseLibrary
{
    /////////////////////////////////////////////////////////////////////////////
    public class Data
    {
        public delegate int TelegramHandler(byte[] data, int offset = 0);
    }
}
