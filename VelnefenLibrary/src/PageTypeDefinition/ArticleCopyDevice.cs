/*
 * Makes a deep copy of a device article as an ArticleCopyDevice by round-tripping it through XML.
 * The original is serialized as ArticleDevice, type names in the text are rewritten to
 * ArticleCopyDevice, and the text is deserialized as that type. The base article number is then
 * taken from the original.
 */
using System;
using System.Diagnostics;
using System.Text;
using BRIBEVIO.Helper;

namespace PageTypeDefinition
{
    [Serializable]
    public class ArticleCopyDevice : ArticleBoxDevice
    {
        public static ArticleCopyDevice DeepCopy(ArticleDevice original, Type[] possibleTypes)
        {
            ArticleCopyDevice clone = null;
            string data = "";

            Debug.WriteLine(" --- XMLSerializer.SerializeToXml<ArticleDevice> ---");
            Encoding enc;
            data = XMLSerializer.SerializeToXml<ArticleDevice>(original, possibleTypes, out enc);
            // The renames are plain text replacements over the whole XML, so every occurrence of
            // these names changes, not just type markers. Text naming none of the known device
            // types is emptied, and DeepCopy then returns null.
            if (data.Contains("ArticleDevice"))
            {
                data = data.Replace("ArticleDevice", "ArticleCopyDevice");
                if (data.Contains("ArticleFixDevice"))
                {
                    Debug.WriteLine(" --- Copy <ArticleFixDevice> ---");
                    data = data.Replace("ArticleFixDevice", "ArticleCopyDevice");
                }
                if (data.Contains("ArticleBoxDevice"))
                {
                    Debug.WriteLine(" --- Copy <ArticleBoxDevice> ---");
                    data = data.Replace("ArticleBoxDevice", "ArticleCopyDevice");
                }
            }
            else if (data.Contains("ArticleCopyDevice"))
            {
                Debug.WriteLine(" --- Copy <ArticleCopyDevice> ---");
            }
            else
            {
                data = "";
            }
            if (!String.IsNullOrEmpty(data))
            {
                Debug.WriteLine(" --- XMLSerializer.DeSerializeFromXml<ArticleCopyDevice> ---");
                clone = XMLSerializer.DeSerializeFromXml<ArticleCopyDevice>(data, possibleTypes);
                clone.BaseNumber = original.getBaseArticleNumber();
            }

            return clone;
        }
    }
}
