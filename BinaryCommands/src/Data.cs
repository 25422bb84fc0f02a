/*
 * Declares the delegate that reports how long a received telegram is.
 */
namespace BinaryCommands
{
    public class Data
    {
        /// <summary>
        /// Returns the telegram's byte count, reading data from offset onward.
        /// </summary>
        public delegate int TelegramHandler(byte[] data, int offset = 0);
    } // Data
} // BinaryCommands
