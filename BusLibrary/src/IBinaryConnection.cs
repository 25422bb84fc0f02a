/*
 * Contract for a binary bus connection that is opened and closed, sends byte telegrams through
 * Request, and reports its last error; the Request overloads differ in how the expected reply is
 * given.
 */
using System;

using static BaseLibrary.Data;

namespace BusLibrary
{
    public interface IBinaryConnection
    {
        bool IsOnline { get; }
        bool KeepAlive { get; }
        string LastErrorMessage { get; }
        Exception LastException { get; }

        bool Open();
        bool Close();
        bool Request(byte[] telegram, byte[] expectedAnswer, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0);
        bool Request(byte[] telegram, int expectedAnswerLength, out byte[] response, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0);
        /// <summary>
        /// Here the reply length comes from a TelegramHandler delegate rather than a fixed count.
        /// </summary>
        bool Request(byte[] telegram, TelegramHandler getTelegramLength, out byte[] response, string comment = "", int maxWaitForAnswer = -1, int waitAfterExecution = 0);
    }
}
