using System;
using System.Windows.Forms;

namespace VelnefenLibrary
{
  public static class InvokeExtensions
  {
    /// <summary>
    /// BeginInvoke never waits for the function to execute
    /// </summary>
    public static void UIThreadAsync(this Control control, Action code)
    {
      try
      {
        // When called off the UI thread the action is queued and this returns at once; on the UI
        // thread it runs inline and finishes before returning.
        if (control.InvokeRequired)
          control.BeginInvoke(code);
        else
          code.Invoke();
      }
      catch (Exception)
      {
        // After the app has been closed, control throws an exception. Capturing may be unnecessary, because the called function may be inactive
      }
    }
    public delegate int GetInt();
    public static int UIThreadGet_int(this Control control, GetInt code)
    {
      // Stays -1 if the call throws, so callers cannot tell a failure from a real -1.
      int result = -1;
      try
      {
        // Invoke blocks until the UI thread has run the delegate; the boxed result is cast back to
        // int.
        if (control.InvokeRequired)
          result = (int)control.Invoke(code);
        else
          result = code.Invoke();
      }
      catch (Exception)
      {
        // After the app has been closed, control throws an exception. Capturing may be unnecessary, because the called function may be inactive
      }
      return result;
    }

    public delegate string GetString();
    public static string UIThreadGet_string(this Control control, GetString code)
    {
      // Stays empty if the call throws, so a failure looks like an empty string.
      string result="";
      try
      {
        if (control.InvokeRequired)
          result = (string)control.Invoke(code);
        else
          result = code.Invoke();
      }
      catch (Exception)
      {
        // After the app has been closed, control throws an exception. Capturing may be unnecessary, because the called function may be inactive
      }
      return result;
    }
    public static void UIThreadSync(this Control control, Action code)
    {
      try
      {
        // Blocks the caller until the UI thread has run the action; exceptions from the action are
        // swallowed too.
        if (control.InvokeRequired)
          control.Invoke(code);
        else
          code.Invoke();
      }
      catch (Exception)
      {
        // After the app has been closed, control throws an exception. Capturing may be unnecessary, because the called function may be inactive
      }
    }
  }
}
