using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace BRIBEVIO.Helper
{
    /// <summary>
    /// Picks, among subfolders of a base path whose names parse as versions, the highest one not
    /// above a requested version that holds a given file.
    /// </summary>
    public static class VersionFolderManager
    {
        /// <summary name="getAppropriateFullyQuailifedFile">Provide the complete path including the file, per example beginning at the same folder as the executable is located.</summary>
        /// <param name="strBasePath">Provide the base path where are stored the several version level folders.</param>
        /// <param name="strFileName">Provide the name of the file to determine the complete path to.</param>
        /// <param name="vsnVersion">Provide the version of the device you are searching the appropriate path to the device file.</param>
        /// <returns>Returns the complete file name including the path, or null if no matching folder is found.</returns>
        public static string getAppropriateFullyQuailifedFile(string strBasePath, string strFileName, Version vsnVersion)
        {
            // generate default reply, which stays null if no matching folder is found
            string strFullyQuailifiedFile = null;

            // parse folders for version files 
            Dictionary<Version, string> dicFolderVersion = loadFolderVersionDictionary(strBasePath);

            // get the first best folder
            Version vsnBestMatch = getBestMatch(dicFolderVersion, strFileName, vsnVersion);
            // The fallback 99.99.99 is not a key unless such a folder exists, so a missing match
            // returns null.
            if (dicFolderVersion.ContainsKey(vsnBestMatch))
            {
                // Folder paths already end in a backslash, so the name is appended directly.
                strFullyQuailifiedFile = dicFolderVersion[vsnBestMatch] + strFileName;
            }

            // return the generated (or null) path
            return strFullyQuailifiedFile;
        }


        /// <summary name="loadFolderVersionDictionary">Generate the version list of a given path.</summary>
        /// <param name="strBasePath">Provide the base path where are stored the several version level folders.</param>
        /// <returns>Returns a mapping table linking a version value to a complete path.</returns>
        private static Dictionary<Version, string> loadFolderVersionDictionary(string strBasePath)
        {
            // generate a storage space initialize with the pre-defined capacity
            Dictionary<Version, string> dicFolderVersion = new Dictionary<Version, string>(5);

            // local variables help to improve readability
            Version vsnCurrentDirectory;
            string strCurrentDirectoryName, mdfCurrentDirectoryName;

            // enumerate all internal folders
            foreach (String directory in Directory.EnumerateDirectories(strBasePath))
            {
                // Only the last path segment is parsed as a version.
                strCurrentDirectoryName = new DirectoryInfo(directory).Name;     // just take the left segment of the last path name inside our path

                // localization might provides us with two different characters for separating version information:
                // 1. "." , a dot
                // 2. "_" an underscore
                // For now, we convert an underscore into a dot.
                mdfCurrentDirectoryName = strCurrentDirectoryName.Trim().Replace("_", ".");

                // generate the version object and the item for the reply dictionary only if the directory name match the value and we are able to convert it
                if (Version.TryParse(mdfCurrentDirectoryName, out vsnCurrentDirectory))
                {
                    // Add throws if two folders normalize to the same version, for example "1.2"
                    // and "1_2".
                    dicFolderVersion.Add(vsnCurrentDirectory, directory + "\\");
                }
            }

            // return
            return dicFolderVersion;
        }


        /// <summary>
        /// The returned version is 99.99.99 when no folder qualifies.
        /// </summary>
        private static Version getBestMatch(Dictionary<Version, string> dicVersionAndPathList, string strFileName, Version vsnVersion)
        {
            // generate default reply with max. number according to version could be any digit except 0 coz there would be an "invalid value"
            Version vsnBestMatch = new Version(99, 99, 99);

            // copy dictionary keys into own list and sort items because we just extracted individual kind of orders
            List<Version> lstVersion = dicVersionAndPathList.Keys.ToList();
            // Sorting ascending lets the loop walk down from the highest version.
            lstVersion.Sort();

            // find most appropriate path seek down through the list of available folders
            // subsequent we execute a descending search based on the availability of the version
            // and the path. It's no good idea to return an item where the version fits but there is
            // no path, e.g. no folder

            int nmIndex = lstVersion.Count - 1;
            // Versions above the request, or folders lacking the file, are passed over; 1.2 is
            // above 1.2.0 because missing parts count as -1.
            while ((nmIndex >= 0) && ((lstVersion[nmIndex] > vsnVersion) || !File.Exists(dicVersionAndPathList[lstVersion[nmIndex]] + strFileName)))
            {
                nmIndex--;
            }

            // set according size if there will be a valid remaining index
            if ((nmIndex >= 0) && (nmIndex < dicVersionAndPathList.Count))
            {
                vsnBestMatch = lstVersion[nmIndex];
            }

            return vsnBestMatch;
        }
    }
}
