/*
 * Bundles four protocol slots and a data-point list into one serializable container with no logic
 * of its own. Every field starts as null, and nothing here fills them in, so callers must assign
 * each slot before reading through it.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace AquaReader
{
    [Serializable]
    public class AquaReaderData
    {
        private AquaReaderProtocol _arpStandardProtocol = null;
        private AquaReaderProtocol _arpServiceProtocol = null;
        private AquaReaderProtocol _arpCalibrationProtocol = null;
        private AquaReaderProtocol _arpUserProtocol = null;
        /// <summary>
        /// Stays null until a list is assigned, so code that iterates it must either set it first
        /// or check for null.
        /// </summary>
        private List<DataPoint> _arlDataPointList = null;

        public AquaReaderProtocol StandardProtocol
        {
            get { return _arpStandardProtocol; }
            set { _arpStandardProtocol = value; }
        }

        public AquaReaderProtocol ServiceProtocol
        {
            get { return _arpServiceProtocol; }
            set { _arpServiceProtocol = value; }
        }

        public AquaReaderProtocol CalibrationProtocol
        {
            get { return _arpCalibrationProtocol; }
            set { _arpCalibrationProtocol = value; }
        }

        public AquaReaderProtocol UserProtocol
        {
            get { return _arpUserProtocol; }
            set { _arpUserProtocol = value; }
        }

        public List<DataPoint> DataPointList
        {
            get { return _arlDataPointList; }
            set { _arlDataPointList = value; }
        }
    }
}
