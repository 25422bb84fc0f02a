/*
 * Holds one telegram as a text description paired with its raw bytes; both can be set only inside
 * this assembly.
 */
namespace VelnefenLibrary
{
    public class MBusTelegram
    {
        public string Info { get; internal set; } = null;
        public byte[] Data { get; internal set; } = null;
        
        public MBusTelegram(string info, byte[] data)
        {
            Info = info;
            Data = data;
        }
    }
}
