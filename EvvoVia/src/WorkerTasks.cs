namespace EvvoVia
{
    /// <summary>
    /// Worker job IDs of the page reads and writes (PageBase).
    /// </summary>
    public enum WorkerTasks
    {
        Read = 0,
        Write = 1
    }
}
