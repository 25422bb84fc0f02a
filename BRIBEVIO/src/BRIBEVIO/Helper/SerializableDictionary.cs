using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Diagnostics;

namespace BRIBEVIO.Helper
{
    /// <summary>
    /// Provide a kind of implementation of a dictionary containing a serializable structure of key-value format.
    /// </summary>
    /// <typeparam name="TKey">Type defining the key.</typeparam>
    /// <typeparam name="TValue">Type defining the value.</typeparam>
    [Serializable]
    [XmlRoot("dictionary")]
    public class SerializableDictionary<TKey, TValue> : Dictionary<TKey, TValue>, IXmlSerializable
    {
        /// <summary>
        /// Provides the XmlSchema. Is just used as function stub.
        /// </summary>
        /// <returns>Returns null due to the fact that an XMLSchema isn't in use for this type of object.</returns>
        public XmlSchema GetSchema()
        {
            // IXmlSerializable requires this member; null is the usual return when no schema is
            // provided.
            return null;
        }

        /// <summary>
        /// Provides a method to get an instance of the dictionary according to the requested type of key and value respectively.
        /// </summary>
        /// <param name="reader">Instance of XmlReader the content of which you want to read into the dictionary.</param>
        public void ReadXml(XmlReader reader)
        {
            try
            {
                XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
                XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));

                // An empty <dictionary/> element has no end tag, so after stepping past it there
                // is nothing more to read.
                bool wasEmpty = reader.IsEmptyElement;
                reader.Read();

                if (wasEmpty)
                    return;

                // Each entry must be item, then key, then value in exactly this order, matching
                // WriteXml.
                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    reader.ReadStartElement("item");
                    reader.ReadStartElement("key");
                    TKey key = (TKey)keySerializer.Deserialize(reader);
                    reader.ReadEndElement();
                    reader.ReadStartElement("value");
                    TValue value = (TValue)valueSerializer.Deserialize(reader);
                    reader.ReadEndElement();
                    // Add throws on a duplicate key; the catch below logs it and passes it on to
                    // the caller.
                    Add(key, value);
                    reader.ReadEndElement();
                    // Skips whitespace so the loop sees the next item or the closing element.
                    reader.MoveToContent();
                }

                reader.ReadEndElement();
            }

            catch (Exception exception)
            {
                Debug.WriteLine(exception.ToString());
                throw;
            }
        }

        /// <summary>
        /// Provides a method to write the current dictionary content to an instance of an XmlWriter.
        /// </summary>
        /// <param name="writer">Instance of XmlWriter, the content whe you want to write as XML content.</param>
        public void WriteXml(XmlWriter writer)
        {
            try
            {
                XmlSerializer keySerializer = new XmlSerializer(typeof(TKey));
                XmlSerializer valueSerializer = new XmlSerializer(typeof(TValue));
                // Only items are written; the outer element is written by the XmlSerializer
                // calling this method.
                foreach (TKey key in Keys)
                {
                    writer.WriteStartElement("item");
                    writer.WriteStartElement("key");
                    keySerializer.Serialize(writer, key);
                    writer.WriteEndElement();
                    writer.WriteStartElement("value");
                    TValue value = this[key];
                    valueSerializer.Serialize(writer, value);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
            }

            catch (Exception exception)
            {
                Debug.WriteLine(exception.ToString());
                throw;
            }
        }
    }
}
