namespace PluginInterface
{
    /// <summary>
    /// How the host reached the meter; the value is the index of the host's search tab
    /// (point to point, primary address, secondary address) passed to Initialize.
    /// </summary>
    public enum ConnectionType
    {
        All = 0,
        PrimaryAddress = 1,
        SecondaryAddress = 2
    }
}
