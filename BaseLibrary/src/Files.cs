using System.IO;

using Microsoft.Win32;

namespace BaseLibrary
{
    /// <summary>
    /// <para> - provides file manipulation functions </para>
    /// </summary>
    public class Files
    {
        /// <summary>
        /// <para> - checks if file is locked </para>
        /// </summary>
        /// <param name="fileName"> - file to check </param>
        public static bool IsLocked(string fileName)
        {
            bool result = false;

            /* checks if file is locked */

            try
            {
                FileInfo file = new FileInfo(fileName);

                // FileShare.None fails with IOException if any other handle is open, which is read
                // as locked.
                using (FileStream stream = file.Open(FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    stream.Close();
                }
            }
            catch (IOException)
            {
                // Only IOException means locked; a missing file raises FileNotFoundException, an
                // IOException, so it also reports true, while access errors propagate.
                result = true;
            }
            return result;
        }
        /// <summary>
        /// <para> - gets handler of file types </para>
        /// </summary>
        /// <param name="extension"> - file type </param>
        public static string Handler(string extension)
        {
            /* propose the default value to distinguish the value found from the value not found (file can be NULL) */

            string result = null;

            /* package path from registry */

            string package = string.Format(@"HKEY_CLASSES_ROOT\{0}", extension);

            /* get default value from the root */

            string data = Registry.GetValue(package, string.Empty, string.Empty) as string;

            // The extension key's default value names the ProgID; without it there is no handler
            // and null is returned.
            if (!string.IsNullOrEmpty(data))
            {
                /* build proper handler path using value found */

                string handler = string.Format(@"HKEY_CLASSES_ROOT\{0}\shell\open\command", data);

                /* get value from the keyword 'command' */

                result = Registry.GetValue(handler, string.Empty, string.Empty) as string;
            }
            return result;
        }
    }
}
