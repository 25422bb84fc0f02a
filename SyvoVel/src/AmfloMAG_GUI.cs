using System;
using System.Collections.Generic;

namespace SyvoVel
{
    /// <summary>
    /// the GUI wrapper the communication handling reports to
    /// </summary>
    public interface AmfloMAG_GUI
    {
        /// <summary>
        /// reports an error to the plugin host
        /// </summary>
        void PluginError(int intErrorCode, string strErrorMessage);

        /// <summary>
        /// shows the write progress (negative: number of steps to expect)
        /// </summary>
        void ProgressUpdate(int completed);

        /// <summary>
        /// writing to the device has been completed
        /// </summary>
        void WritingDone(int count);

        /// <summary>
        /// adds received flow values to the chart
        /// </summary>
        void SetChartData(List<double> values);

        /// <summary>
        /// shows whether the device was modified with a code
        /// </summary>
        void SetModifiedHint();

        /// <summary>
        /// returns a localized text resource
        /// </summary>
        string GetTextResource(string text);

        /// <summary>
        /// updates the whole GUI
        /// </summary>
        void UpdateGUI();
    }
}
