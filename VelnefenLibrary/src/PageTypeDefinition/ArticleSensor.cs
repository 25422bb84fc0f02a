/*
 * A sensor article whose constructor sets the sensor type and a one-instance-per-device limit. The
 * limit is getter-only and not written to XML. Hints returns the description, or the exception
 * text if reading it throws.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using static VelnefenLibrary.DebugOut;
using static VelnefenLibrary.DebugOut.EnumSubject;
using DebugOut = VelnefenLibrary.DebugOut;
using VelnefenLibrary;

namespace PageTypeDefinition
{
    [Serializable]
    public class ArticleSensor : Article {
        [XmlIgnore]
        public byte MaxInstancesPerDevice { get; }

        public ArticleSensor() : base() {
            this.ArticleType = EnumArticleType.Sensor;
            this.MaxInstancesPerDevice = 1;
        }

        public override List<string> Hints() {
            List<string> retVal = new List<string>();
            try {
                retVal.Add(this.Description);
            }
            catch(Exception ex) {
                retVal.Add(ex.ToString());
            }
            return retVal;
        }
    }
}
