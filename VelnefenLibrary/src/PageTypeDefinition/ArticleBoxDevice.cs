using System;
using System.Diagnostics;
using System.Text;
using BRIBEVIO.Helper;

namespace PageTypeDefinition
{
    /// <summary>
    /// Specialized <c>Article</c>-derived class <c>ArticleDevice</c> with additional checks regarding revision but no article number.
    /// </summary>
    /// <remarks>Box devices are used for reparation only.</remarks>
    [Serializable]
    public class ArticleBoxDevice : ArticleFixDevice
    {
        public uint SourceSerialNumber { get; set; }

        /// <summary>
        /// Creates the copy by serializing to XML and renaming the type names in the text. Any
        /// other "ArticleDevice" text in the data is renamed as well.
        /// </summary>
        public static ArticleBoxDevice DeepCopy(ArticleDevice original, Type[] possibleTypes)
        {
            ArticleBoxDevice copy = null;
            string xmlData = "";

            Debug.WriteLine(" --- XMLSerializer.SerializeToXml<ArticleDevice> ---");
            xmlData = XMLSerializer.SerializeToXml<ArticleDevice>(original, possibleTypes, out Encoding _);
            // Returns null when the serialized text never names ArticleDevice.
            if (xmlData.Contains("ArticleDevice"))
            {
                xmlData = xmlData.Replace("ArticleDevice", "ArticleBoxDevice");

                // ArticleFixDevice added. Not in production devices, but version based.
                if (xmlData.Contains("ArticleFixDevice"))
                {
                    Debug.WriteLine(" --- Copy <ArticleFixDevice> ---");
                    xmlData = xmlData.Replace("ArticleFixDevice", "ArticleBoxDevice");
                }

                Debug.WriteLine(" --- XMLSerializer.DeSerializeFromXml<ArticleBoxDevice> ---");
                copy = XMLSerializer.DeSerializeFromXml<ArticleBoxDevice>(xmlData, possibleTypes);
                // Keeps the original's base article number on the copy.
                copy.BaseNumber = original.getBaseArticleNumber();
            }

            return copy;
        }
    }
}
