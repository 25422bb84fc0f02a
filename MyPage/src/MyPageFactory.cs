using System;
using System.Collections.Generic;
using IData;
using System.IO;
using System.Xml.Serialization;

namespace MyPage
{
    /// <summary>
    /// Creates pages from binary data
    /// </summary>
    public static class MyPageFactory
    {

        /// <summary>
        /// Returns a page according to the binary data
        /// </summary>
        /// <param name="btyData">binary data</param>
        /// <returns>Created page</returns>
        public static IPage getPage(byte[] btyData)
        {
            IPage pgePage = null;
            // The first byte is an ASCII type code: '0' to '9' choose the page classes in order,
            // and 'A' chooses DoubleListPage. An empty array throws IndexOutOfRangeException.
            switch (btyData[0])
            {
                case 48:
                    // Code '0' yields an empty page with no Exception set; an unknown code yields
                    // one with an Exception so callers can tell the two apart.
                    pgePage = new NoPage();
                    break;
                case 49:
                    pgePage = new InfoPage(btyData);
                    break;
                case 50:
                    pgePage = new TextPage(btyData);
                    break;
                case 51:
                    pgePage = new IndexPage(btyData);
                    break;
                case 52:
                    pgePage = new MeterPage(btyData);
                    break;
                case 53:
                    pgePage = new DatePage(btyData);
                    break;
                case 54:
                    pgePage = new FloatPage(btyData);
                    break;
                case 55:
                    pgePage = new ListPage(btyData);
                    break;
                case 56:
                    pgePage = new NumberPage(btyData);
                    break;
                case 57:
                    pgePage = new LinkPage(btyData);
                    break;
                case 65:
                    pgePage = new DoubleListPage(btyData);
                    break;
                default:
                    pgePage = new NoPage();
                    ((NoPage)pgePage).Exception = new Exception("Unknown page type");
                    break;
            }
            return pgePage;
        }

        /// <summary>
        /// Save clone list
        /// </summary>
        /// <param name="strPath">Path to file where to export</param>
        /// <param name="arlCloneList">List with clones to be exported</param>
        /// <returns>true if exported successfully</returns>
        public static Boolean saveCloneList(string strPath, List<ValidPage> arlCloneList)
        {
            Boolean boolSuccessfullyExported = true;
            try
            {
                // Any failure, from serialization or file access, is reported only as false; the
                // exception itself is discarded.
                saveObject(strPath, arlCloneList, arlCloneList.GetType(), getTypes());
            }
            catch (Exception)
            {
                boolSuccessfullyExported = false;
            }
            return boolSuccessfullyExported;
        }

        /// <summary>
        /// Save an object which will be serialized
        /// </summary>
        /// <param name="strFilePath">Path to file where to save the object</param>
        /// <param name="objObject">Object which will be saved</param>
        /// <param name="tpyType">Type of object</param>
        /// <param name="tpyExtraTypes">Extra types of object</param>
        private static void saveObject(string strFilePath, object objObject, Type tpyType, Type[] tpyExtraTypes)
        {
            FileStream fleExporter = null;
            // The serializer is built before the file is opened, so a type that cannot be
            // serialized fails without creating or truncating the file.
            XmlSerializer xmlSerializer = new XmlSerializer(tpyType, tpyExtraTypes);
            try
            {
                // FileMode.Create truncates an existing file, so a serialization error partway
                // through can leave the old file partly overwritten.
                fleExporter = File.Open(strFilePath, FileMode.Create, FileAccess.Write);
                xmlSerializer.Serialize(fleExporter, objObject);
            }
            finally
            {
                if (fleExporter != null)
                {
                    fleExporter.Close();
                }
            }
        }

        /// <summary>
        /// Return a list with all types
        /// </summary>
        /// <returns>Page types known to the serializer</returns>
        private static Type[] getTypes()
        {
            // Lists each concrete page type so the XmlSerializer can write and read them through
            // the ValidPage list. NoPage is not listed, and a new page type must be added here to
            // be saved.
            return new Type[] { typeof(DatePage), typeof(DoubleListPage), typeof(FloatPage), typeof(IndexPage), typeof(InfoPage), typeof(LinkPage), typeof(ListPage), typeof(MeterPage), typeof(NumberPage), typeof(TextPage) };
        }

        /// <summary>
        /// load list with clones
        /// </summary>
        /// <param name="strPath">Path to file</param>
        /// <returns>List with clones</returns>
        public static List<ValidPage> loadCloneList(string strPath)
        {
            List<ValidPage> arlCloneList = null;
            try
            {
                if (File.Exists(strPath))
                {
                    // Returns null when the file is missing or loading throws; a file that exists
                    // but fails to deserialize comes back from loadObject as an empty list.
                    arlCloneList = (List<ValidPage>)loadObject(strPath, typeof(List<ValidPage>), getTypes());
                }
            }
            catch (Exception)
            {
            }
            return arlCloneList;
        }

        /// <summary>
        /// Load an serialized object
        /// </summary>
        /// <param name="strFilePath">Path to file where the object is</param>
        /// <param name="tpyType">Type of the object</param>
        /// <param name="tpyExtraTypes">Extra types of the object</param>
        /// <returns>Loaded object, or a new instance if loading failed</returns>
        private static object loadObject(string strFilePath, Type tpyType, Type[] tpyExtraTypes)
        {
            // An empty default instance is created first, so a read failure returns it instead of
            // null.
            object objObject = Activator.CreateInstance(tpyType);
            if (File.Exists(strFilePath))
            {
                FileStream fleExporter = null;
                XmlSerializer xmlSerializer = new XmlSerializer(tpyType, tpyExtraTypes);
                try
                {
                    fleExporter = File.Open(strFilePath, FileMode.Open, FileAccess.Read);
                    objObject = xmlSerializer.Deserialize(fleExporter);
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fleExporter != null)
                    {
                        fleExporter.Close();
                    }
                }
            }
            return objObject;
        }
    }
}
