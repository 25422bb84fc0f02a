/*
 * Drives one M-Bus device by turning each request into a hex string and handing it to SND_UD, then
 * logging the outcome and returning SND_UD's boolean. Address and baud-rate changes also wait 100
 * ms afterwards. StartTemperatureCalibration chains a command with polling: it starts a
 * calibration step, then reads two named temperatures from Matrix every two seconds until both are
 * valid or the timeout runs out. TemperatureCalibration only sends the calibration values after
 * WandlerTest succeeds. llPageMapping stores one page's id, type, lock level and grid position.
 */
using System;
using System.Text;
using System.Threading;

namespace ZALRERA.MBus
{
    public class SelbeRia : MBusFnc
    {
        /// <summary>
        /// Each flag is a distinct power of two, so several can be combined into one mask, e.g.
        /// ERROR_FLOW | WARN_LOWBAT = 4 + 16 = 20.
        /// </summary>
        public enum StatusFlags : int
        {
            None = 0,
            ERROR_EXTMAG = 1,
            ERROR_COIL = 2,
            ERROR_FLOW = 4,
            ERROR_TEMP = 8,
            WARN_LOWBAT = 16,
	        WARN_FLOW_REVERSED = 32,
            WARN_TEMP_OUTOFRANGE = 64
        }
        /// <summary>
        /// ADWandlertestStart sends the numeric value as one byte in hex, so GAUGE2 is sent as
        /// "03".
        /// </summary>
        public enum TempCalibSteps : int
	    {
            CALIB1 = 0,
		    CALIB2 = 1,
            GAUGE1 = 2,
            GAUGE2 = 3
	    };

        /// <summary>
        /// NMB_OF_EVENTS equals the number of event values before it, which run 0 to 25.
        /// </summary>
        public enum LoggerEvent : int
        {
	        NO_EVENT=0,
	        TEMPERATURE_FAILED=1,
	        FLOW_FAILED=2,
	        TIME_ACTUALIZED=3,
	        MAGNETIC_FIELD_DETECTED=4,
	        STARTUP=5,
	        TEMPERATURE_CALIBRATED=6,
	        FLOW_CALIBRATED=7,
	        TEMPERATURE_GAUGED=8,
	        TEMPERATURE_OUTOFRANGE=9,
	        COIL_FAILURE=10,
	        LOW_BATTERY=11,
	        TEMPERATURE_FAILED_GONE=12,
	        FLOW_FAILED_GONE=13,
	        MAGNETIC_FIELD_GONE=14,
	        TEMPERATURE_OUTOFRANGE_GONE=15,
	        COIL_FAILURE_GONE=16,
	        LOW_BATTERY_GONE=17,
	        RUNTIME_RUNNING=18, RUNTIME_STOPPED=19, ALL_ERROR_START=20, ALL_ERROR_STOP=21, RUNTIME_ERROR_START=22, RUNTIME_ERROR_STOP=23, TIME_CHANGE=24, FW_UPDATE=25,
	        NMB_OF_EVENTS=26
        };
        public enum LoggerType : int
        {
	        HOURLY,
	        DAILY,
	        MONTHLY
        };

