namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Message object
    /// </summary>
    /// <remarks></remarks>
    public interface iMessage
    {
        /// <summary>
        /// Reports whether the message holds valid contents.
        /// </summary>
        bool isValid { get; }

        byte[] ToBytes();

        /// <summary>
        /// Gives a separate message, so a queued send can be kept apart from later changes.
        /// </summary>
        iMessage Copy();
    }
}
