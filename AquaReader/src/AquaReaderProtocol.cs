using System;
using System.Collections.Generic;

namespace AquaReader
{
    /// <summary>
    /// One protocol of the reader and the data points its answer holds.
    /// </summary>
    [Serializable]
    public class AquaReaderProtocol
    {
        private AquaReaderProtocolType _arpProtocolType = AquaReaderProtocolType.Standard;
        private List<DataPoint> _arlDataPointList = new List<DataPoint>();

        public AquaReaderProtocolType ProtocolType
        {
            get { return _arpProtocolType; }
            set { _arpProtocolType = value; }
        }

        public List<DataPoint> DataPointList
        {
            get { return _arlDataPointList; }
            set { _arlDataPointList = value; }
        }
    }
}