        /// <summary>
        /// Only the three listed codes are sent, as two hex digits, so 0xBB becomes "BB". Any other
        /// byte, or a failed send, logs a failure and returns false. The log shows the value in
        /// decimal, so 0xBB appears as 187. The 100 ms pause happens only after a successful send.
        /// </summary>
        public bool setBaudrate(byte baudrate)
        {
            switch (baudrate)
            {
                case 0xB8:
                case 0xBB:
                case 0xBD:
                    if (SND_UD(baudrate.ToString("X2")))
                    {
                        System.Threading.Thread.Sleep(100);
                        Log.Add("SET baudrate " + baudrate.ToString() + ": ok", EventLogger.Type.INFO, false);
                        return true;
                    }
                    break;
            }
            Log.Add("SET baudrate " + baudrate.ToString() + ": failed", EventLogger.Type.ERROR, false);
            return false;
        }
        public const int DefaultSerialNumber = 12345678;
        /// <summary>
        /// Addresses above 250 are rejected without sending anything. A valid address is appended
        /// as two hex digits, so 10 becomes "51017A0A". The 100 ms pause runs whether the send
        /// succeeded or failed.
        /// </summary>
        public bool setPrimAddress(byte address)
        {
            bool functionReturn = false;
            if ((address >= 0) && (address <= 250))
            {
                functionReturn = SND_UD("51017A" + address.ToString("X2"));
            }
            if (functionReturn)
            {
                Log.Add("SET primary address: 0x" + address.ToString(), EventLogger.Type.INFO, false);
            }
            else
            { 
                Log.Add("SET primary address: failed", EventLogger.Type.ERROR, false);
            };
            System.Threading.Thread.Sleep(100);
            return functionReturn;
        }

