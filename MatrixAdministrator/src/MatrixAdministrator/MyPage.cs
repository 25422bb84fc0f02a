/*
 * Declares two callback signatures: one receives an error object and an exception, the other a
 * communication-error argument.
 */
using System;
using System.Windows.Forms;

namespace MatrixAdministrator
{
    public delegate void WorkFinishedEventHandle(object objError, Exception excExcpetion);
    public delegate void PageHandlerError(CommunicationErrorArgument e);
}
