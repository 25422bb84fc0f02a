/*
 * Talks to meters over an infrared link through native search and command functions, each of which
 * reports success as an error code of 0. Every public operation keeps the same order: initSearch,
 * searchForIrDADevices, selectIrDADevice, the request itself, then tearDownSearch once initSearch
 * has succeeded. The two searches run inside a BackgroundWorker, check CancellationPending between
 * steps and pass each meter found to ReportProgress as a DeviceData; the setters act only when
 * exactly one infrared device is found. Raw telegrams become data points through the MBusRacX COM
 * library and a regex over its decoded text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Threading;
using System.ComponentModel;
using System.Resources;
using System.Text.RegularExpressions;
using MBUSRACXCTRLLib;
using AMBUSWinIILanguage;

namespace Device
{
    public class InfraredInterface:IDevice
    {
        #region Imports

        /// <summary>
        /// Every method here calls this first and only goes on while the error code it returns is
        /// 0.
        /// </summary>
        [DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void initSearch(ref int intErrorCode);

		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void tearDownSearch(ref int intErrorCode);

		/// <summary>
		/// Callers pass arrays of exactly 2, 3 and 262 bytes, matching SizeConst, and read version,
		/// manufacturer and raw telegram out of them after the call.
		/// </summary>
		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void getDevice(ref int intErrorCode, int intDeviceIndex, ref int intPrimaryAddress, ref int intSecondaryAddress, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2)]byte[] chrVersionByte, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)]byte[] chrManufacturerCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 262)]byte[] chrRawTelegram);

        /// <summary>
        /// Comes from a different native library than the search functions; the caller supplies a
        /// 1024-byte buffer for the message text.
        /// </summary>
        [DllImport("DeviceConnection.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void getLastErrorMessage([MarshalAs(UnmanagedType.LPArray, SizeConst = 1024)]byte[] chrErrorDescription);

		// Steuert das schrittweise suchen nach Zählern
		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern void searchForIrDADevices(ref int intErrorCode, ref int intNumberOfFoundDevices);

 		/// <summary>
 		/// The index runs from 0 to the count returned by searchForIrDADevices minus one; the
 		/// setters always pass 0.
 		/// </summary>
 		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void selectIrDADevice(ref int intErrorCode, int intDeviceIndex);

		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_REQ_UD2(ref int intErrorCode, int intPrimaryAddress);

		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_UD(ref int intErrorCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 8)]byte[] chrSecondaryAddress);

        [DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void receive_UD(ref int intErrorCode, ref int intMBusError);

       [DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void send_NKE(ref int intErrorCode);

        /// <summary>
        /// PrimarySearch polls this after send_REQ_UD2 until intMBusError becomes 0 or the time
        /// budget runs out, and uses the output buffers only when both codes are 0.
        /// </summary>
        [DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void readMeter(ref int intErrorCode, ref int intMBusError, ref int intPrimaryAddress, ref int intSecondaryAddress, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2)]byte[] chrVersionByte, [MarshalAs(UnmanagedType.LPArray, SizeConst = 3)]byte[] chrManufacturerCode, [MarshalAs(UnmanagedType.LPArray, SizeConst = 262)]byte[] chrRawTelegram);

		/// <summary>
		/// The year goes as two digits; SetDate turns 2024 into 24 through the "yy" format.
		/// </summary>
		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void setHighLevelDate(ref int intErrorCode, int intPrimaryAddress, int intDay, int intMonth, int intYear, int intHour, int intMin);

		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void setHighLevelBillingDate(ref int intErrorCode, int intPrimaryAddress, int intBillingdateNumber, int intDay, int intMonth, int intYear);

		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void setHighLevelBaudrate(ref int intErrorCode, int intPrimaryAddress, int intBaudrate);

		[DllImport("IrDASearch.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
		public static extern void appReset(ref int intErrorCode, int intPrimaryAddress);

        #endregion

        /// <summary>
        /// Holds the list handed to the constructor; devices found by the searches below reach the
        /// caller through ReportProgress.
        /// </summary>
        private List<DeviceData> _arlFoundDevices = null;

        public InfraredInterface(List<DeviceData> arlDeviceList)
        {
            _arlFoundDevices = arlDeviceList;
        }

        /// <summary>
        /// Scans primary addresses from intLowerValue to intUpperValue inclusive on every infrared
        /// device that searchForIrDADevices lists. For each address it sends REQ_UD2 and polls
        /// readMeter every 100 ms until the meter answers or the budget runs out; an answering
        /// meter is reported through ReportProgress. The result is true once the loop over listed
        /// devices starts, whether or not any address answered.
        /// </summary>
        public void PrimarySearch(BackgroundWorker bgwWorker, DoWorkEventArgs e, int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intLowerValue, int intUpperValue)
        {
            bool foundDevices = false;
            int errorCode = 0;
            int numberOfDevices = 0;
            int intTimeout = 1000;
            int intMBusError = 1;
            int deviceIndex = 0;
            int primaryAddress = 0;
            int secondaryAddress = 0;
            int searchAddress = intLowerValue;
            // Allocated once and reused for every address, so their contents only mean something
            // right after a successful readMeter.
            byte[] versionByte = new byte[2];
            string version;
            byte[] manufacturerCode = new byte[3];
            string manufacturer;
            byte[] rawTelegram = new byte[262];

            // starte Suchvorgang
            initSearch(ref errorCode);

            if (errorCode == 0)
            {
                // sende Suchtelegramm und versuche Zähler zu erkennen
                searchForIrDADevices(ref errorCode, ref numberOfDevices);

                if (errorCode == 0)
                {
                    for (deviceIndex = 0; deviceIndex < numberOfDevices && !bgwWorker.CancellationPending; deviceIndex++)
                    {
                        foundDevices = true;

                        // waehle Geraet aus dem Suchergebnis aus
                        selectIrDADevice(ref errorCode, deviceIndex);
                        if (errorCode == 0)
                        {
                            // Restarts the address range for every infrared device, because the
                            // for loop below has no initializer of its own.
                            searchAddress = intLowerValue;
                            // Suche alle Zähler, die auf dieser Adresse reagieren
                            for (; searchAddress <= intUpperValue && !bgwWorker.CancellationPending; searchAddress++)
                            {
                                // Each address gets a budget of 1000 ms plus the timeout offset.
                                // A budget of n ms allows ceil(n / 100) polls.
                                intTimeout = 1000 + intTimeoutOffset;
                                // Reset before each request; a 0 left over from the previous
                                // address would skip the poll loop and report the old buffers
                                // again.
                                intMBusError = 1;
                                send_REQ_UD2(ref errorCode, searchAddress);
                                if (errorCode == 0)
                                {
                                    // bis der Zähler geantwortet hat oder der Timeout zu ende ist
                                    while ((intTimeout > 0) && (intMBusError != 0))
                                    {
                                        // warte etwas
                                        Thread.Sleep(100);
                                        intTimeout = intTimeout - 100;

                                        // frage die Rückgabedaten des Zählers ab
                                        readMeter(ref errorCode, ref intMBusError, ref primaryAddress, ref secondaryAddress, versionByte, manufacturerCode, rawTelegram);
                                    }

                                    // An address that times out leaves intMBusError nonzero and is
                                    // skipped without any report.
                                    if ((errorCode == 0) && (intMBusError == 0))
                                    {
                                        // The two version bytes become the version text and the
                                        // three manufacturer bytes the manufacturer code.
                                        version = Encoding.Default.GetString(versionByte);
                                        manufacturer = Encoding.Default.GetString(manufacturerCode);

                                        DeviceData ddtLocalDevice = new DeviceData();
                                        ddtLocalDevice.PrimaryAddress = primaryAddress;
                                        ddtLocalDevice.SecondaryAddress = secondaryAddress;
                                        ddtLocalDevice.ManufacturerCode = manufacturer;
                                        ddtLocalDevice.Version = version;
                                        ddtLocalDevice.DataPointList = getDataPointList(rawTelegram);
                                        // Hex text without dashes and with trailing '0' characters
                                        // trimmed: a telegram ending in bytes 16 00 00 gives text
                                        // ending in "16".
                                        ddtLocalDevice.RawDataset = BitConverter.ToString(rawTelegram).Replace("-", string.Empty).TrimEnd(new char[] { '0' });

                                        // The percentage stays 0; the DeviceData travels as
                                        // UserState to the ProgressChanged handler.
                                        bgwWorker.ReportProgress(0, ddtLocalDevice);
                                    }
                                }
                            }
                        }
                    }
                }
                // beende Suchvorgang
                tearDownSearch(ref errorCode);
            }

            // Cancel is set only when a cancellation request is seen here; foundDevices is stored
            // as Result either way.
            if (bgwWorker.CancellationPending)
            {
                e.Cancel = true;
            }
            e.Result = foundDevices;
        }

        /// <summary>
        /// Unlike PrimarySearch, it sends no requests: for each infrared device it calls getDevice
        /// and reports those whose secondary address lies in the inclusive range from the lower
        /// bound to intUpperValue. The lower bound arrives as one byte per decimal digit.
        /// foundDevices becomes true only when a device in range is reported.
        /// </summary>
        public void SecondarySearch(BackgroundWorker bgwWorker, DoWorkEventArgs args, int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, byte[] btyLowerValue, int intUpperValue, bool bolBackward)
        {
            bool foundDevices = false;
            int errorCode = 0;
            int numberOfDevices = 0;
            int primaryAddress = 0;
            int secondaryAddress = 0;
            byte[] versionByte = new byte[2];
            string version;
            byte[] manufacturerCode = new byte[3];
            string manufacturer;
            byte[] rawTelegram = new byte[262];

            // starte Suchvorgang
            initSearch(ref errorCode);

            if (errorCode == 0)
            {
                // sende Suchtelegramm und versuche Zähler zu erkennen
                searchForIrDADevices(ref errorCode, ref numberOfDevices);

                if ((errorCode == 0) && (0 < numberOfDevices))
                {
                    // Each byte is a digit value added to 48, the code of '0': {1,2,3,4} becomes
                    // "1234" and then 1234. A byte above 9 gives a non-digit, or a number too
                    // large for int fails as well; TryParse then fails and numberOfDevices is set
                    // to 0, so the loop is skipped and the result is false.
                    char[] chrSerialNumber = new char[btyLowerValue.Length];
                    for (int i = 0; i < btyLowerValue.Length; i++)
                    {
                        chrSerialNumber[i] = (char)(48 + btyLowerValue[i]);
                    }
                    string strSerialNumber = new string(chrSerialNumber);
                    int intSerialnumber = 0;
                    if (!int.TryParse(strSerialNumber, out intSerialnumber))
                    {
                        numberOfDevices = 0;
                    }
                    int lowerValue = intSerialnumber;
                    int upperValue = intUpperValue;

                    for (int deviceIndex = 0; deviceIndex < numberOfDevices && !bgwWorker.CancellationPending; deviceIndex++)
                    {
                        // Preset on every pass, so each getDevice call starts from 254 and the
                        // lower bound rather than from the previous device's values.
                        primaryAddress = 254;
                        secondaryAddress = intSerialnumber;

                        // waehle Geraet aus dem Suchergebnis aus
                        selectIrDADevice(ref errorCode, deviceIndex);
                        getDevice(ref errorCode, deviceIndex, ref primaryAddress, ref secondaryAddress, versionByte, manufacturerCode, rawTelegram);

                        // Both bounds are inclusive: with lower 1000 and upper 2000, secondary
                        // addresses 1000 and 2000 are reported and 999 is not.
                        if ((errorCode == 0) && ((lowerValue <= secondaryAddress) && (secondaryAddress <= upperValue)))
                        {
                            version = Encoding.Default.GetString(versionByte);
                            manufacturer = Encoding.Default.GetString(manufacturerCode);

                            DeviceData ddtLocalDevice = new DeviceData();
                            ddtLocalDevice.PrimaryAddress = primaryAddress;
                            ddtLocalDevice.SecondaryAddress = secondaryAddress;
                            ddtLocalDevice.ManufacturerCode = manufacturer;
                            ddtLocalDevice.Version = version;
                            ddtLocalDevice.DataPointList = getDataPointList(rawTelegram);
                            ddtLocalDevice.RawDataset = BitConverter.ToString(rawTelegram).Replace("-", string.Empty).TrimEnd(new char[] { '0' });

                            bgwWorker.ReportProgress(0, ddtLocalDevice);
                            foundDevices = true;
                        }
                    }
                }

                // beende Suchvorgang
                tearDownSearch(ref errorCode);
            }
            // Written every time, unlike PrimarySearch, so Cancel is false when no cancellation
            // was requested.
            args.Cancel = bgwWorker.CancellationPending;
            args.Result = foundDevices;
        }

        /// <summary>
        /// Sets the meter clock at intPrimaryAddress. Returns true once exactly one infrared device
        /// is found, even if selecting it then fails; zero or several devices give false and no
        /// command is sent. A nonzero error from setHighLevelDate tears the session down and throws
        /// with a localized message plus the address and date.
        /// </summary>
        public bool SetDate(int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intPrimaryAddress, DateTime dttDate)
        {
            bool blnRetValue = false;
            int intErrorCode = 0;
            int intNumberOfFoundDevices = 0;
            // starte Suchvorgang
            initSearch(ref intErrorCode);

            if (intErrorCode == 0)
            {
                // sende Suchtelegramm und versuche Zähler zu erkennen
                searchForIrDADevices(ref intErrorCode, ref intNumberOfFoundDevices);
                if ((intErrorCode == 0) && (1 == intNumberOfFoundDevices))
                {
                    blnRetValue = true;
                    selectIrDADevice(ref intErrorCode, 0);
                    if (intErrorCode == 0)
                    {
                        // Minutes are the finest unit sent, so the seconds of dttDate are dropped;
                        // the year goes as two digits, with 2024 becoming 24.
                        setHighLevelDate(ref intErrorCode, intPrimaryAddress, dttDate.Day, dttDate.Month, int.Parse(dttDate.ToString("yy")), dttDate.Hour, dttDate.Minute);
                        if (intErrorCode != 0)
                        {
                            // Torn down here because the throw skips the teardown at the end of
                            // the method.
                            tearDownSearch(ref intErrorCode);
                            throw new Exception(ResourceFormatter.CreateInstance().getString("commanderror")+":\r\n" + intPrimaryAddress.ToString() + "\t" + dttDate.ToString("dd.MM.yy HH:mm"));
                        }
                    }
                }
                // beende Suchvorgang
                tearDownSearch(ref intErrorCode);
            }
            return blnRetValue;
        }

        /// <summary>
        /// Same flow as SetDate, writing billing date number intBillingDateNumber with day, month
        /// and two-digit year; the time of day in dttDate is not sent.
        /// </summary>
        public bool SetBillingDate(int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intPrimaryAddress, int intBillingDateNumber, DateTime dttDate)
        {
            bool blnRetValue = false;
            int intErrorCode = 0;
            int numberOfDevices = 0;
            // starte Suchvorgang
            initSearch(ref intErrorCode);

            if (intErrorCode == 0)
            {
                // sende Suchtelegramm und versuche Zähler zu erkennen
                searchForIrDADevices(ref intErrorCode, ref numberOfDevices);
                if ((intErrorCode == 0) && (1 == numberOfDevices))
                {
                    blnRetValue = true;
                    selectIrDADevice(ref intErrorCode, 0);
                    if (intErrorCode == 0)
                    {
                        setHighLevelBillingDate(ref intErrorCode, intPrimaryAddress, intBillingDateNumber, dttDate.Day, dttDate.Month, int.Parse(dttDate.ToString("yy")));
                        if (intErrorCode != 0)
                        {
                            tearDownSearch(ref intErrorCode);
                            // The message carries the address, billing date number and date,
                            // separated by tabs, after the localized command error text.
                            throw new Exception(ResourceFormatter.CreateInstance().getString("commanderror") + ":\r\n" + intPrimaryAddress.ToString() + "\t" + intBillingDateNumber.ToString() + "\t" + dttDate.ToString("dd.MM.yy"));
                        }
                    }
                }
                // beende Suchvorgang
                tearDownSearch(ref intErrorCode);
            }
            return blnRetValue;
        }

        /// <summary>
        /// Same flow as SetDate, sending intNewBaudrate to the meter at intPrimaryAddress; the
        /// return value again tells only whether exactly one infrared device was found.
        /// </summary>
        public bool SetBaudrate(int intComPort, int intBaudrate, int intTimeoutOffset, bool useFIFO, int intPrimaryAddress, int intNewBaudrate)
        {
            bool blnRetValue = false;
            int intErrorCode = 0;
            int numberOfDevices = 0;
            // starte Suchvorgang
            initSearch(ref intErrorCode);

            if (intErrorCode == 0)
            {
                // sende Suchtelegramm und versuche Zähler zu erkennen
                searchForIrDADevices(ref intErrorCode, ref numberOfDevices);
                if ((intErrorCode == 0) && (1 == numberOfDevices))
                {
                    blnRetValue = true;
                    selectIrDADevice(ref intErrorCode, 0);
                    if (intErrorCode == 0)
                    {
                        setHighLevelBaudrate(ref intErrorCode, intPrimaryAddress, intNewBaudrate);
                        if (intErrorCode != 0)
                        {
                            tearDownSearch(ref intErrorCode);
                            throw new Exception(ResourceFormatter.CreateInstance().getString("commanderror") + ":\r\n" + intPrimaryAddress.ToString() + "\t" + intNewBaudrate.ToString());
                        }
                    }
                }
                // beende Suchvorgang
                tearDownSearch(ref intErrorCode);
            }
            return blnRetValue;
        }

        /// <summary>
        /// Same flow as SetDate, sending an application reset to intPrimaryAddress; the exception
        /// text ends with the address and a tab.
        /// </summary>
        public bool ApplicationReset(int intComPort, int intBaudrate, int timeoutOffset, bool useFIFO, int intPrimaryAddress)
        {
            bool blnRetValue = false;
            int intErrorCode = 0;
            int numberOfDevices = 0;
            // starte Suchvorgang
            initSearch(ref intErrorCode);

            if (intErrorCode == 0)
            {
                // sende Suchtelegramm und versuche Zähler zu erkennen
                searchForIrDADevices(ref intErrorCode, ref numberOfDevices);
                if ((intErrorCode == 0) && (1 == numberOfDevices))
                {
                    blnRetValue = true;
                    selectIrDADevice(ref intErrorCode, 0);
                    if (intErrorCode == 0)
                    {
                        appReset(ref intErrorCode, intPrimaryAddress);
                        if (intErrorCode != 0)
                        {
                            tearDownSearch(ref intErrorCode);
                            throw new Exception(ResourceFormatter.CreateInstance().getString("commanderror") + ":\r\n" + intPrimaryAddress.ToString() + "\t");
                        }
                    }
                }
                // beende Suchvorgang
                tearDownSearch(ref intErrorCode);
            }
            return blnRetValue;
        }

 
		/// <summary>
		/// Gibt die Liste der Datenpunkte aus einem M-Bus Telegramm zurück
		/// </summary>
		/// <param name="btyRawTelegram">Bytearray des M-Bus Telegrammes</param>
		/// <returns>Liste der Datenpunkte</returns>
		private List<DataPoint> getDataPointList(byte[] btyRawTelegram)
		{
			//  Erstelle die Datenstruktur für die Datenpunkttabelle
			List<DataPoint> arlDataPoints = new List<DataPoint>(30);

			//  Interpretiere des M-Bus Telegramm mit der M-Bus-Lib
            MBusRacX MBusRacXHandle = new MBUSRACXCTRLLib.MBusRacX();
            if (MBusRacXHandle != null)
			{
				// Same hex form as RawDataset; the COM object interprets it and exposes the
				// decoded text through APPRetrieveCookedDataDec.
				string telegram = BitConverter.ToString(btyRawTelegram).Replace("-", "").TrimEnd(new char[] { '0' });
				MBusRacXHandle.APPInterpretTelegramHex(telegram);
			}
			string retrieve = MBusRacXHandle.APPRetrieveCookedDataDec;

			//  erstelle regulären Ausdruck für Typ, Einheit, Wert
			Regex oRegEx = new Regex(@"[0-9]{36}(?<Type>[A-Za-z]{1}[A-Za-z0-9 ]{4})(?<Header>[A-Za-z #]*?)(?<Unit>\x5B{1}.*?\x5D{1}.*?){0,1}\x7C{1}(?<Value>.*?)\x7C{1}", RegexOptions.IgnoreCase | RegexOptions.Singleline);

			//  untersuche den Datensatz nach Datenpunkten
			if (null != oRegEx)
			{
				if (null != retrieve)
				{
					// Each match needs 36 digits, then a five-character type starting with a
					// letter, a header of letters, spaces or '#', an optional unit from '[' to
					// ']', and a value between two '|' characters. Text that does not fit this
					// shape yields no data point, and an empty string gives an empty list.
					MatchCollection mtcMatches = oRegEx.Matches(retrieve);
					if (null != mtcMatches)
					{
						DataPoint oDataPoint = null;
                        foreach (Match oMatch in mtcMatches)
						{
							oDataPoint = new DataPoint();
							// Only Header, Value and Unit are copied; Unit keeps its brackets and
							// is empty when its optional group did not match.
							oDataPoint.Name = oMatch.Groups["Header"].Value;
							oDataPoint.Value = oMatch.Groups["Value"].Value;
							oDataPoint.Unit = oMatch.Groups["Unit"].Value;
							arlDataPoints.Add(oDataPoint);
						}
					}
				}
			}
			// The starting capacity of 30 is no limit; the list grows with the number of matches.
			return arlDataPoints;
		}
    }
}