        /// <summary>
        /// The address is encoded by intToMBus with width 8 and appended to the fixed prefix. As
        /// with the primary address, the 100 ms pause follows both success and failure.
        /// </summary>
        public bool setSecondaryAddress(int address)
        {
            bool functionReturn = SND_UD("510C79" + intToMBus(address, 8));
            if (functionReturn)
            {
                Log.Add("SET secondary address: " + address.ToString(), EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SET secondary address: failed", EventLogger.Type.ERROR, false);
            };
            System.Threading.Thread.Sleep(100);
            return functionReturn;
        }

        /// <summary>
        /// The name is encoded by stringToMBusHexString. Unlike the address setters, no pause
        /// follows the send.
        /// </summary>
        public bool setDeviceName(string name)
        {
            bool functionReturn = SND_UD("510DFD0C" + stringToMBusHexString(name));
            if (functionReturn)
            {
                Log.Add("SET device name: " + name, EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SET device name: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        /// <summary>
        /// Seconds are not passed on, so the time sent is truncated to the minute.
        /// </summary>
        public bool setDateTime(DateTime dt)
        {
            uint dtValue = getDateInMBusTypeF(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0x01);
            string hexValue = "00000000"; //uInt32
            // GetBytes returns the four bytes in the machine's byte order, little-endian on common
            // platforms. Each byte is appended as two hex digits after the zero pad, and the
            // Substring keeps the last eight characters. For example, 0x12345678 gives
            // "0000000078563412", which is cut to "78563412".
            byte[] byteArray = BitConverter.GetBytes(dtValue);
            foreach (byte Byte in byteArray)
            {
                hexValue += Byte.ToString("X2");
            }
            hexValue = hexValue.Substring(hexValue.Length - 8);
            bool functionReturn = SND_UD("51046D" + hexValue);
            if (functionReturn)
            {
                Log.Add("SET date and time: " + dt.ToString(), EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SET date and time: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        /// <summary>
        /// The four data-select commands differ only in their last byte: 7E for standard, 7F for
        /// service, 7C for logger and 7D for event data.
        /// </summary>
        public bool dataSelectStandard()
        {
            bool functionReturn = SND_UD("51087E");
            if (functionReturn)
            {
                Log.Add("SELECT standard data: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SELECT standard data: failed", EventLogger.Type.ERROR, false);

            };
            return functionReturn;
        }

        public bool dataSelectService()
        {
            bool functionReturn = SND_UD("51087F");
            if (functionReturn)
            {
                Log.Add("SELECT service data: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SELECT service data: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        public bool dataSelectLogger()
        {
            bool functionReturn = SND_UD("51087C");
            if (functionReturn)
            {
                Log.Add("SELECT logger data: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SELECT logger data: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        public bool dataSelectEvent()
        {
            bool functionReturn = SND_UD("51087D");
            if (functionReturn)
            {
                Log.Add("SELECT event data: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SELECT event data: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        public const int NumRecordsStandard = 11;
        public const int NumRecordsService = 19;
        public const int NumRecordsLog = 10;
        public const int NumRecordsEventLog = 3;

        /// <summary>
        /// The number is encoded by intToMBusHex with width 4 and appended after the fixed prefix.
        /// </summary>
        public bool selectData(int number)
        {
            bool functionReturn = SND_UD("51027C0D4C6F676765722D4E756D626572" + intToMBusHex(number, 4));
            if (functionReturn)
            {
                Log.Add("SELECT data: " + number.ToString(), EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SELECT data: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        /// <summary>
        /// A successful reset is logged as a WARNING, not INFO like the other commands.
        /// </summary>
        public bool CounterReset()
        {
            bool functionReturn = SND_UD("510F06");
            if (functionReturn)
            {
                Log.Add("COUNTER RESET: OK", EventLogger.Type.WARNING, false);
            }
            else
            {
                Log.Add("COUNTER RESET: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        /// <summary>
        /// The step is sent as a single byte, so CALIB2 produces "510F0C01".
        /// </summary>
        public bool ADWandlertestStart(TempCalibSteps mode)
        {
            bool functionReturn = SND_UD("510F0C" + ((byte)mode).ToString("X2"));
            if (functionReturn)
            {
                Log.Add("Temperature calibration start: " + ((byte)mode).ToString(), EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("Temperature calibration start: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        /// <summary>
        /// Both temperatures are encoded by FloatToHex and appended in argument order after
        /// "510F0D00".
        /// </summary>
        public bool WandlerKalibrieren(float temperature1, float temperature2)
        {
            bool functionReturn = SND_UD("510F0D00" + FloatToHex(temperature1) + FloatToHex(temperature2));
            if (functionReturn)
            {
                Log.Add("Temperature calibration: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("Temperature calibration: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        public bool DisplayTest(byte mode)
        {
            bool functionReturn = SND_UD("510F0E" + mode.ToString("X2"));
            if (functionReturn)
            {
                Log.Add("DISPLAY TEST: " + mode.ToString(), EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("DISPLAY TEST: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

		/// <summary>
		/// The four floats are appended in the order desired1, actual1, desired2, actual2 after
		/// "510F0F01".
		/// </summary>
		public bool DurchFlussKalibrieren(float fltDesiredValue1, float fltActualValue1, float fltDesiredValue2, float fltActualValue2)
		{
            bool functionReturn = SND_UD("510F0F01" + FloatToHex(fltDesiredValue1) + FloatToHex(fltActualValue1) + FloatToHex(fltDesiredValue2) + FloatToHex(fltActualValue2));
			if (functionReturn)
			{
				Log.Add("Flow calibration: OK", EventLogger.Type.INFO, false);
			}
			else
			{
				Log.Add("Flow calibration: failed", EventLogger.Type.ERROR, false);
			};
			return functionReturn;
		}
        /// <summary>
        /// Unlike the other commands, nothing is logged here; the SND_UD result is returned
        /// directly.
        /// </summary>
        public bool WandlerTest()
        {
            return SND_UD("510F16");
        }

		/// <summary>
		/// StartTemperatureCalibration compares readings to this value with exact float equality to
		/// treat them as not yet valid.
		/// </summary>
		public const float InvalidTemperature = -199.99f;
        public bool LoadDefaultParameters()
        {
            bool functionReturn = SND_UD("510F17");
            if (functionReturn)
            {
                Log.Add("LOAD default parameters: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("LOAD default parameters: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        public bool Seal()
        {
            return true;
        }

        public bool Restart()
        {
            bool functionReturn = SND_UD("510F1A");
            if (functionReturn)
            {
                Log.Add("Restart: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("Restart: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        public bool ServiceSetAddress()
        {
            return false;
        }

        public bool ServiceReset()
        {
            bool functionReturn = SND_UD("510F1C");
            if (functionReturn)
            {
                Log.Add("SERVICE RESET: OK", EventLogger.Type.INFO, false);
            }
            else
            {
                Log.Add("SERVICE RESET: failed", EventLogger.Type.ERROR, false);
            };
            return functionReturn;
        }

        public bool ServiceBaudrate()
        {
            return false;
        }

	    /// <summary>
	    /// Read as Unix seconds, this value is the same moment, in UTC, as the FabricationTime
	    /// text.
	    /// </summary>
	    public const int FabricationTimestamp = 946684800;
        public const string FabricationTime = "01.01.2000 00:00";

        #region Logger record numbers 

        /// <summary>
        /// Read as inclusive bounds, these give 294 hourly, 601 daily, 191 monthly and 1663 event
        /// record numbers, and no two ranges overlap.
        /// </summary>
        public const int LogHourlyMin = 1;
        public const int LogHourlyMax = 294;
        public const int LogDailyMin = 1001;
        public const int LogDailyMax = 1601;
        public const int LogMonthlyMin = 2001;
        public const int LogMonthlyMax = 2191;
        public const int LogEventMin = 3001;
        public const int LogEventMax = 4663;

        #endregion

        /// <summary>
        /// If ADWandlertestStart fails, this returns false at once, and only that method's failure
        /// log is written.
        /// </summary>
        public bool StartTemperatureCalibration(TempCalibSteps mode, int timeout)
        {
            if (ADWandlertestStart(mode))
            {
                // The first id is the device's own reading and the second the external one. Step 1
                // (CALIB1 or GAUGE1) uses the My1 pair, and step 2 (CALIB2 or GAUGE2) uses the My2
                // pair.
                string[] ids = { "", "" };
                switch (mode)
                {
                    case TempCalibSteps.CALIB1:
                    case TempCalibSteps.GAUGE1:
                        ids[0] = "T own My1";
                        ids[1] = "T ext My1";
                        break;
                    case TempCalibSteps.CALIB2:
                    case TempCalibSteps.GAUGE2:
                        ids[0] = "T own My2";
                        ids[1] = "T ext My2";
                        break;
                }
				float[] temperatures = new float[2];
				// Because this is a do-while that sleeps before each check, at least one read
				// happens even when timeout is zero or negative. With timeout 5000, reads happen
				// at about 2 s, 4 s and 6 s, as the counter goes 5000, 3000, 1000, then -1000 and
				// stops.
				do
				{
					System.Threading.Thread.Sleep(2000);
					// Both values must be read and neither may equal the invalid marker. Because
					// && short-circuits, the second GetValue is skipped when the first fails.
					if(Matrix.GetValue(ids[0], out temperatures[0]) && 
						Matrix.GetValue(ids[1], out temperatures[1]) &&
						(temperatures[0] != SelbeRia.InvalidTemperature) &&
						(temperatures[1] != SelbeRia.InvalidTemperature))
					{
						return true;
					}
					timeout -= 2000;
				} while (timeout > 0);
                // Reached only when every poll failed; the method then falls through and returns
                // false.
                Log.Add("Temperature calibration start: timeout", EventLogger.Type.ERROR, false);
            }
            return false;
        }

        public bool TemperatureCalibration(float temperature1, float temperature2)
        {
            // && short-circuits, so the calibration values are sent only after WandlerTest
            // succeeds.
            if (WandlerTest() && WandlerKalibrieren(temperature1, temperature2))
            {
                return true;
            }
            return false;
        }
    }
    public class llPageMapping
    {
        public llPageType PageType;
        public llLockLevel LockLevel;
        public string Id;
        public int Row;
        public int Col;

        public llPageMapping(string id, llPageType type, llLockLevel level, int row, int col)
        {
            Id = id;
            PageType = type;
            LockLevel = level;
            Row = row;
            Col = col;
        }

        /// <summary>
        /// The char's code and the int are cast straight to the enums without a range check, so 'A'
        /// becomes page type value 65.
        /// </summary>
        public llPageMapping(string id, char type, int level, int row, int col):
                this(id, (llPageType)type, (llLockLevel)level, row, col){}
    }
}
