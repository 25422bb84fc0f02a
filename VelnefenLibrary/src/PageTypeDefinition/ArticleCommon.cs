/*
 * Describes a general article whose display hint is its Description text, with a fixed limit of
 * one instance per device.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
    [Serializable]
    public class ArticleCommon : Article
    {
        public ArticleCommon() : base()
        {
            ArticleType = EnumArticleType.Common;
            MaxInstancesPerDevice = 1;
        }

        #region Properties
        /// <summary>
        /// Get-only, so the 1 set in the constructor holds for every instance; XmlIgnore keeps it
        /// out of XML.
        /// </summary>
        [XmlIgnore]
        public Byte MaxInstancesPerDevice
        { get; }
        #endregion

        #region Hints
        public override List<string> Hints()
        {
            List<string> list = new List<string>();
            try
            {
                list.Add(Description);
            }
            catch (Exception ex)
            {
                list.Add(ex.ToString());
            }

            return list;
        }
        #endregion
    }
}
