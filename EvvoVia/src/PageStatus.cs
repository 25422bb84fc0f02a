using System;
using System.Collections.Generic;
using ZALRERA.MBus;

namespace EvvoVia
{
    /// <summary>
    /// The "Status" page: the device's status number shown as the names of its
    /// SelbeRia.StatusFlags, e.g. 9 gives "ERROR_EXTMAG, ERROR_TEMP" and 0 gives "None".
    /// </summary>
    public class PageStatus : PageTextBox
    {
        protected override bool DoRead()
        {
            string strVal;
            int flags;
            if (ReadPage(Page, out strVal) && int.TryParse(strVal, out flags))
            {
                List<string> names = new List<string>();
                foreach (SelbeRia.StatusFlags flag in Enum.GetValues(typeof(SelbeRia.StatusFlags)))
                    if (flag != SelbeRia.StatusFlags.None && (flags & (int)flag) != 0)
                        names.Add(flag.ToString());
                SetControlText(tbValue, names.Count == 0 ? SelbeRia.StatusFlags.None.ToString() : string.Join(", ", names));
                return true;
            }
            return false;
        }
    }
}
