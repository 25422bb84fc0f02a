//
// Interface Class for page manipulations on GUI ...
//
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using IPageData;

namespace MySmartPage
{
    /// <summary>
    /// Static methods to build pages.
    /// 
    /// This class handles the mapping between a PageData Type (of <see cref="IPage"/>) and the corresponding "UI Control".
    /// </summary>
    public static class GUIMatrixPageBuilder
    {
        /// <summary>
        /// Creates a control for a page.
        /// </summary>
        /// <param name="ipgPage">
        /// Instance of a page to build a control for...
        /// </param>
        /// <returns>
        /// User control according to the given page type.<br/>
        ///   - <see cref="NoPageControl"/> for any unknown page type.<br/>
        ///   - <see cref="InfoPageControl"/> -> InfoPage<br/>
        ///   - <see cref="TextPageControl"/> -> TextPage<br/>
        ///   - <see cref="IndexPageControl"/> -> IndexPage<br/>
        ///   - <see cref="MeterPageControl"/> -> MetPage<br/>
        ///   - <see cref="DatePageControl"/> -> DatePage<br/>
        ///   - <see cref="FloatPageControl"/> -> FloatPage<br/>
        ///   - <see cref="ListPageControl"/> -> ListPage<br/>
        ///   - <see cref="ExtendetListPageControl"/> -> ExtendetListPage<br/>
        ///   - <see cref="NumberPageControl"/> -> NumberPage<br/>
        ///   - <see cref="TimePageControl"/> -> TimePage<br/>
        ///   - <see cref="UnitListPageControl"/> -> UnitListPage<br/>
        ///   - <see cref="ShortFloatPageControl"/> -> ShortFloatPage<br/>
        /// </returns>
        public static Control getPageControl(IPage ipgPage)
        {
            // Starts as a NoPageControl holding a fresh NoPage; each branch below replaces it, so
            // this value is never the one returned, since the catch builds its own fallback.
            Control ctlTmp;
            ctlTmp = new NoPageControl();
            (ctlTmp as NoPageControl).PageData = new NoPage();
            // This call is outside the try, so a null ipgPage throws here and the exception
            // reaches the caller instead of producing a NoPageControl.
            Type tpyType = ipgPage.GetType();

            // The tests compare exact runtime types with ==, so an instance of a class derived
            // from one of these page types does not match its base branch and falls through to the
            // final else.
            try
            {
                // Each branch creates the matching control and assigns the same page object to its
                // PageData, so edits made through the control act on the caller's page instance.
                if (tpyType == typeof(NoPage))
                {
                    ctlTmp = new NoPageControl();
                    (ctlTmp as NoPageControl).PageData = ipgPage as NoPage;
                }
                else if (tpyType == typeof(InfoPage))
                {
                    ctlTmp = new InfoPageControl();
                    (ctlTmp as InfoPageControl).PageData = ipgPage as InfoPage;
                }
                else if (tpyType == typeof(TextPage))
                {
                    ctlTmp = new TextPageControl();
                    (ctlTmp as TextPageControl).PageData = ipgPage as TextPage;
                }
                else if (tpyType == typeof(IndexPage))
                {
                    ctlTmp = new IndexPageControl();
                    (ctlTmp as IndexPageControl).PageData = ipgPage as IndexPage;
                }
                else if (tpyType == typeof(MeterPage))
                {
                    ctlTmp = new MeterPageControl();
                    (ctlTmp as MeterPageControl).PageData = ipgPage as MeterPage;
                }
                else if (tpyType == typeof(DatePage))
                {
                    ctlTmp = new DatePageControl();
                    (ctlTmp as DatePageControl).PageData = ipgPage as DatePage;
                }
                else if (tpyType == typeof(FloatPage))
                {
                    ctlTmp = new FloatPageControl();
                    (ctlTmp as FloatPageControl).PageData = ipgPage as FloatPage;
                }
                else if (tpyType == typeof(ListPage))
                {
                    ctlTmp = new ListPageControl();
                    (ctlTmp as ListPageControl).PageData = ipgPage as ListPage;
                }
                else if (tpyType == typeof(ExtendetListPage))
                {
                    ctlTmp = new ExtendetListPageControl();
                    (ctlTmp as ExtendetListPageControl).PageData = ipgPage as ExtendetListPage;
                }
                else if (tpyType == typeof(NumberPage))
                {
                    ctlTmp = new NumberPageControl();
                    (ctlTmp as NumberPageControl).PageData = ipgPage as NumberPage;
                }
                else if (tpyType == typeof(TimePage))
                {
                    ctlTmp = new TimePageControl();
                    (ctlTmp as TimePageControl).PageData = ipgPage as TimePage;
                }
                else if (tpyType == typeof(UnitListPage))
                {
                    ctlTmp = new UnitListPageControl();
                    (ctlTmp as UnitListPageControl).PageData = ipgPage as UnitListPage;
                }
                else if (tpyType == typeof(ShortFloatPage))
                {
                    ctlTmp = new ShortFloatPageControl();
                    (ctlTmp as ShortFloatPageControl).PageData = ipgPage as ShortFloatPage;
                }
                else
                {
                    // The cast succeeds only when ipgPage is a NoPage; for any other unlisted type
                    // it throws InvalidCastException, and the catch below then returns a
                    // NoPageControl over a new, empty NoPage.
                    ctlTmp = new NoPageControl();
                    (ctlTmp as NoPageControl).PageData = (NoPage)ipgPage;
                }
            }
            catch (Exception)
            {
                // Any exception from a control constructor or a PageData setter also ends here, so
                // the caller always gets some control rather than an exception once the type has
                // been read.
                ctlTmp = new NoPageControl();
                (ctlTmp as NoPageControl).PageData = new NoPage();
            }
            return ctlTmp;
        }
        /// <summary>
        /// Reverse of getPageControl: reads the PageData back out of a control by its exact runtime
        /// type, returning a NoPage whenever the control is not one of the matched types.
        /// </summary>
        public static IPage getControlPage(Control ctlControl)
        {
            IPage ipgRetValue = null;
            try
            {
                // GetType sits inside the try, so a null control gives a NullReferenceException
                // that the catch turns into a new NoPage.
                Type tpyType = ctlControl.GetType();

                if (tpyType == typeof(NoPageControl))
                {
                    ipgRetValue = (ctlControl as NoPageControl).PageData;
                }
                else if (tpyType == typeof(InfoPageControl))
                {
                    ipgRetValue = (ctlControl as InfoPageControl).PageData;
                }
                else if (tpyType == typeof(TextPageControl))
                {
                    ipgRetValue = (ctlControl as TextPageControl).PageData;
                }
                else if (tpyType == typeof(IndexPageControl))
                {
                    ipgRetValue = (ctlControl as IndexPageControl).PageData;
                }
                else if (tpyType == typeof(MeterPageControl))
                {
                    ipgRetValue = (ctlControl as MeterPageControl).PageData;
                }
                else if (tpyType == typeof(DatePageControl))
                {
                    ipgRetValue = (ctlControl as DatePageControl).PageData;
                }
                else if (tpyType == typeof(FloatPageControl))
                {
                    ipgRetValue = (ctlControl as FloatPageControl).PageData;
                }
                else if (tpyType == typeof(ListPageControl))
                {
                    ipgRetValue = (ctlControl as ListPageControl).PageData;
                }
                else if (tpyType == typeof(NumberPageControl))
                {
                    ipgRetValue = (ctlControl as NumberPageControl).PageData;
                }
                else if (tpyType == typeof(ExtendetListPageControl))
                {
                    ipgRetValue = (ctlControl as ExtendetListPageControl).PageData;
                }
                else if (tpyType == typeof(TimePageControl))
                {
                    ipgRetValue = (ctlControl as TimePageControl).PageData;
                }
                else
                {
                    // For any control not matched above, such as UnitListPageControl or
                    // ShortFloatPageControl, the as cast yields null and reading PageData throws,
                    // so the result comes from the catch as a new NoPage.
                    ipgRetValue = (ctlControl as NoPageControl).PageData;
                }
            }
            catch (Exception)
            {
                // The fallback page is freshly built and not linked to the control, so changes to
                // it do not reach any control.
                ipgRetValue = new NoPage();
            }
            return ipgRetValue;
        }

