/*
 * An option article in the Verification category that carries integer limits for absolute
 * temperature and temperature difference; the constructor creates that limit set with its field
 * defaults.
 */
using VelnefenLibrary.Recording;
using System;
using System.Xml.Serialization;

namespace PageTypeDefinition
{
    [Serializable]
    public class ArticleLabel : ArticleOption {
        public bool ReadOnly = false;
        public DeviceSAP Device;

        public ArticleLabel() : base() {
            Category = EnumCategoryOption.Verification;
            Device = new DeviceSAP();
        }

        [Serializable]
        public class DeviceSAP {
            public int AbsoluteTempMin = 0;
            public int AbsoluteTempMax = 200;
            public int TempDiffMin = 3;
            public int TempDiffMax = 200;
        }
    }
}
