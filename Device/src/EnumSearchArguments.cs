namespace Device
{
    /// <summary>
    /// Positions in the argument array handed to the M-Bus search thread.
    /// </summary>
    public enum EnumSearchArguments
    {
        PriAddrStart = 0,
        PriAddrEnd = 1,
        SecAddress = 2,
        SecAddrEnd = 3,
        BackwardSearch = 4
    }
}
