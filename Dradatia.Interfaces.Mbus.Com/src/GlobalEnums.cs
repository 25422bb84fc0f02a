namespace Dradatia.Interfaces.Mbus.Com
{
    public enum enuPinChange
    {
        CtsChanged = 0,
        DsrChanged = 1,
        CDChanged = 2,
        Ring = 3,
        Break = 4
    }

    public enum enuError
    {
        TXFull = 0,
        RXOver = 1,
        Overrun = 2,
        RXParity = 3,
        Frame = 4
    }

    public enum enuSuppressEcho
    {
        /// <summary>
        /// Values are explicit, so a cast from an int setting keeps its meaning even if the order
        /// changes.
        /// </summary>
        OFF = -1,
        ON = 1,
        AUTO = 0  // Add the echo equal to the length of the last written block at the beginning of the obtained buffer
    }
}
