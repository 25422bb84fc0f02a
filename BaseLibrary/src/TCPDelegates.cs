/*
 * Declares the delegate signatures for logging callbacks. Each receives the reporting method and
 * thread plus a message, an exception or raw bytes, and returns a string.
 */
using System;
using System.Reflection;
using System.Threading;

namespace BaseLibrary
{
 public static class LogDelegates
 {
 public delegate string Error(string message, MethodBase method, Thread thread);
 public delegate string Exception(System.Exception exception, MethodBase method, Thread thread, string context = null );
 public delegate string Information(string message, string context, MethodBase method, Thread thread);
 public delegate string Text(string message, MethodBase method, Thread thread);
 public delegate string Method(string message, MethodBase method, Thread thread);
 public delegate string Binary(byte[] data, MethodBase method, Thread thread);
 }

}
