/*
 * Carries one device's parameter set as plain properties. Each getter and setter only reads or
 * writes its own private field, with no checks, conversions or links between values, so the set is
 * only as consistent as the code that fills it.
 */
using System;

namespace AmbusIS
{
    /// <summary>
    /// Holds the parameters of an AMBUS IS read from or written to the device.
    /// </summary>
    public class AmbusISContainer
    {
        /// <summary>
        /// Until set, the fields keep their type defaults: numbers are 0, flags false, strings null
        /// and dates DateTime.MinValue.
        /// </summary>
        private int _intMBusPrimaryAddress;
        /// <summary>
        /// Kept as text. Einheit is not derived from it here, so the two can disagree if they are
        /// set separately.
        /// </summary>
        private string _strVersionbyte;
        private string _strManufacturer;
        private int _intSerialnumber;
        private int _intBaudrate;
        private int _intUnit;
        private bool _bolDebounceFilter;
        private DateTime _dtmBillingDate;
        private int _intFirmwareVersion;
        private DateTime _dtmDateTime;
        private float _fltImpulseValue;
        private int _intMedium;
        /// <summary>
        /// Backs the Messtellenbezeichnung property.
        /// </summary>
        private string _strScratchPad;
        private bool _bolLockBit;
        private int _intMeterReading;
        private int _intMeterReadingBillingDate;

        /// <summary>
        /// Property names differ from their backing fields; MBusAdresse, for example, reads and
        /// writes _intMBusPrimaryAddress.
        /// </summary>
        public int MBusAdresse
        {
            get { return _intMBusPrimaryAddress; }
            set { _intMBusPrimaryAddress = value; }
        }

        public string Versionbyte
        {
            get { return _strVersionbyte; }
            set { _strVersionbyte = value; }
        }

        public string Herstellerkennung
        {
            get { return _strManufacturer; }
            set { _strManufacturer = value; }
        }

        public int Seriennummer
        {
            get { return _intSerialnumber; }
            set { _intSerialnumber = value; }
        }

        public int Baudrate
        {
            get { return _intBaudrate; }
            set { _intBaudrate = value; }
        }

        /// <summary>
        /// Unit 0 to 3, given by the low two bits of the version byte.
        /// </summary>
        public int Einheit
        {
            get { return _intUnit; }
            // The setter accepts any int, and the 0 to 3 range is not enforced here.
            set { _intUnit = value; }
        }

        public bool Entprellfilter
        {
            get { return _bolDebounceFilter; }
            set { _bolDebounceFilter = value; }
        }

        public DateTime Stichtag
        {
            get { return _dtmBillingDate; }
            // Stichtag and DatumUhrzeit are separate DateTime values, and neither is updated from
            // the other.
            set { _dtmBillingDate = value; }
        }

        public int FirmwareVersion
        {
            get { return _intFirmwareVersion; }
            set { _intFirmwareVersion = value; }
        }

        public DateTime DatumUhrzeit
        {
            get { return _dtmDateTime; }
            set { _dtmDateTime = value; }
        }

        public float Impulswert
        {
            get { return _fltImpulseValue; }
            set { _fltImpulseValue = value; }
        }

        public int Medium
        {
            get { return _intMedium; }
            set { _intMedium = value; }
        }

        public string Messtellenbezeichnung
        {
            get { return _strScratchPad; }
            set { _strScratchPad = value; }
        }

        public bool Sperrbit
        {
            get { return _bolLockBit; }
            set { _bolLockBit = value; }
        }

        public int Zaehlerstand
        {
            get { return _intMeterReading; }
            // Zaehlerstand and ZaehlerstandStichtag are stored independently, so setting one
            // leaves the other as it was.
            set { _intMeterReading = value; }
        }

        public int ZaehlerstandStichtag
        {
            get { return _intMeterReadingBillingDate; }
            set { _intMeterReadingBillingDate = value; }
        }
    }
}
