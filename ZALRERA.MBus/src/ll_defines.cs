namespace ZALRERA.MBus
{

    /// <summary>
    /// Type of the Matrix index.
    /// </summary>
    public enum llPageType
    {
        /// <summary>
        /// Each value is the character code shown beside it. 0x3A to 0x40 are skipped because ':'
        /// through '@' lie between '9' and 'A'.
        /// </summary>
        Invalid =       0x30,    //'0', UNSUPPORTED: No row on the index list.
        Info =          0x31,    //'1', UNSUPPORTED: Information on the event pit logger.
        Unitlist =      0x32,    //'2', A list of value types.
        Index =         0x33,    //'3', UNSUPPORTED: An index entry (reset memory, enter prog code)
        Counter =       0x34,    //'4', A counter is always provided with a unit.
        Date =          0x35,    //'5', A date in the form dd/mm/yy.
        Float =         0x36,    //'6', A signed number: Index 4-5:representation in the Matrix data type (b1=integer part, b2=fractional part).
        List =          0x37,    //'7', A list of other options (number(b1), values(b2...)).
        Number =        0x38,    //'8', A number is always given with a unit.
        Time =          0x39,    //'9', A time in the form hh:mm:ss (hh:mm).
        Text =          0x41,    //'A', A text written on the index (bytes 1-20).
        ExtList =       0x42,    //'B', A list of other and own options (list pointer (b1), value (b2)).
        Association =   0x43,    //'C', UNSUPPORTED: Selection of events for events on LCD (button timeout x 31.25ms).

        /// <summary>
        /// Short and BCD continue the sequence at 'D' and 'E', so they must keep these codes.
        /// </summary>
        Short =         0x44,    //'D', A short number with maximum 1 byte
        BCD =           0x45,    //'E', A number, binary coded (BCD)

    }


    /// <summary>
    /// General level lock levels of the Matrix.
    /// </summary>
    public enum llLockLevel
    {
        /// <summary>
        /// Values are explicit, so a raw byte from 0 to 4 casts directly to a named level, and any
        /// other byte casts to an unnamed value.
        /// </summary>
        None = 0x00,
        ProductionMode = 0x01,
        ProgrammingMode = 0x02,
        ServiceMode = 0x03,
        UserMode = 0x04,
    }
}
