/*
 * Holds four timestamps, in TickCounter milliseconds, for the last character and message sent and
 * received. One shared lock guards every read and write, so threads see whole 64-bit values. Each
 * reset method stamps one field with the current tick. resetAllTimers stamps all four and runs
 * from the constructor, so every field starts at construction time rather than zero.
 */
namespace Dradatia.Interfaces.Mbus.Com
{
    internal class synchronisedTimerVariables
    {

        // Make the timer variables thread-safe
        #region "    Fields"

        private object _AccessLock = new object();

        #endregion
        #region "    Constructors"

        public synchronisedTimerVariables()
        {
            resetAllTimers();
        }

        #endregion
        #region "    Properties"

        /// <summary>
        /// These fields hold milliseconds since TickCounter's start count, not wall-clock time.
        /// </summary>
        private long _intTimeWhenLastCharacterSent;
        private long _intTimeWhenLastCharacterReceived;
        private long _intTimeWhenLastMessageSent;
        private long _intTimeWhenLastMessageReceived;

        public long TimeWhenLastCharacterSent
        {
            get
            {
                long ret;
                // The lock matters because reading a long is not guaranteed atomic on 32-bit
                // runtimes; without it a torn value could be returned.
                lock (_AccessLock)
                {
                    ret = _intTimeWhenLastCharacterSent;
                }
                return ret;
            }
        }

        public long TimeWhenLastCharacterReceived
        {
            get
            {
                long ret;
                lock (_AccessLock)
                {
                    ret = _intTimeWhenLastCharacterReceived;
                }
                return ret;
            }
        }

        public long TimeWhenLastMessageSent
        {
            get
            {
                long ret;
                lock (_AccessLock)
                {
                    ret = _intTimeWhenLastMessageSent;
                }
                return ret;
            }
        }

        public long TimeWhenLastMessageReceived
        {
            get
            {
                long ret;
                lock (_AccessLock)
                {
                    ret = _intTimeWhenLastMessageReceived;
                }
                return ret;
            }
        }

        #endregion
        #region "    Methods"

        /// <summary>
        /// Stamping takes the same lock, so it cannot interleave with a getter or with
        /// resetAllTimers.
        /// </summary>
        public void resetLastCharacterReceivedTimer()
        {
            lock (_AccessLock)
            {
                _intTimeWhenLastCharacterReceived = TickCounter.GetTicks();
            }
        }

        public void resetLastMessageReceivedTimer()
        {
            lock (_AccessLock)
            {
                _intTimeWhenLastMessageReceived = TickCounter.GetTicks();
            }
        }

        public void resetLastCharacterSentTimer()
        {
            lock (_AccessLock)
            {
                _intTimeWhenLastCharacterSent = TickCounter.GetTicks();
            }
        }

        public void resetLastMessageSentTimer()
        {
            lock (_AccessLock)
            {
                _intTimeWhenLastMessageSent = TickCounter.GetTicks();
            }
        }

        public void resetAllTimers()
        {
            lock (_AccessLock)
            {
                // Each field calls GetTicks separately, so the four values may differ by a
                // millisecond. All four are written under one lock, so no reader sees a partial
                // reset.
                _intTimeWhenLastCharacterReceived = TickCounter.GetTicks();
                _intTimeWhenLastMessageReceived = TickCounter.GetTicks();
                _intTimeWhenLastCharacterSent = TickCounter.GetTicks();
                _intTimeWhenLastMessageSent = TickCounter.GetTicks();
            }
        }

        #endregion
    }
}