        /// <summary>
        /// Writes the list to strPath as XML and reports success as a bool, swallowing every
        /// exception, including one thrown while building the serializer, as false.
        /// </summary>
        public static bool saveCloneList(string strPath, List<ValidPage> arlCloneList)
        {
            bool bolRetValue = true;
            try
            {
                // The list's own runtime type is used as the root type, and getTypes supplies the
                // extra page types so list elements of those classes can be written.
                saveObject(strPath, arlCloneList, arlCloneList.GetType(), getTypes());
            }
            catch (Exception)
            {
                bolRetValue = false;
            }
            return bolRetValue;
        }

        /// <summary>
        /// Serializes objObject to strFilePath; exceptions are not caught here, so saveCloneList
        /// decides how failure is reported.
        /// </summary>
        private static void saveObject(string strFilePath, object objObject, Type tpyType, Type[] tpyExtraTypes)
        {
            System.IO.FileStream fstStream = null;
            // The serializer is built before the file is opened, so if it cannot handle the given
            // types the method throws without touching an existing file.
            System.Xml.Serialization.XmlSerializer xsrTmp = new System.Xml.Serialization.XmlSerializer(tpyType, tpyExtraTypes);

            try
            {
                // FileMode.Create replaces any existing file, so a failure during Serialize leaves
                // a truncated or partial file rather than the earlier content.
                fstStream = System.IO.File.Open(strFilePath, System.IO.FileMode.Create, System.IO.FileAccess.Write);
                xsrTmp.Serialize(fstStream, objObject);
            }
            finally
            {
                // The stream is closed in finally so the file handle is released whether or not
                // serialization succeeded.
                if (fstStream != null)
                {
                    fstStream.Close();
                }
            }
        }

