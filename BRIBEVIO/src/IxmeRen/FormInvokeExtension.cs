/*
 * Runs a delegate on the control's owning thread, marshalling through Invoke or BeginInvoke only
 * when called from another thread.
 */
using System;
using System.Windows.Forms;

namespace IxmeRen
{
  public static class FormInvokeExtension
  {
    public delegate int GetInt();
    public static void UIThreadAsync(this Control control, Action code)
    {
      if (control.InvokeRequired)
      {
        // BeginInvoke queues the code and returns at once without waiting for it to run.
        control.BeginInvoke(code);
        return;
      }
      code();
    }

    public static int UIThreadGet_int(this Control control, GetInt code)
    {
      if (control.InvokeRequired)
       return (int)control.Invoke(code);

      return code();
    }

    public static void UIThreadSync(this Control control, Action code)
    {
      if (control.InvokeRequired)
      {
        control.Invoke(code);
        return;
      }
      code();
    }
  }
} // namespace
