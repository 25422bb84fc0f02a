/*
 * Turns a received byte record into the matching page object. The first byte selects the page
 * class, whose constructor parses the rest of the record. When the page's control is a
 * DataControl, the given write handler is attached to it. GetTypes lists twelve page classes;
 * NoPage is not among them.
 */
using System;

namespace MySmartPage
{
    public static class MyPageFactory
    {
        public static Type[] GetTypes()
        {
            return new Type[] { typeof(InfoPage), typeof(UnitListPage), typeof(IndexPage), typeof(MeterPage), typeof(DatePage), typeof(FloatPage), typeof(ListPage), typeof(NumberPage), typeof(TimePage), typeof(TextPage), typeof(ExtendetListPage), typeof(ShortFloatPage) };
        }

        /// <summary>
        /// dataMBus must hold at least one byte. Exceptions from a page constructor, such as too
        /// few pieces, reach the caller; no NoPage is made for them.
        /// </summary>
        public static IPageData.IPage getPage(byte[] dataMBus, DataControl.PrepareWriteHandler PrepareWrite)
        {
            IPageData.IPage retPage = null;
            switch (dataMBus[0])
            {
                // This value gives a NoPage with excException left null, unlike the unknown-value
                // case below.
                case 48:
                    retPage = new NoPage();
                    break;
                case 49:
                    retPage = new InfoPage(dataMBus);
                    break;
                case 50:
                    retPage = new UnitListPage(dataMBus);
                    break;
                case 51:
                    retPage = new IndexPage(dataMBus);
                    break;
                case 52:
                    retPage = new MeterPage(dataMBus);
                    break;
                case 53:
                    retPage = new DatePage(dataMBus);
                    break;
                case 54:
                    retPage = new FloatPage(dataMBus);
                    break;
                case 55:
                    retPage = new ListPage(dataMBus);
                    break;
                case 56:
                    retPage = new NumberPage(dataMBus);
                    break;
                case 57:
                    retPage = new TimePage(dataMBus);
                    break;
                case 65:
                    retPage = new TextPage(dataMBus);
                    break;
                case 66:
                    retPage = new ExtendetListPage(dataMBus);
                    break;
                case 67:
                    retPage = new ShortFloatPage(dataMBus);
                    break;
                default:
                    retPage = new NoPage();
                    ((NoPage)retPage).excException = new Exception("Unknown page type");
                    break;


            }
            // A null PrepareWrite leaves the control's existing handler as it is.
            if (retPage.Control is DataControl)
            {
                if (PrepareWrite != null)
                {
                    ((DataControl)retPage.Control).PrepareWrite = PrepareWrite;
                }
            }
            return retPage;
        }
    }
}
