namespace BaseLibrary
{
    /// <summary>
    /// <para> - Immutable wrapper </para>
    /// </summary>
    /// <typeparam name="T"> - type of compatibility</typeparam>
    public class Const<T>
    {
        /// <summary>
        /// <para> - wrapper data</para>
        /// </summary>
        protected T Data;
        /// <summary>
        /// <para> - ctor</para>
        /// </summary>
        /// <param name="value">- value to protect</param>
        public Const(T value)
        {
            // Only the reference is held, so a reference type can still be changed through its own
            // members.
            Data = value;
        }
        /// <summary>
        /// <para> - protected value</para>
        /// </summary>
        public T Value { get { return Data; } }

        /// <summary>
        /// Lets a Const&lt;T&gt; be passed where T is expected; a null wrapper throws here.
        /// </summary>
        public static implicit operator T(Const<T> x) => x.Value;
    }
}
