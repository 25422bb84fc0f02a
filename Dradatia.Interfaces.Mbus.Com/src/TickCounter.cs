/*
 * Measures whole milliseconds elapsed since the type was first used, through the Windows
 * high-resolution performance counter. The static constructor reads the counter frequency once,
 * scales it to counts per millisecond and records a start count. GetTicks subtracts that start
 * from the current count and divides by the scaled frequency. A failed API call throws
 * ApplicationException; if that happens in the static constructor, every later use of the type
 * throws TypeInitializationException.
 */
using System.Runtime.InteropServices;

namespace Dradatia.Interfaces.Mbus.Com
{
    /// <summary>
    /// Windows API wrapper to measure elapsed time in milliseconds
    /// </summary>
    public class TickCounter
    {

        #region "  CONST "

        private const string strDLLName = "kernel32.dll";
        #endregion



        #region "  DLL IMPORTS "

        [DllImport(strDLLName, EntryPoint = "QueryPerformanceCounter")]
        private static extern int QueryPerformanceCounter(ref long perfCounter);   //0 = false, 1 = true

        [DllImport(strDLLName, EntryPoint = "QueryPerformanceFrequency")]
        private static extern int QueryPerformanceFrequency(ref long frequency);   //0 = false, 1 = true
        #endregion



        #region "  ENUMS "
        #endregion



        #region "  STRUCTS "
        #endregion



        #region "  TYPES "

        private static long m_frequency;
        private static long m_start;
        #endregion



        #region "  CONSTRUCTORS/DESTRUCTORS/TERMINATOR(or WHATEVER) "

        static TickCounter()
        {
            if (QueryPerformanceFrequency(ref m_frequency) == 0)     //true =1, false = 0
                throw new System.ApplicationException();

            // For example, a frequency of 10,000,000 counts per second becomes 10,000 counts per
            // millisecond; integer division drops any remainder.
            m_frequency = m_frequency / 1000;
            if (QueryPerformanceCounter(ref m_start) == 0)           //true =1, false = 0
                throw new System.ApplicationException();
        }
        #endregion



        #region "  PUBLIC-Methods "
        public static long GetTicks()
        {
            long luTicks = 0;

            if (QueryPerformanceCounter(ref luTicks) == 0)          //true =1, false = 0
                throw new System.ApplicationException();

            // For example, 25,000 counts since start at 10,000 per millisecond gives 2; partial
            // milliseconds are truncated.
            return (luTicks - m_start) / m_frequency;
        }
        #endregion

    }
}
