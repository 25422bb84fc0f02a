/*
 * Holds one meter's identity and readout: name, primary and secondary address, manufacturer code,
 * two-character version, parsed data points and the raw telegram as hex text. Equality uses the
 * two addresses plus the manufacturer code, while the default ordering and NameComparison sort by
 * name; the two address comparisons let callers pass a different order to List.Sort.
 */
using System;
using System.Collections.Generic;

namespace Device
{
	[Serializable]
	public class DeviceData : IComparable<DeviceData>
	{
		#region Class Attributes
		private string _strDeviceName = "";
		private int _intPrimaryAddress;
		private int _intSecondaryAddress;
		private string _strManufacturerCode = "AMT";
		/// <summary>
		/// Always exactly two characters; the Version setter overwrites these in place rather than
		/// replacing the array.
		/// </summary>
		private char[] _VersionByte = new char[]{'0', '0'};
		/// <summary>
		/// Starts null; reading DataPointList before it has been set gives null.
		/// </summary>
		private List<DataPoint> _arlDataPointList;
		private string _strRawDataset = string.Empty;
		#endregion

        #region Properties

        /// <summary>
		/// Name des Devices
		/// </summary>
		public string DeviceName
		{
			get
			{
				return _strDeviceName;
			}
			set
			{
				_strDeviceName = value;
			}
		}

		/// <summary>
		/// Primärädresse des Devices
		/// </summary>
		public int PrimaryAddress
		{
			get
			{
				return _intPrimaryAddress;
			}
			set
			{
				_intPrimaryAddress = value;
			}
		}

		/// <summary>
		/// Sekundäraddresse des Devices
		/// </summary>
		public int SecondaryAddress
		{
			get
			{
				return _intSecondaryAddress;
			}
			set
			{
				_intSecondaryAddress = value;
			}
		}

		/// <summary>
		/// Hersteller des Devices
		/// </summary>
		public string ManufacturerCode
		{
			get
			{
				return _strManufacturerCode;
			}
			set
			{
				_strManufacturerCode = value;
			}
		}

		/// <summary>
		/// Versionsnummer des Devices
		/// </summary>
		public string Version
		{
			get
			{
                return new string(_VersionByte);
            }
            set
            {
                // Null, empty or one-character inputs are ignored and the old version stays;
                // longer inputs keep only the first two characters, so "0215" stores "02".
                if (!string.IsNullOrEmpty(value) && 1 < value.Length)
                {
                    _VersionByte[0] = value[0];
                    _VersionByte[1] = value[1];
                }
			}
		}

		/// <summary>
		/// Datenpunktliste des Devices
		/// </summary>
		public List<DataPoint> DataPointList
		{
			get
			{
				return _arlDataPointList;
			}
			set
			{
				_arlDataPointList = value;
			}
		}

		public string RawDataset
        {
            get
            {
                return _strRawDataset;
            }
            set
            {
                _strRawDataset = value;
            }
        }
        #endregion

        #region Comparisons

        /// <summary>
        /// Culture-sensitive string order on DeviceName, the same order as CompareTo below, in a
        /// form that can be handed to List.Sort.
        /// </summary>
        public static Comparison<DeviceData> NameComparison = delegate(DeviceData ddtDevice1, DeviceData ddtDevice2)
        {
            return (ddtDevice1.DeviceName.CompareTo(ddtDevice2.DeviceName));
        };

        public static Comparison<DeviceData> PrimaryAddressComparison = delegate(DeviceData ddtDevice1, DeviceData ddtDevice2)
        {
            return (ddtDevice1.PrimaryAddress.CompareTo(ddtDevice2.PrimaryAddress));
        };

        public static Comparison<DeviceData> SecondaryAddressComparison = delegate(DeviceData ddtDevice1, DeviceData ddtDevice2)
        {
            return (ddtDevice1.SecondaryAddress.CompareTo(ddtDevice2.SecondaryAddress));
        };

        #endregion

        #region Interface Implementations
        public override bool Equals(object obj)
        {
            bool bolEqual = false;
            try
            {
                DeviceData ddtDevice = (DeviceData)obj;

                // Name, version and data points take no part, so two records with the same
                // addresses and manufacturer code are equal whatever their names. A null or
                // non-DeviceData argument throws inside the try and ends as false.
                if (this._intPrimaryAddress == ddtDevice.PrimaryAddress && this._intSecondaryAddress == ddtDevice.SecondaryAddress && this._strManufacturerCode == ddtDevice.ManufacturerCode)
                {
                    bolEqual = true;
                }
            }
            catch (Exception)
            {
            }
            return bolEqual;
        }
        public int CompareTo(DeviceData dvdDevice)
        {
            return this.DeviceName.CompareTo(dvdDevice.DeviceName);
        }
        #endregion
    }
}
