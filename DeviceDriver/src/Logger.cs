/*
 * Appends diagnostic lines to PluginServiceLog.txt in the entry assembly's folder and deletes that
 * file on request. Both methods catch every error and report it only through their bool result.
 */
using System;
using System.IO;
using System.Reflection;

namespace DeviceDriver
{
    public static class Logger
    {
        private static string FILE = "PluginServiceLog.txt";

        public static bool deleteLogFile()
        {
            bool success = true;
            try
            {
                if (File.Exists(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), FILE)))
                {
                    File.Delete(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), FILE));
                }
            }
            catch (Exception)
            {
                success = false;
            }
            return success;
        }

        /// <summary>
        /// Each call opens the file in append mode, writes one line and closes it in finally, so no
        /// handle stays open between calls. With bolLog false it writes nothing and returns true.
        /// </summary>
        public static bool addLine(string strLine, bool bolLog)
        {
            bool success = true;
            TextWriter tw = null;
            try
            {
                if (bolLog)
                {
                    tw = new StreamWriter(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), FILE), true);
                    tw.WriteLine(strLine);
                }
            }

            catch (Exception)
            {
                success = false;
            }
            finally
            {
                if (tw != null) tw.Close();
            }
            return success;
        }
    }
}
