/*
 * Turns parsed options into variants and builds a variant's page list. DeepCopy serializes an
 * option to XML, renames the type, and deserializes it as an ArticleVariant with category Variant.
 * Merge starts from a copy of the variant's pages, folds each device page in through Page.Merge,
 * then sorts by position.
 */
using VelnefenLibrary.Recording;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using BRIBEVIO.Helper;
using static VelnefenLibrary.DebugOut;
using static VelnefenLibrary.DebugOut.EnumSubject;

namespace PageTypeDefinition {
    [Serializable]
    public class ArticleVariant : ArticleOption {
        public ArticleVariant() : base() {
            Category = ArticleOption.EnumCategoryOption.Variant;
        }
        /// <summary>
        /// Convert parsed ArticleOption object into an ArticleVariant by serializing/deserializing it
        /// </summary>
        /// <param name="original"></param>
        /// <param name="possibleTypes"></param>
        /// <returns></returns>
        public static ArticleVariant DeepCopy(ArticleOption original, Type[] possibleTypes) {
            ArticleVariant retVal = null;
            string xml = "";
            System.Diagnostics.Debug.WriteLine(" --- XMLSerializer.SerializeToXml<ArticleDevice> ---");
            System.Text.Encoding encoding;
            xml = XMLSerializer.SerializeToXml(original, possibleTypes, out encoding);
            // Without the type name in the XML nothing is deserialized and the method returns
            // null; Replace swaps every occurrence of the name in the text.
            if(xml.Contains(nameof(ArticleOption))) {
                xml = xml.Replace(nameof(ArticleOption), nameof(ArticleVariant));

                System.Diagnostics.Debug.WriteLine(" --- XMLSerializer.DeSerializeFromXml<ArticleBoxDevice> ---");
                retVal = XMLSerializer.DeSerializeFromXml<ArticleVariant>(xml, possibleTypes);
                retVal.Category = EnumCategoryOption.Variant;
            }
            return retVal;
        }
        /// <summary>
        /// Merge the device page list with the page list of a variant integration medium  
        /// </summary>
        /// <param name="devicePageList"></param>
        /// <param name="variant"></param>
        /// <returns></returns>
        public static List<Page> Merge(List<Page> devicePageList, ArticleVariant variant) {
            List<Page> retVal = BRIBEVIO.Helper.Deep.Copy<List<Page>>(variant.PageList, Page.GetAvailablePageTypes().ToArray());
            foreach(Page element in devicePageList) {
                // Each call returns the new accumulated list, so device pages are applied one
                // after another in list order.
                retVal = Page.Merge(element, retVal);
            }
            // The key orders pages by row, then by column, while Column stays between 0 and 999.
            // For example, row 2 column 5 gives 2005, which sorts before row 3 column 0 at 3000.
            retVal = retVal.OrderBy(element => element.Row * 1000 + element.Column).ToList();
            return retVal;
        }

    }
}