        /// <summary>
        /// Returns a new array on every call; save and load both use it, so a file is read back
        /// with the same set of known page types it was written with.
        /// </summary>
        private static Type[] getTypes()
        {
            return new Type[]{
                typeof(DatePage),
                typeof(FloatPage),
                typeof(IndexPage),
                typeof(InfoPage),
                typeof(ListPage),
                typeof(MeterPage),
                typeof(NumberPage),
                typeof(TextPage)
            };
        }

        /// <summary>
        /// Returns null when the file does not exist or when loadObject itself throws; for a file
        /// that exists but cannot be parsed it returns the empty list that loadObject creates as
        /// its default.
        /// </summary>
        public static List<ValidPage> loadCloneList(string strPath)
        {
            List<ValidPage> arlRetValue = null;
            try
            {
                if (System.IO.File.Exists(strPath))
                {
                    // Example: a missing file skips this call and the method returns null, while a
                    // file holding malformed XML reaches this call and yields an empty
                    // List<ValidPage> with Count 0.
                    arlRetValue = (List<ValidPage>)loadObject(strPath, typeof(List<ValidPage>), getTypes());
                }
            }
            catch (Exception)
            {
            }
            return arlRetValue;
        }

        private static object loadObject(string strFilePath, Type tpyType, Type[] tpyExtraTypes)
        {
            // The default result is a new, empty instance of tpyType, built through its
            // parameterless constructor; it is returned unchanged if the file is missing or
            // reading fails.
            object objRetValue = Activator.CreateInstance(tpyType);
            if (System.IO.File.Exists(strFilePath))
            {
                System.IO.FileStream fstStream = null;
                System.Xml.Serialization.XmlSerializer xsrTmp = new System.Xml.Serialization.XmlSerializer(tpyType, tpyExtraTypes);
                try
                {
                    fstStream = System.IO.File.Open(strFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    System.Xml.XmlReaderSettings xrsSettings = new System.Xml.XmlReaderSettings();
                    // DTD processing is prohibited and no resolver is set, so a document
                    // containing a DTD or external references raises an XmlException, which the
                    // catch below swallows, leaving the empty default.
                    xrsSettings.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
                    xrsSettings.XmlResolver = null;
                    // The reader is disposed by the using block, but with default settings it does
                    // not close the underlying stream, which is why the finally block still closes
                    // fstStream.
                    using (System.Xml.XmlReader xrdReader = System.Xml.XmlReader.Create(fstStream, xrsSettings))
                    {
                        // Only a successful Deserialize replaces the default; a failure partway
                        // through discards any partial result.
                        objRetValue = xsrTmp.Deserialize(xrdReader);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (fstStream != null)
                    {
                        fstStream.Close();
                    }
                }
            }
            return objRetValue;
        }

    }
}
